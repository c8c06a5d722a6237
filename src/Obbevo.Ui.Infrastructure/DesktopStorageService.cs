/*
 * Gives the base file-picking service the desktop main window's storage provider, or null when
 * there is none.
 */
using Avalonia.Platform.Storage;

namespace Obbevo.Ui.Infrastructure;

internal class DesktopStorageService : StorageService
{
    protected override IStorageProvider? Provider
        => DesktopLifetime.App?.MainWindow?.StorageProvider;
}
