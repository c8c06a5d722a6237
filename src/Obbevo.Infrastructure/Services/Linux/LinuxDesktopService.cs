namespace Obbevo.Infrastructure.Services.Linux;

/// <summary>
/// The desktop entry that the Linux head ships (obbevo.desktop), which xdg-settings names as the default browser.
/// </summary>
public class LinuxDesktopService : ILinuxDesktopService
{
    public string DesktopFileName => "obbevo.desktop";
}
