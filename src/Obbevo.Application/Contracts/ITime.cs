/*
 * Source of the current DateTime; FixedTime implements it with a constant value.
 */
namespace Obbevo.Application.Contracts;

public interface ITime
{
    DateTime Get();
}
