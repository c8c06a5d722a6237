/*
 * INotifies that only writes "NotifyAsync:", the title and the message to the console.
 */
using Obbevo.Domain;

namespace Obbevo.Application.Contracts.Roles;

public class EmptyNotifyService : INotifies
{
    public Task NotifyAsync(string title, string message)
    {
        Console.WriteLine("NotifyAsync: " + title + " " + message);
        return Tasks.None;
    }
}
