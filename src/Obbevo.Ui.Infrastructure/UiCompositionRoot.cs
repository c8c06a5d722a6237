/*
 * Extends the base composition root with the UI services and the Serilog logging registrations;
 * the constructor is protected, so only subclasses can build one.
 */
using Autofac;
using Obbevo.Infrastructure;

namespace Obbevo.Ui.Infrastructure;

public class UiCompositionRoot : CompositionRoot
{
    protected UiCompositionRoot()
    {
        Register(new UiModule());
        Register(new LogModule());
    }
}
