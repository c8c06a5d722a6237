/*
 * A license service that loads nothing: stored checks report false, while checks from PEM text and
 * signature checks report true.
 */
using Obbevo.Common.Crypto;
using Obbevo.Domain;

namespace Obbevo.Application.Contracts;

public class EmptyLicenseService : ILicenseService, IEmptyPattern
{
    public Task<bool> CheckLicenseAsync() => false.AsTask();
    public Task<bool> CheckLicenseAsync(string licenseFilePem) => true.AsTask();
    /// <summary>
    /// The cast makes the null a nullable LicenseFileV1 so AsTask yields a Task of that type.
    /// </summary>
    public Task<LicenseFileV1?> LoadFromDbAsync() => ((LicenseFileV1?)null).AsTask();
    public LicenseFileV1? LoadFromPem(string licenseFilePem) => null;
    public Task<bool> VerifySignatureAsync(LicenseFileV1 license) => true.AsTask();
}
