/*
 * Holds a fixed, read-only list of browser names, mostly lowercase with hyphenated variants,
 * though DuckDuckGo keeps its capitals.
 */
namespace Obbevo.Domain;

using System.Collections.Immutable;

public class SupportedBrowsers
{
  public static readonly ImmutableList<string> All =
  [
    "brave",
    "brave-browser",
    "chrome",
    "google-chrome",
    "chromium",
    "DuckDuckGo",
    "edge",
    "microsoft-edge",
    "firefox",
    "opera",
    "safari",
    "vivaldi"
  ];
}
