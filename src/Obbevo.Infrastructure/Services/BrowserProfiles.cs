using System.Text.Json;
using Obbevo.Domain;

namespace Obbevo.Infrastructure.Services;

public static class ChromeProfile
{
    /// <summary>
    /// Reads the profiles from the browser's "Local State" file in the given user data folder:
    /// each key of profile.info_cache is a profile folder, its "name" what the user sees.
    /// No file gives no profiles.
    /// </summary>
    public static List<Profile> FromLocalState(string userDataDir)
    {
        var path = Path.Combine(userDataDir, "Local State");
        if (!File.Exists(path))
            return [];

        using var json = JsonDocument.Parse(File.ReadAllText(path));
        if (!json.RootElement.TryGetProperty("profile", out var profile)
            || !profile.TryGetProperty("info_cache", out var cache))
            return [];

        return cache.EnumerateObject()
            .Select(p => new Profile(
                p.Name,
                p.Value.TryGetProperty("name", out var name) ? name.GetString() ?? p.Name : p.Name,
                ""))
            .ToList();
    }
}

public static class FirefoxProfile
{
    /// <summary>
    /// A profile folder is named "&lt;random&gt;.&lt;profile name&gt;"; this returns the profile name.
    /// </summary>
    public static string GetNameOnly(string dirName)
    {
        var folder = Path.GetFileName(dirName.TrimEnd('/', '\\'));
        var dot = folder.IndexOf('.');
        return dot < 0 ? folder : folder[(dot + 1)..];
    }
}
