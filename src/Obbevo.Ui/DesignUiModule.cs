/*
 * Autofac module that builds design-time previews: real view models are wired to empty stub
 * services, a clock fixed at one date, an in-memory database and loggers that discard output. Main
 * view model, rule view model and theme service get Init called right after each is created, so
 * they are ready before a preview uses them.
 */
using Autofac;
using Obbevo.Application.Contracts;
using Obbevo.Application.Contracts.Roles;
using Obbevo.Application.Services;
using Obbevo.Application.Services.Config;
using Obbevo.Infrastructure.Data;
using Obbevo.Ui.Services;
using Obbevo.Ui.ViewModels;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging.Abstractions;


namespace Obbevo.Ui;


public class DesignUiModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        base.Load(builder);
        builder.RegisterType<ViewLocator>().As<IViewLocator>();
        builder.RegisterType<MainViewModel>().As<IMainViewModel>().OnActivated(e => e.Instance.Init());
        builder.RegisterType<SettingsViewModel>().As<ISettingsViewModel>();
        builder.RegisterType<LicenseViewModel>().As<ILicenseViewModel>();
        builder.RegisterType<RuleViewModel>().As<IRuleViewModel>().OnActivated(e => e.Instance.Init());
        builder.RegisterType<BrowserPrefViewModel>()
            .As<IBrowserPrefViewModel>();

        // Only the event service is a single shared instance; every other registration here yields
        // a new object per resolve.
        builder.RegisterType<EventService>().As<IEventService>().SingleInstance();
        builder.RegisterType<EmptySystemSyncService>().As<ISyncsSystem>();
        // One registration answers both interfaces, but each resolve still creates a separate
        // instance.
        builder.RegisterType<EmptyStorageService>().As<IReadsFile, IWritesFile>();
        builder.RegisterType<EmptyLicenseService>().As<ILicenseService>();
        builder.RegisterType<EmptyLaunchService>().As<ILaunchesUrls>();
        builder.RegisterType<EmptyBrowserService>().As<ISetsDefaultBrowser>();

        builder.RegisterType<DarkModeConfig>().AsSelf();
        builder.RegisterType<ThemeService>().As<IThemeService>()
            .OnActivated(e => e.Instance.Init());

        builder.RegisterType<LastAskedToBeDefaultBrowser>().AsSelf();
        // The parameter is matched by the name "time", so it must match FixedTime's constructor
        // parameter name.
        builder.RegisterType<FixedTime>().As<ITime>()
            .WithParameter("time", new DateTime(2002, 1, 15));

        builder.RegisterType<Repo>().As<IRepo>();
        builder.RegisterType<Db>().As<IDb>();
        builder.RegisterType<InMemoryDbContextFactory>()
            .As<IDbContextFactory<AppDbContext>>();


        // Open generic: any ILogger<T> resolves to NullLogger<T>.
        builder.RegisterGeneric(typeof(NullLogger<>))
            .As(typeof(Microsoft.Extensions.Logging.ILogger<>));
    }
}
