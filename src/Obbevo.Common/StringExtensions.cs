/*
 * Strips every carriage return, turning CRLF line endings into LF.
 */
namespace Obbevo.Common;

public static class StringExtensions
{
    public static string WithUnixNewlines(this string s) =>
        s.Replace("\r", "");
}
