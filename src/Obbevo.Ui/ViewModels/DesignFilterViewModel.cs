/*
 * A filter view model built over an empty repository and event service.
 */
namespace Obbevo.Ui.ViewModels;

using Application.Contracts;
using Application.Services;

public class DesignFilterViewModel : FilterViewModel, IEmptyPattern
{
    public DesignFilterViewModel()
        : base(new EmptyRepo(), new EmptyEventService())
    { }
}
