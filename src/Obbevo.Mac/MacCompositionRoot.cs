/*
 * Builds the UI composition root with the Mac-specific service registrations added.
 */
using Obbevo.Ui.Infrastructure;

namespace Obbevo.Mac;

public class MacCompositionRoot : UiCompositionRoot
{
    public MacCompositionRoot()
    {
        Register(new MacModule());
    }
}
