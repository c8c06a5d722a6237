/*
 * Shows the state of the stored licence and lets the user import a new one. On construction a
 * background task loads the licence from the database, verifies its signature and updates the
 * status text. Importing reads a file, reports whether one was picked, decodes it as PEM text,
 * verifies it, and stores the PEM only when the signature checks out.
 */
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using Obbevo.Application.Contracts;
using Obbevo.Application.Contracts.Roles;
using Obbevo.Application.Services;
using static Obbevo.Application.Services.Threads;
using Obbevo.Common.Crypto;
using Obbevo.Domain;

namespace Obbevo.Ui.ViewModels;

public class DesignLicenseViewModel()
    : LicenseViewModel(new EmptyStorageService(), new EmptyLicenseService(), new EmptyRepo()),
        IEmptyPattern;

public partial class LicenseViewModel : ViewModelBase, ILicenseViewModel
{
    private readonly IReadsFile _reader;
    private readonly ILicenseService _licenseService;
    private readonly IRepo _repo;

    [ObservableProperty]
    private string _filePath = "No file selected";

    [ObservableProperty]
    private string _licenseStatus = "No license";

    public LicenseViewModel(IReadsFile reader, ILicenseService licenseService, IRepo repo)
    {
        _reader = reader;
        _licenseService = licenseService;
        _repo = repo;

        CheckDbLicense();
    }

    private void CheckDbLicense()
    {
        Task.Run(async () =>
        {
            var file = await _licenseService.LoadFromDbAsync();
            var ok = await _licenseService.VerifySignatureAsync(file);
            ShowLicenseStatus(ok, file);
        });
    }

    public async Task HandleAddClicked()
    {
        var file = await _reader.ReadFileAsync();
        ShowFileStatus(file);

        // File bytes are decoded as UTF-8 so the licence service can parse them as PEM text.
        var pem = System.Text.Encoding.UTF8.GetString(file.Data);
        var licenseFile = _licenseService.LoadFromPem(pem);
        var ok = await _licenseService.VerifySignatureAsync(licenseFile);
        ShowLicenseStatus(ok, licenseFile);

        if (!ok)
            return;

        // Reached only after a valid signature, so a failed import returns before anything is
        // stored; the licence is saved under id 0.
        await _repo.Set(new LicenseData(0, pem));
    }

    private void ShowFileStatus(FileData file)
    {
        // None is checked first, so an unselected file never reaches the length test.
        var status =
            file == FileData.None ? "No file selected"
            : file.Data.Length == 0 ? "Selected file is empty"
            : $"Selected file: {file.Path}";

        FilePath = status;
    }

    private void ShowLicenseStatus(bool ok, LicenseFileV1? licenseFile)
    {
        LicenseStatus = ok ? $"Valid for {licenseFile?.License.Holder.Id}" : "Invalid";
    }
}
