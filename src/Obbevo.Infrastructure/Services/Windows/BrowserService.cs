/*
 * Finds, launches and sets the default browser on Windows through the registry. Browsers are the
 * https handlers whose command maps to a known type, and profiles come from Local State files or
 * the Firefox Profiles folder. Default-browser calls go to RegistryWriter. Lookups run
 * synchronously and their results are wrapped in finished tasks.
 */
using System.Collections.Immutable;
using System.Runtime.Versioning;
using Obbevo.Application;
using Obbevo.Application.Contracts.Roles;
using Obbevo.Domain;
using Obbevo.Domain.Extensions;

using Obbevo.Infrastructure.System;

namespace Obbevo.Infrastructure.Services.Windows;

[SupportedOSPlatform("windows")]
public class BrowserService(
  RegistryReader reader,
  RegistryWriter writer
) : IFindsBrowsers, ILaunchesBrowsers, ISetsDefaultBrowser
{
  private RegistryReader _reader = reader;

  private RegistryWriter _writer = writer;

  public Task<ImmutableDictionary<string, Browser>> FindBrowsersAsync()
  {
    return ImmutableDictionary
      .ToImmutableDictionary(
        FindBrowsersByProtocolHandler(),
        b => b.Id
      ).AsTask();
  }

  private List<Browser> FindBrowsersByProtocolHandler()
  {
    // The ProgID of each https handler is looked up for its command, and handlers without one are
    // dropped. The command path decides the type and Unknown types are dropped. DistinctBy keeps
    // the first browser per Id, so ToImmutableDictionary never meets a repeated key.
    return _reader.GetProtocolHandlers("https")
      .Select(handler => new
      {
        handler.AppName,
        Command = _reader.GetCommandForUrlAssociation(handler.AssociationId)
      })
      .Where(a => a.Command is not null)
      .Select(handler => new
      {
        handler.AppName,
        handler.Command,
        Type = BrowserNameMapper.FromPath(handler.Command!)
      })
      .Where(b => b.Type != BrowserType.Unknown)
      .Select(a => new Browser(
          BrowserNameMapper.ToFriendlyString(a.Type),
          a.Type,
          a.Command!
        )
      )
      .DistinctBy(b => b.Id)
      .ToList();
  }

  public Task<List<Profile>> GetProfilesAsync(BrowserType type)
  {
    return GetProfiles(type).AsTask();
  }

  private List<Profile> GetProfiles(BrowserType type)
  {
    return type switch
    {
      BrowserType.Brave => GetChromeProfiles($"{Env.LocalAppData}/BraveSoftware/Brave-Browser/User Data"),
      BrowserType.Chrome => GetChromeProfiles($"{Env.LocalAppData}/Google/Chrome/User Data"),
      BrowserType.Chromium => GetChromeProfiles($"{Env.LocalAppData}/Chromium/User Data"),
      BrowserType.Edge => GetChromeProfiles($"{Env.LocalAppData}/Microsoft/Edge/User Data"),
      BrowserType.Firefox => GetFirefoxProfiles(),
      BrowserType.FirefoxNightly => GetFirefoxProfiles(),
      BrowserType.Opera => GetChromeProfiles($"{Env.AppData}/Opera Software/Opera Stable"),
      BrowserType.Vivaldi => GetChromeProfiles($"{Env.LocalAppData}/Vivaldi/User Data"),
      _ => []
    };
  }

  private static List<Profile> GetFirefoxProfiles()
  {
    var profileDirNames = Directory.EnumerateDirectories($@"{Env.LocalAppData}\Mozilla\Firefox\Profiles")
      .ToList();

    return profileDirNames
      .Select(profileDirName =>
      {
        var profileName = FirefoxProfile.GetNameOnly(profileDirName);
        // Here the first Profile value is the full folder path; GetNameOnly strips only the
        // display name.
        return new Profile(profileDirName, profileName, "");
      })
      .ToList();
  }

  private static List<Profile> GetChromeProfiles(string path)
  {
    return ChromeProfile.FromLocalState(path);
  }

  public Task<bool> LaunchBrowserAsync(Browser browser, string url, Profile? profile = null, bool newInstance = false)
  {
    var args = browser.GetArgs(profile, newInstance);
    // Browser.GetArgs supplies the profile and new-instance arguments, the URL goes last, and Proc
    // joins them all with spaces.
    return Proc.FireAndForget(browser.Command, [.. args, url]).AsTask();
  }

  public Task<bool> SetDefaultBrowserAsync()
  {
    return _writer.RegisterAsync();
  }

  public Task<bool> UnsetDefaultBrowserAsync()
  {
    return _writer.UnregisterAsync();
  }

  public Task<bool> ToggleDefaultBrowserAsync()
  {
    return _writer.RegisterOrUnregisterAsync();
  }

  public Task<bool> GetIsDefaultBrowserAsync()
  {
    return _writer.GetIsRegistered().AsTask();
  }
}
