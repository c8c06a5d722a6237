/*
 * Builds launch arguments that select a profile: Firefox types pass -P with the quoted cosmetic
 * name, and Chrome-like types pass --profile-directory with the quoted Name. Safari, other types
 * or a blank profile Name get none.
 */
namespace Obbevo.Domain;

public static class BrowserExtensions
{
  public static string[] GetArgs(this Browser browser, Profile? profile, bool newWindow = false)
  {
    if (browser.Type == BrowserType.Safari)
    {
      return [];
    }

    if (profile is null || string.IsNullOrWhiteSpace(profile.Name))
    {
      return [];
    }

    if (browser.Type.IsFirefox())
    {
      // Without newWindow, the last element is an empty string rather than being left out.
      return ["-P", $"\"{profile.CosmeticName}\"", newWindow ? "--new-window" : ""];
    }

    if (browser.Type.IsChromeLike())
    {
      return [$"--profile-directory=\"{profile.Name}\"", newWindow ? "--new-window" : ""];
    }

    return [];
  }
}
