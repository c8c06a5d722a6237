/*
 * Defines the four rule kinds as shared record instances and converts between user text and regex
 * patterns: MapPattern escapes the text and adds anchors, and FromString infers the kind back from
 * a pattern's anchors.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Obbevo.Ui.Model;

public record PatternType(string DisplayName)
{
    public static PatternType StartsWith { get; } = new("Starts With");

    public static PatternType EndsWith { get; } = new("Ends With");

    public static PatternType Contains { get; } = new("Contains");

    public static PatternType Regex { get; } = new("Regex");

    /// <summary>
    /// Each call returns a fresh list.
    /// </summary>
    public static List<PatternType> All => [StartsWith, EndsWith, Contains, Regex];

    public static PatternType FromString(string s)
    {
        s = s.Trim(); // just in case
        // The anchor checks run in order, so "^foo$" comes back as StartsWith because the start
        // check runs before the end check.
        if (s.StartsWith("^.*") && s.EndsWith(".*$")) return Contains;
        if (!s.StartsWith("^.*") && s.StartsWith('^')) return StartsWith;
        if (!s.EndsWith(".*$") && s.EndsWith('$')) return EndsWith;
        return Regex;
    }
        
    public string MapPattern(string value)
    {
        // Records compare by DisplayName, so any instance named "Starts With" also matches here.
        if (this == StartsWith)
            return "^" + System.Text.RegularExpressions.Regex.Escape(value);
        if (this == EndsWith)
            return System.Text.RegularExpressions.Regex.Escape(value) + "$";
        // For example, "a.b" becomes ^.*a\.b.*$ with the dot escaped.
        if (this == Contains)
            return "^.*" + System.Text.RegularExpressions.Regex.Escape(value) + ".*$";
        if (this == Regex)
            return value;
        return value;
    }
}
