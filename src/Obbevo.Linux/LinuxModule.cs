/*
 * Binds the one Linux browser service to the finding, launching and default-browser roles,
 * provides its desktop entry dependency, and registers the empty notifier for INotifies.
 */
using Autofac;
using Obbevo.Application.Contracts.Roles;
using Obbevo.Infrastructure.Services.Linux;

namespace Obbevo.Linux;

internal class LinuxModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        base.Load(builder);

        builder.RegisterType<BrowserService>()
            .As<IFindsBrowsers>()
            .As<ILaunchesBrowsers>()
            .As<ISetsDefaultBrowser>();

        builder.RegisterType<LinuxDesktopService>()
            .As<ILinuxDesktopService>();

        builder.RegisterType<EmptyNotifyService>()
            .As<INotifies>();
    }
}
