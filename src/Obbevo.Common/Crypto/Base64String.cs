/*
 * Converts text or bytes to Base64 strings, encoding text as UTF-8 first, and decodes Base64 back
 * to raw bytes.
 */
using System;
using System.Text;

namespace Obbevo.Common.Crypto;

public static class Base64String
{
    public static string Create(string data) =>
        Create(Encoding.UTF8.GetBytes(data));

    public static string Create(byte[] data) =>
        Convert.ToBase64String(data);

    public static byte[] Parse(string base64) =>
        Convert.FromBase64String(base64);
}
