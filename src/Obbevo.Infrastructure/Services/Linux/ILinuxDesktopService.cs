/*
 * Exposes the desktop file name used by the Linux desktop service.
 */
namespace Obbevo.Infrastructure.Services.Linux;

public interface ILinuxDesktopService
{
    string DesktopFileName { get; }
}
