/*
 * Builds launch arguments for a browser and finds the executable inside a macOS .app bundle by
 * reading its Info.plist and taking the line after the CFBundleExecutable key.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Obbevo.Domain;
using Obbevo.Domain.Extensions;

namespace Obbevo.Infrastructure.Services.Mac;

internal static class MacApp
{
    public static string[] MapArgs(Browser browser, string url, Profile profile, bool newWindow)
    {
        // Profile and window arguments come first, and the URL is always the last element.
        return [..browser.GetArgs(profile, newWindow), url];
    }

    public static string GetExeFullPath(Browser browser)
    {
        // Commands that are not .app bundle paths yield null and no file is read.
        if (!browser.Command.EndsWith(".app"))
            return null;

        var info = File
            .ReadAllLines(browser.Command + @"/Contents/Info.plist")
            .Where(line => !string.IsNullOrWhiteSpace(line))
            .ToList();

        // Blank lines are dropped first, so the key's value line sits right after the key line.
        // With no matching key, the empty-string fallback is never in the list, so the index is
        // -1.
        var idx = info.IndexOf(info.FirstOrDefault(line => line.Contains("CFBundleExecutable")) ?? "");

        // Null is returned when the key is absent or is the last line, instead of indexing past
        // the list.
        var line = idx < 0 || idx + 1 >= info.Count ? null : info[idx + 1].Remove("<string>", "</string>", "\t");

        return line == null ? null : @$"{browser.Command}/Contents/MacOS/{line}";
    }
}
