/*
 * Tests importing a license on the license screen. Each test builds the Linux container with the
 * file reader replaced by PickedFile, which returns the FileData the test gives. Import waits for
 * the screen to finish its own start-up, presses Add, and hands back the screen and the
 * repository. The tests then check the file label, the status text and whether a license was
 * stored.
 */
using System.Security.Cryptography;
using System.Text;
using Obbevo.Application.Contracts;
using Obbevo.Application.Contracts.Roles;
using Obbevo.Common;
using Obbevo.Common.Crypto;
using Obbevo.Domain;
using Obbevo.Ui.ViewModels;

namespace Obbevo.Tests;

public class LicenseTests
{
    /// <summary>
    /// Stands in for a file picker and returns the same FileData every time.
    /// </summary>
    private class PickedFile(FileData file) : IReadsFile
    {
        public Task<FileData> ReadFileAsync() => Task.FromResult(file);
    }

    private static async Task<(LicenseViewModel, IRepo)> Import(TestHome home, FileData file)
    {
        var root = home.Build(new Override<IReadsFile>(new PickedFile(file)));
        var screen = (LicenseViewModel)root.Get<ILicenseViewModel>();
        // Waits until the status is no longer "No license", so the status checked afterwards comes
        // from the import. Until stops silently after 10 s.
        await TestHome.Until(() => screen.LicenseStatus != "No license");

        await screen.HandleAddClicked();
        return (screen, root.Get<IRepo>());
    }

    [Fact]
    public async Task SignedLicenceFile_ShowsInvalidAndIsNotStored_ForNoKeyShips()
    {
        using var key = ECDsa.Create(ECCurve.NamedCurves.nistP256);
        var license = new License(LicenseVersion.V1, new LicenseHolder("holder@example.org"));
        var signature = Base64String.Create(key.SignData(Encoding.UTF8.GetBytes(license.ToJson()), HashAlgorithmName.SHA256));
        var pem = Pem.Pack(Base64String.Create(new LicenseFileV1(license, signature).ToJson()));

        using var home = new TestHome();
        var (screen, repo) = await Import(home, new FileData("/tmp/obbevo.llkey", Encoding.UTF8.GetBytes(pem)));

        Assert.Equal("Selected file: /tmp/obbevo.llkey", screen.FilePath);
        Assert.Equal("Invalid", screen.LicenseStatus);
        Assert.Null(await repo.GetLicense());
    }

    [Fact]
    public async Task EmptyFile_ShowsEmptyAndInvalid()
    {
        using var home = new TestHome();
        // A file with zero bytes gets its own label and is still reported as invalid.
        var (screen, _) = await Import(home, new FileData("/tmp/empty.llkey", []));

        Assert.Equal("Selected file is empty", screen.FilePath);
        Assert.Equal("Invalid", screen.LicenseStatus);
    }

    [Fact]
    public async Task NoFile_ShowsNoFileSelected()
    {
        using var home = new TestHome();
        // FileData.None stands for a picker closed without choosing a file.
        var (screen, _) = await Import(home, FileData.None);

        Assert.Equal("No file selected", screen.FilePath);
        Assert.Equal("Invalid", screen.LicenseStatus);
    }
}
