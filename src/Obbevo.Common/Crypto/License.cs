using System.Security.Cryptography;
using System.Text;

namespace Obbevo.Common.Crypto;

/// <summary>
/// Who a licence is issued to.
/// </summary>
public record LicenseHolder(string Id);

/// <summary>
/// The signed part of a licence file: its JSON text is what the signature covers.
/// </summary>
public record License(LicenseVersion Version, LicenseHolder Holder)
{
    /// <summary>
    /// Checks a Base64 ECDSA (SHA-256) signature of this licence against the public key.
    /// </summary>
    public bool Verify(string signature, PublicKey key) =>
        key.Key.VerifyData(Encoding.UTF8.GetBytes(this.ToJson()), Base64String.Parse(signature), HashAlgorithmName.SHA256);
}

/// <summary>
/// A licence file: the PEM object (LICENSE KEY) holding Base64 of the JSON of the licence and its signature.
/// </summary>
public record LicenseFileV1(License License, string Signature)
{
    public static LicenseFileV1 FromPem(string pem) =>
        ObjectExtensions.FromJson<LicenseFileV1>(Encoding.UTF8.GetString(Base64String.Parse(Pem.Unpack(pem))))
        ?? throw new FormatException("Not a licence file");
}

/// <summary>
/// The public half of the key that signs licences, read from its PEM text.
/// </summary>
public class PublicKey
{
    private PublicKey(ECDsa key) => Key = key;

    public ECDsa Key { get; }

    public static PublicKey From(string pem)
    {
        var key = ECDsa.Create();
        key.ImportFromPem(pem);
        return new PublicKey(key);
    }
}
