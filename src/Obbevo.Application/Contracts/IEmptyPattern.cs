namespace Obbevo.Application.Contracts;

/// <summary>
/// Marks a do-nothing implementation used for design-time previews and defaults.
/// </summary>
public interface IEmptyPattern;
