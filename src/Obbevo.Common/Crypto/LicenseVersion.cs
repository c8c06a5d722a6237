/*
 * License format versions; V1, numerically zero, is the only one.
 */
namespace Obbevo.Common.Crypto;

public enum LicenseVersion
{
    V1,
}
