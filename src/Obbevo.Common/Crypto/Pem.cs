using System;
using System.Text;

namespace Obbevo.Common.Crypto;

public static class Pem
{
    private const string _objectType = "LICENSE KEY";

    /// <summary>
    /// Pack license data into a PEM object of type LICENSE KEY.
    /// </summary>
    public static string Pack(string data)
    {
        var builder = new StringBuilder();
        builder.AppendLine($"-----BEGIN {_objectType}-----");

        const int width = 64;
        for (int i = 0; i < data.Length; i += width)
        {
            int length = Math.Min(width, data.Length - i);
            builder.AppendLine(data.Substring(i, length));
        }

        builder.AppendLine($"-----END {_objectType}-----");

        return builder.ToString();
    }

    /// <summary>
    /// Unpack license data from a PEM object.
    /// </summary>
    public static string Unpack(string pem) =>
        pem
            .Replace($"-----BEGIN {_objectType}-----", "")
            .Replace($"-----END {_objectType}-----", "")
            .Replace("\n", "")
            .Replace("\r", "");
}
