/*
 * Sorts browser types into two families by set membership, five Chromium-based types and two
 * Firefox types. Any other type, such as Safari, Opera or DuckDuckGo, is in neither family, so
 * argument building gives it no arguments.
 */
namespace Obbevo.Domain;

public static class BrowserNameExtensions
{
  private static readonly HashSet<BrowserType> _chromeBrowsers =
  [
    BrowserType.Brave,
    BrowserType.Chrome,
    BrowserType.Chromium,
    BrowserType.Edge,
    BrowserType.Vivaldi
  ];

  private static readonly HashSet<BrowserType> _firefoxBrowsers =
  [
    BrowserType.Firefox,
    BrowserType.FirefoxNightly
  ];

  public static bool IsChromeLike(this BrowserType type) => _chromeBrowsers.Contains(type);

  public static bool IsFirefox(this BrowserType type) => _firefoxBrowsers.Contains(type);
}
