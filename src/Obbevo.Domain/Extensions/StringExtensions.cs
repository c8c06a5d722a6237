namespace Obbevo.Domain.Extensions;

public static class StringExtensions
{
  /// <summary>
  /// Removes every occurrence of each of the given strings.
  /// </summary>
  public static string Remove(this string s, params string[] toRemove) =>
    toRemove.Aggregate(s, (current, r) => current.Replace(r, ""));

  /// <summary>
  /// Cuts the text after the first occurrence of the marker, keeping the marker.
  /// </summary>
  public static string TrimAfter(this string s, string marker)
  {
    var index = s.IndexOf(marker, StringComparison.OrdinalIgnoreCase);
    return index < 0 ? s : s[..(index + marker.Length)];
  }
}
