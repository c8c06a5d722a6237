namespace Obbevo.Infrastructure.Services.Windows;

/// <summary>
/// A registered application and the ProgID it gives for a URL protocol.
/// </summary>
public record ProtocolHandler(string AppName, string AssociationId);
