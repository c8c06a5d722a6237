// Stand-in of Apple's Foundation framework (only what src/Obbevo.Mac calls), for building and
// running the Mac start off a Mac. Not the real framework.
using System.Xml;
using System.Xml.Linq;

namespace Foundation;

public class NSObject
{
}

public class NSNotification : NSObject
{
}

public class NSError : NSObject
{
    public NSError(string localizedDescription) => LocalizedDescription = localizedDescription;

    public string LocalizedDescription { get; }
}

public class NSUrl : NSObject
{
    public NSUrl(string urlString) => AbsoluteString = urlString;

    public string AbsoluteString { get; }

    /// <summary>
    /// The file path of a file URL; the text after the scheme for others.
    /// </summary>
    public string Path => AbsoluteString.StartsWith("file://") ? AbsoluteString["file://".Length..] : AbsoluteString;

    public string Scheme => AbsoluteString.Split(':')[0];

    public static NSUrl FromFilename(string path) => new("file://" + System.IO.Path.GetFullPath(path));

    public override string ToString() => AbsoluteString;
}

/// <summary>
/// A folder that holds a program: an X.app folder (Contents/Info.plist, Contents/MacOS/program),
/// or, off a Mac, the folder of the running program with its Info.plist beside it.
/// A bundle is identified by CFBundleIdentifier, or by its path when it has no Info.plist.
/// </summary>
public class NSBundle : NSObject
{
    private static readonly Dictionary<string, NSBundle> _seen = [];

    private NSBundle(string bundlePath)
    {
        BundlePath = bundlePath;
        var info = new[] { System.IO.Path.Combine(bundlePath, "Contents", "Info.plist"), System.IO.Path.Combine(bundlePath, "Info.plist") }
            .FirstOrDefault(File.Exists);
        BundleIdentifier = (info is null ? null : ReadPlistString(info, "CFBundleIdentifier")) ?? bundlePath;
        lock (_seen)
            _seen[BundleIdentifier] = this;
    }

    public static NSBundle MainBundle { get; } = new(FindMainBundlePath());

    public string BundlePath { get; }
    public string BundleIdentifier { get; }
    public NSUrl BundleUrl => NSUrl.FromFilename(BundlePath);

    public static NSBundle? FromUrl(NSUrl? url) => url is null ? null : new NSBundle(url.Path.TrimEnd('/'));

    /// <summary>
    /// A bundle this process has seen, by its identifier (what Launch Services knows of).
    /// </summary>
    internal static NSBundle? Find(string bundleIdentifier)
    {
        lock (_seen)
            return _seen.GetValueOrDefault(bundleIdentifier);
    }

    private static string FindMainBundlePath()
    {
        var dir = AppContext.BaseDirectory.TrimEnd('/');
        var contents = Directory.GetParent(dir)?.Parent;
        return contents is not null && contents.Name.EndsWith(".app") ? contents.FullName : dir;
    }

    internal static string? ReadPlistString(string plistPath, string key)
    {
        using var reader = XmlReader.Create(plistPath, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore });
        var dict = XDocument.Load(reader).Root?.Element("dict");
        var keyElement = dict?.Elements("key").FirstOrDefault(k => k.Value == key);
        return (keyElement?.ElementsAfterSelf().FirstOrDefault() as XElement)?.Value;
    }
}
