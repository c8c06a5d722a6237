/*
 * Maps an application path to a BrowserType and gives each type a display name; types not listed,
 * such as Custom, display as Unknown.
 */
namespace Obbevo.Domain;

public static class BrowserNameMapper
{
  public static BrowserType FromPath(string appPath)
  {
    // Orders every enum value by the Jaccard distance between the path and the value's name, then
    // takes the nearest name that occurs in the space-stripped path, ignoring case. If none
    // occurs, the result is Unknown. For "/Applications/Firefox Nightly.app", both Firefox and
    // FirefoxNightly occur, but FirefoxNightly shares 12 of the path's letters against 6, so it
    // wins.
    return Enum.GetValues(typeof(BrowserType)).Cast<BrowserType>()
             .Select(name => new { name, distance = Lex.Distance(appPath, name.ToString()) })
             .OrderBy(a => a.distance)
             .FirstOrDefault(a => appPath.Replace(" ", "").Contains(a.name.ToString(), StringComparison.OrdinalIgnoreCase))
             ?.name ?? BrowserType.Unknown;
  }

  public static string ToFriendlyString(this BrowserType type)
  {
    return type switch
    {
      BrowserType.Brave => "Brave",
      BrowserType.Chrome => "Google Chrome",
      BrowserType.Chromium => "Chromium",
      BrowserType.DuckDuckGo => "DuckDuckGo",
      BrowserType.Edge => "Microsoft Edge",
      BrowserType.Firefox => "Firefox",
      BrowserType.FirefoxNightly => "Firefox Nightly",
      BrowserType.Opera => "Opera",
      BrowserType.Safari => "Safari",
      BrowserType.Vivaldi => "Vivaldi",
      _ => "Unknown"
    };
  }
}
