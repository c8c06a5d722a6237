/*
 * Two rule kinds; because Url comes first, it is also the enum's default value.
 */
namespace Obbevo.Domain;

public enum RuleType
{
  Url,
  Exact
}
