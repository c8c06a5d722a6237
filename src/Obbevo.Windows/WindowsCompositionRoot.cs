/*
 * Adds WindowsModule's Windows services to the shared UI composition root.
 */
using Obbevo.Ui.Infrastructure;

namespace Obbevo.Windows;

public class WindowsCompositionRoot : UiCompositionRoot
{
    public WindowsCompositionRoot()
    {
        Register(new WindowsModule());
    }
}
