/*
 * Describes a browser whose Id is the SHA-1 hex of its command, so browsers with the same command
 * share an Id; Unknown and Custom differ only in Type.
 */
namespace Obbevo.Domain;

public class Browser
{
  public Browser(string cosmeticName, BrowserType type, string command)
  {
    Id = Hash.Sha1(command);
    CosmeticName = cosmeticName;
    Type = type;
    Command = command;
  }

  public string Id { get; init; }
  public string CosmeticName { get; set; }
  public BrowserType Type { get; set; }
  public string Command { get; set; }

  public static Browser Unknown => new("", BrowserType.Unknown, "");
  public static Browser Custom => new("", BrowserType.Custom, "");

  public static string GetKey(Browser b) => b.Id;
}
