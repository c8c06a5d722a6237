namespace Obbevo.Domain;

/// <summary>
/// LicenseData represents a license key and its associated ID
/// </summary>
/// <param name="Id">ID of license</param>
/// <param name="Data">License key</param>
public record LicenseData(int Id, string Data);
