/*
 * Describes a browser profile whose Id joins the browser Id and the profile Name with a hyphen:
 * browser "abc" and "Default" give "abc-Default", and None gives "-".
 */
namespace Obbevo.Domain;

public class Profile
{
  public Profile(string name, string cosmeticName, string browserId)
  {
    Id = $"{browserId}-{name}";
    Name = name;
    CosmeticName = cosmeticName;
    BrowserId = browserId;
  }

  public string Id { get; init; }
  public string Name { get; set; }
  public string CosmeticName { get; set; }
  public Browser? Browser { get; }
  public string BrowserId { get; set; }

  public static Profile None => new("", "", "");

  public static string GetKey(Profile p) => p.Id;
}
