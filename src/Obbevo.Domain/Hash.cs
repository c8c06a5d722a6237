/*
 * Computes SHA-1 of raw bytes, or of a string's UTF-8 bytes, rendered as 40 lowercase hex digits.
 */
namespace Obbevo.Domain;

using System.Security.Cryptography;
using System.Text;

public static class Hash
{
  public static string Sha1(string text)
  {
    var bytes = Sha1(Encoding.UTF8.GetBytes(text));
    return string.Join("", bytes.Select(b => $"{b:x2}"));
  }

  public static byte[] Sha1(this byte[] data)
  {
    return SHA1.HashData(data);
  }
}
