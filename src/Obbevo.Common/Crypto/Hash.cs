/*
 * Computes SHA-256 as extension methods; the string form hashes its UTF-8 bytes and returns 64
 * lowercase hex characters.
 */
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Obbevo.Common.Crypto;

public static class Hash
{
    public static string Sha256(this string text)
    {
        var hash = Sha256(Encoding.UTF8.GetBytes(text));
        return string.Join("", hash.Select(b => $"{b:x2}"));
    }

    public static byte[] Sha256(this byte[] data) =>
        SHA256.HashData(data);
}
