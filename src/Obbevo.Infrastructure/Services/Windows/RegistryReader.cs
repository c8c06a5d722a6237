/*
 * Queries the local-machine and current-user registry hives through the RegistryKeyExtensions
 * helpers. Handlers from both hives are concatenated, machine first, with no deduplication. A
 * command lookup returns the first match or null.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Versioning;
using Microsoft.Win32;

namespace Obbevo.Infrastructure.Services.Windows;

[SupportedOSPlatform("windows")]
public class RegistryReader
{
    public List<ProtocolHandler> GetProtocolHandlers(string protocol)
    {
        return new[] { Registry.LocalMachine, Registry.CurrentUser }
            .SelectMany(root => root.GetProtocolHandlers(protocol))
            .ToList();
    }

    public string GetCommandForUrlAssociation(string urlAssociation)
    {
        using var machineClasses = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Classes");
        // ClassesRoot is tried before the machine SOFTWARE\Classes key. machineClasses may be
        // null, and TryGetCommand then returns false.
        return new[] { Registry.ClassesRoot, machineClasses }
            .Select(root => root.TryGetCommand(urlAssociation, out var command) ? command : null)
            .FirstOrDefault(command => command != null);
    }
}
