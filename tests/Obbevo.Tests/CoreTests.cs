/*
 * Tests the core pieces without a container. LaunchService's rule matching runs over an EmptyRepo,
 * whose browsers, profiles and rules the tests read back to compare against. Other tests check how
 * Config tags and parses values, how BrowserNameMapper maps paths to types, that TaskQueue runs
 * its work in sequence, and how a license is signed, packed into PEM, read back and verified with
 * a newly made P-256 key. No test uses state from another.
 */
using System.Security.Cryptography;
using System.Text;
using Microsoft.Extensions.Logging.Abstractions;
using Obbevo.Application.Contracts;
using Obbevo.Application.Contracts.Roles;
using Obbevo.Application.Services;
using Obbevo.Common;
using Obbevo.Common.Crypto;
using Obbevo.Domain;

namespace Obbevo.Tests;

public class CoreTests
{
    /// <summary>
    /// Every service except the repository does nothing and the logger is a null one, so only the
    /// repository's contents decide a match.
    /// </summary>
    private static LaunchService LaunchServiceOver(IRepo repo) =>
        new(repo, new EmptyNotifyService(), new EmptyBrowserService(), new EmptyLicenseService(), new EventService(),
            NullLogger<LaunchService>.Instance);

    [Fact]
    public async Task GetMatchAsync_FirstMatchingRuleInRepoOrderGivesItsBrowserAndProfile()
    {
        var repo = new EmptyRepo();
        var launcher = LaunchServiceOver(repo);
        // The browser comes from the repository's own list, so Assert.Same can prove the match
        // hands back that very instance and not a copy.
        var firefox = (await repo.GetBrowsers()).Single(b => b.Type == BrowserType.Firefox);

        // "mozilla.org" (rule 100) stands before "fsf.org" (rule 101), and both match.
        var match = await launcher.GetMatchAsync("https://fsf.org/mozilla.org");

        // Rule 100 winning shows that the first matching rule in repository order decides. Its
        // browser and its named profile travel with it in the match.
        Assert.Equal(100, match.Rule.Id);
        Assert.Same(firefox, match.Browser);
        Assert.Equal("FirefoxProfile1", match.Profile.Name);
    }

    [Fact]
    public async Task GetMatchAsync_NoRuleOrEmptyUrlGivesNoMatch_UnknownProfileFallsBackToAProfileOfTheRulesBrowser()
    {
        var repo = new EmptyRepo();
        var launcher = LaunchServiceOver(repo);
        var edge = (await repo.GetBrowsers()).Single(b => b.Type == BrowserType.Edge);
        var safari = (await repo.GetBrowsers()).Single(b => b.Type == BrowserType.Safari);
        // Both rules have id and priority numbers of their own and name a profile that does not
        // exist. Edge has a profile in the repository to fall back to, and the test expects Safari
        // to have none.
        await repo.Add(new Rule(200, 0, "gone-profile", RuleType.Url, edge.Id, "no-such-profile"));
        await repo.Add(new Rule(201, 0, "no-profiles", RuleType.Url, safari.Id, "no-such-profile"));

        // A URL that no rule matches and a URL of only whitespace both give the launcher's single
        // NoMatch object, compared by reference.
        Assert.Same(launcher.NoMatch, await launcher.GetMatchAsync("https://gnu.org"));
        Assert.Same(launcher.NoMatch, await launcher.GetMatchAsync(" "));

        // The pattern "gone-profile" matches the URL's path, so the Edge rule decides this match.
        var fallback = await launcher.GetMatchAsync("https://example.org/gone-profile");
        Assert.Same(edge, fallback.Browser);
        // The repository's first profile is a Firefox one; Edge must get one of its own.
        Assert.NotEqual(edge.Id, (await repo.GetProfiles()).First().BrowserId);
        Assert.Equal(edge.Id, fallback.Profile.BrowserId);
        // When the rule's browser has no profile at all, the match's profile is null and is not
        // taken from another browser.
        Assert.Null((await launcher.GetMatchAsync("https://example.org/no-profiles")).Profile);
    }

    /// <summary>
    /// Each value comes with the tag that Config.From must record. Assert.Equal compares boxed
    /// objects by Equals, so 42 must come back as an int and 42L as a long.
    /// </summary>
    public static TheoryData<object, string> ConfigValues => new()
    {
        { true, "bool" }, { 42, "int" }, { 42L, "long" }, { 1.5f, "float" }, { 2.25, "double" },
        { 3.75m, "decimal" }, { new DateTime(2024, 2, 29, 13, 45, 10), "datetime" }, { "text", "string" },
    };

    [Theory]
    [MemberData(nameof(ConfigValues))]
    public void Config_FromTagsTheTypeAndMapParsesItBack(object value, string tag)
    {
        // Map<object> must parse the stored form back into a value of the original runtime type,
        // or the equality check fails.
        var config = Config.From("id", value);

        Assert.Equal(tag, config.Type);
        Assert.Equal(value, config.Map<object>());
    }

    [Fact]
    public void Config_UnlistedTypeIsStoredAsText()
    {
        // An enum is not in the tag list, so Config.From stores it with the "string" tag, and its
        // name is the text.
        var config = Config.From("id", BrowserType.Vivaldi);

        Assert.Equal("string", config.Type);
        Assert.Equal("Vivaldi", config.Map<string>());
    }

    /// <summary>
    /// Paths are given as bare command names, hyphenated package names, a mixed-case name and a
    /// macOS app bundle path. A program that matches no supported browser maps to Unknown.
    /// </summary>
    [Theory]
    [InlineData("brave", BrowserType.Brave)]
    [InlineData("brave-browser", BrowserType.Brave)]
    [InlineData("chrome", BrowserType.Chrome)]
    [InlineData("google-chrome", BrowserType.Chrome)]
    [InlineData("chromium", BrowserType.Chromium)]
    [InlineData("DuckDuckGo", BrowserType.DuckDuckGo)]
    [InlineData("edge", BrowserType.Edge)]
    [InlineData("microsoft-edge", BrowserType.Edge)]
    [InlineData("firefox", BrowserType.Firefox)]
    [InlineData("opera", BrowserType.Opera)]
    [InlineData("safari", BrowserType.Safari)]
    [InlineData("vivaldi", BrowserType.Vivaldi)]
    [InlineData("/Applications/Firefox Nightly.app", BrowserType.FirefoxNightly)]
    [InlineData("/usr/bin/lynx", BrowserType.Unknown)]
    public void BrowserNameMapper_FromPathFindsTheType(string path, BrowserType expected)
    {
        Assert.Equal(expected, BrowserNameMapper.FromPath(path));
    }

    [Fact]
    public void SupportedBrowsers_AllMapToAType()
    {
        // Each entry in SupportedBrowsers.All must map to a known type, so adding an entry that
        // the mapper does not handle fails here.
        Assert.DoesNotContain(BrowserType.Unknown, SupportedBrowsers.All.Select(BrowserNameMapper.FromPath));
    }

    [Fact]
    public async Task TaskQueue_RunsEnqueuedAsyncMethodsOneAfterAnother()
    {
        var queue = new TaskQueue();
        var steps = new List<string>();

        // The first job waits 200 ms between its two steps. If both jobs ran at once, "second
        // starts" would land between "first starts" and "first ends".
        var first = queue.Enqueue(async () => { steps.Add("first starts"); await Task.Delay(200); steps.Add("first ends"); });
        var second = queue.Enqueue(async () => { steps.Add("second starts"); await Task.Yield(); });
        await Task.WhenAll(first, second);

        Assert.Equal(["first starts", "first ends", "second starts"], steps);
    }

    [Fact]
    public void License_SignedWithTheKeyVerifies_OneChangedByteFails()
    {
        // The signature covers the UTF-8 bytes of the license JSON, hashed with SHA-256. Verify
        // must check those same bytes.
        using var key = ECDsa.Create(ECCurve.NamedCurves.nistP256);
        var publicKey = PublicKey.From(key.ExportSubjectPublicKeyInfoPem());
        var license = new License(LicenseVersion.V1, new LicenseHolder("holder@example.org"));
        var signature = Base64String.Create(key.SignData(Encoding.UTF8.GetBytes(license.ToJson()), HashAlgorithmName.SHA256));
        // The license and its signature are written as JSON, then base64, then PEM. FromPem has to
        // undo all three layers.
        var pem = Pem.Pack(Base64String.Create(new LicenseFileV1(license, signature).ToJson()));

        var file = LicenseFileV1.FromPem(pem);
        Assert.True(file.License.Verify(file.Signature, publicKey));
        Assert.Equal("holder@example.org", file.License.Holder.Id);

        var bytes = Base64String.Parse(file.Signature);
        // Flipping the lowest bit of the last byte is enough to make verification fail.
        bytes[^1] ^= 1;
        Assert.False(file.License.Verify(Base64String.Create(bytes), publicKey));
        // Changing one character of the holder id changes the signed JSON, so the old signature no
        // longer matches.
        var tampered = file.License with { Holder = new LicenseHolder("holder@example.orh") };
        Assert.False(tampered.Verify(file.Signature, publicKey));
    }
}
