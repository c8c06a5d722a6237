/*
 * Supplies a fixed desktop file name for the Linux desktop service contract.
 */
namespace Obbevo.Infrastructure.Services.Linux;

public class EmptyLinuxDesktopService : ILinuxDesktopService
{
    public string DesktopFileName => "fake.desktop";
}
