/*
 * License checks: load a LicenseFileV1 from PEM text or the database, verify its signature, and
 * check it.
 */
using Obbevo.Common.Crypto;

namespace Obbevo.Application.Contracts;

public interface ILicenseService
{
    Task<bool> CheckLicenseAsync();
    Task<bool> CheckLicenseAsync(string licenseFilePem);
    Task<LicenseFileV1?> LoadFromDbAsync();

    LicenseFileV1 LoadFromPem(string licenseFilePem);
    Task<bool> VerifySignatureAsync(LicenseFileV1 license);
}
