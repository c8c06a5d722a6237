/*
 * ITime whose Get always returns the DateTime passed to the constructor.
 */
namespace Obbevo.Application.Contracts;

public class FixedTime(DateTime time) : ITime
{
    private DateTime _time = time;

    public DateTime Get() => _time;
}
