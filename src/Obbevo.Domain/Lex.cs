/*
 * Measures string difference as Jaccard distance over sets of lowercased characters, so order and
 * repeats are ignored: "abc" and "bcd" share 2 of 4 letters, which gives 0.5.
 */
namespace Obbevo.Domain;

public static class Lex
{
  public static double Distance(string a, string b)
  {
    return JaccardDistance(a, b);
  }

  private static double JaccardSimilarity(string a, string b)
  {
    var setA = a.ToLower().ToHashSet();
    var setB = b.ToLower().ToHashSet();

    int intersection = setA.Intersect(setB).Count();
    int union = setA.Union(setB).Count();

    // Two empty strings count as identical, which gives a distance of 0.
    return union == 0 ? 1.0 : (double)intersection / union;
  }

  private static double JaccardDistance(string a, string b)
  {
    return 1 - JaccardSimilarity(a, b);
  }
}
