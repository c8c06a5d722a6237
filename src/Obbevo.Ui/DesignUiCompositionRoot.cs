using Obbevo.Infrastructure;

namespace Obbevo.Ui;

/// <summary>
/// The composition root of design-time previews: DesignUiModule's empty services and an in-memory database.
/// </summary>
public class DesignUiCompositionRoot : CompositionRoot
{
    public DesignUiCompositionRoot()
    {
        Register(new DesignUiModule());
    }
}
