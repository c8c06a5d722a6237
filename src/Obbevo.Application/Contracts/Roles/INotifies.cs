/*
 * Sends a notification with a title and message; EmptyNotifyService prints it instead.
 */
namespace Obbevo.Application.Contracts.Roles;

public interface INotifies
{
    Task NotifyAsync(string title, string message);
}
