/*
 * Gives the current time as UTC through the ITime contract.
 */
using Obbevo.Application.Contracts;

namespace Obbevo.Application.Services;

public class SystemTime : ITime
{
    public DateTime Get()
    {
        return DateTime.UtcNow;
    }
}
