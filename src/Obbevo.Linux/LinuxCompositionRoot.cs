/*
 * Adds the Linux service module to the UI composition root's registrations.
 */
using Obbevo.Ui.Infrastructure;

namespace Obbevo.Linux;

public class LinuxCompositionRoot : UiCompositionRoot
{
    public LinuxCompositionRoot()
    {
        Register(new LinuxModule());
    }
}
