/*
 * Parameterless rule view model built on empty repository and event services.
 */
using Obbevo.Application.Contracts;
using Obbevo.Application.Services;

namespace Obbevo.Ui.ViewModels;

public class DesignRuleViewModel() : RuleViewModel(new EmptyRepo(), new EmptyEventService()), IEmptyPattern;
