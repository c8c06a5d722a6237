/*
 * Reads protocol handler data from the Windows registry below a given root key.
 * GetProtocolHandlers walks each name listed under RegisteredApplications and passes it to
 * TryGetUrlAssociation. That method follows the name's value to a capabilities subkey and reads
 * the protocol's entry under URLAssociations. Only applications that have such an entry become
 * ProtocolHandler pairs. TryGetCommand is a separate lookup: given an association name of the kind
 * those handlers carry, it reads the class key's shell open command.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Versioning;
using Obbevo.Domain.Extensions;
using Microsoft.Win32;

namespace Obbevo.Infrastructure.Services.Windows;

[SupportedOSPlatform("windows")]
internal static class RegistryKeyExtensions
{
    public static List<ProtocolHandler> GetProtocolHandlers(this RegistryKey root, string protocol)
    {
        using var appsKey = root.OpenSubKey(@"SOFTWARE\RegisteredApplications");

        if (appsKey == null)
            return new List<ProtocolHandler>();

        var handlers = appsKey
            .GetValueNames()
            .Select(appName =>
            {
                var ok = TryGetUrlAssociation(root, appsKey, appName, protocol,
                    out var association);

                // Applications whose value, capabilities key or URLAssociations entry is missing
                // are dropped without error.
                return (appName, association, ok: ok && association != null);
            })
            .Where(a => a.ok)
            .Select(a => new ProtocolHandler(a.appName, a.association));
        return handlers.ToList();
    }

    private static bool TryGetUrlAssociation(this RegistryKey root, RegistryKey key, string appName,
        string protocol, out string association)
    {
        association = null;
        // Each registered application's value is a key path relative to the same root, and that
        // path is opened next.
        var val = key.GetValue(appName)?.ToString();

        if (val == null)
            return false;

        using var program = root.OpenSubKey(val);
        if (program == null)
            return false;

        using var associations = program.OpenSubKey("URLAssociations");
        association = associations?.GetValue(protocol) as string;

        return association != null;
    }

    public static bool TryGetCommand(this RegistryKey root, string urlAssociation, out string command)
    {
        command = null;
        // A null root returns false, so callers may pass a subkey that failed to open.
        if (root == null)
            return false;

        using var classKey = root.OpenSubKey(urlAssociation);

        if (classKey == null)
            return false;

        using var shellKey = classKey.OpenSubKey(@"shell\open\command");
        // The command is the default value of shell\open\command. Any missing key along the chain
        // leaves command null, and the method returns false.
        command = shellKey?.GetValue(null)?.ToString()?.Replace("\"", "").TrimAfter(".exe");

        return command != null;
    }
}
