/*
 * Decides whether a license is valid by parsing PEM text and checking its signature against a
 * public key file extracted from the assembly that holds CompositionRoot. The PEM text comes
 * either from the repository or from the caller. Both CheckLicenseAsync overloads run LoadFromPem
 * and then VerifySignatureAsync. A parse failure gives null, which verification treats as invalid,
 * so problems show up as false rather than as exceptions.
 */
using System.Reflection;
using Microsoft.Extensions.Logging;
using Obbevo.Application;
using Obbevo.Application.Contracts;
using Obbevo.Common.Crypto;
using Obbevo.Domain;
using Obbevo.Domain.Extensions;
using Obbevo.Infrastructure;

namespace Obbevo.Ui.Infrastructure;

public class LicenseService : ILicenseService
{
    private IRepo          _repo;
    private ILogger<LicenseService> _log;

    public LicenseService(IRepo repo, ILogger<LicenseService> log)
    {
        _repo = repo;
        _log = log;
    }

    private const string _publicKeyFile = "license_public_key.pem";
    private static   Assembly Infrastructure => typeof(CompositionRoot).Assembly;

    public async Task<bool> CheckLicenseAsync()
    {
        var license = await LoadFromDbAsync();
        return await VerifySignatureAsync(license);
    }

    public async Task<bool> CheckLicenseAsync(string licenseFilePem)
    {
        var license = LoadFromPem(licenseFilePem);
        return await VerifySignatureAsync(license);
    }

    public async Task<LicenseFileV1?> LoadFromDbAsync()
    {
        var licenseData = await _repo.GetLicense();
        // A missing license record is passed on as an empty string, because LoadFromPem takes a
        // non-null string.
        return LoadFromPem(licenseData?.Data ?? "");
    }

    public LicenseFileV1? LoadFromPem(string licenseFilePem)
        => Effect.Try(() => LicenseFileV1.FromPem(licenseFilePem), (LicenseFileV1?)null);

    public async Task<bool> VerifySignatureAsync(LicenseFileV1? license)
    {
        if (license is null)
        {
            return false;
        }

        try
        {
            // The key file is read again on every verification; nothing is cached.
            var   publicKeyFileData = await Infrastructure.ExtractFileAsync(_publicKeyFile);
            var   publicKey   = PublicKey.From(publicKeyFileData);
            // Verification checks the stored signature against the license body; exceptions from
            // reading the key or from verifying fall to the catch below.
            return license.License.Verify(license.Signature, publicKey);
        }
        catch (Exception e)
        {
            // Errors go to both the self log and the injected logger and are reported as an
            // unlicensed result.
            SelfLog.Debug(e);
            _log.LogError("{exception}", e);
            return false;
        }
    }
}
