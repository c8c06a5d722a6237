namespace Obbevo.Domain;

/// <summary>
/// The kinds of browser; BrowserNameMapper.FromPath matches a path against these names.
/// </summary>
public enum BrowserType
{
  Unknown,
  Custom,
  Brave,
  Chrome,
  Chromium,
  DuckDuckGo,
  Edge,
  Firefox,
  FirefoxNightly,
  Opera,
  Safari,
  Vivaldi
}
