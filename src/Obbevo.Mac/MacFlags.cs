/*
 * Parses launch arguments: an exact --ui sets RunUi, and every argument not starting with '-'
 * counts as a URL.
 */
namespace Obbevo.Mac;

public class MacFlags
{
    public const string UiArg = "--ui";

    public bool RunUi { get; private init; }

    public static MacFlags FromArgs(string[] args)
    {
        return new MacFlags
        {
            RunUi = args.Contains(UiArg)
        };
    }

    public static string[] GetUrls(string[] args)
    {
        return args.Where(arg => !arg.StartsWith('-')).ToArray();
    }
}
