/*
 * Registers the Mac implementations of browser discovery, launching, default-browser control and
 * notifications in Autofac.
 */
using Autofac;
using Obbevo.Application.Contracts.Roles;
using Obbevo.Infrastructure.Services.Mac;

namespace Obbevo.Mac;

internal class MacModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        base.Load(builder);

        builder.RegisterType<BrowserService>()
            .As<IFindsBrowsers>()
            .As<ILaunchesBrowsers>()
            .As<ISetsDefaultBrowser>();

        // Registered after BrowserService, so by Autofac's last-wins default it answers single
        // ISetsDefaultBrowser resolutions.
        builder.RegisterType<DefaultBrowserService>()
            .As<ISetsDefaultBrowser>();

        builder.RegisterType<NotifyService>()
            .As<INotifies>()
            .SingleInstance()
            .OnActivated(args => args.Instance.Init());
    }
}
