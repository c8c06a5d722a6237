/*
 * Registers the Windows services with Autofac. BrowserService answers finding, launching and
 * setting the default browser; the registry reader and writer resolve as themselves; notifications
 * go to an empty service.
 */
using Autofac;
using Obbevo.Application.Contracts.Roles;
using Obbevo.Infrastructure.Services.Windows;

namespace Obbevo.Windows;

internal class WindowsModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        base.Load(builder);

        builder.RegisterType<BrowserService>()
            .As<IFindsBrowsers>()
            .As<ILaunchesBrowsers>()
            .As<ISetsDefaultBrowser>();

        builder.RegisterType<RegistryReader>().AsSelf();
        builder.RegisterType<RegistryWriter>().AsSelf();

        builder.RegisterType<EmptyNotifyService>()
            .As<INotifies>();
    }
}
