/*
 * Registers the desktop UI's view models, services and data layer with Autofac. Most types get a
 * new instance per resolve; EventService and MetaRepo are single instances. Several types have
 * Init called right after activation. The database file sits as app.db in the application
 * directory.
 */
using Autofac;
using Obbevo.Application;
using Obbevo.Application.Contracts;
using Obbevo.Application.Contracts.Roles;
using Obbevo.Application.Services;
using Obbevo.Application.Services.Config;
using Obbevo.Infrastructure.Data;
using Obbevo.Ui.Services;
using Obbevo.Ui.ViewModels;
using Microsoft.EntityFrameworkCore;

namespace Obbevo.Ui.Infrastructure;

public class UiModule : Module
{
    private static string DbName { get; set; } = "app.db";
    private static string DbPath => Env.AppDir + "/" + DbName;

    protected override void Load(ContainerBuilder builder)
    {
        base.Load(builder);

        builder.RegisterType<ViewLocator>().As<IViewLocator>();

        // OnActivated runs Init after construction and injection, so whoever resolves the view
        // model gets an initialised instance.
        builder.RegisterType<MainViewModel>()
               .As<IMainViewModel>()
               .OnActivated(e => e.Instance.Init());
        builder.RegisterType<SettingsViewModel>().As<ISettingsViewModel>();
        builder.RegisterType<LicenseViewModel>().As<ILicenseViewModel>();
        builder.RegisterType<RuleViewModel>()
               .As<IRuleViewModel>()
               .OnActivated(e => e.Instance.Init());
        builder.RegisterType<BrowserPrefViewModel>().As<IBrowserPrefViewModel>();

        // One shared event service, so the in-memory Db built below and every other consumer see
        // the same events.
        builder.RegisterType<EventService>().As<IEventService>().SingleInstance();

        builder.RegisterType<SystemSyncService>().As<ISyncsSystem>();
        builder.RegisterType<DesktopStorageService>().As<IReadsFile, IWritesFile>();
        builder.RegisterType<LicenseService>().As<ILicenseService>();
        builder.RegisterType<LaunchService>().As<ILaunchesUrls>();

        builder.RegisterType<DarkModeConfig>().AsSelf();

        builder.RegisterType<ThemeService>().As<IThemeService>().OnActivated(e => e.Instance.Init());

        builder.RegisterType<LastAskedToBeDefaultBrowser>().AsSelf();

        builder.RegisterType<SystemTime>().As<ITime>();

        // Both Repo and MetaRepo are registered as IRepo; Autofac resolves a single IRepo to the
        // last registration, MetaRepo, while Repo stays reachable as itself and as IDbRepo.
        builder.RegisterType<Repo>().AsSelf().As<IRepo, IDbRepo>();
        builder.RegisterType<RepoSerializer>().As<IRepoSerializer>();
        // The inMemDb constructor parameter gets its own Db over an in-memory context factory,
        // instead of the file-backed IDb registration below.
        builder.RegisterType<InMemoryRepo>()
               .As<IInMemoryRepo>()
               .WithParameter((info, _)
                                  => info.Name is "inMemDb",
                              (_, ctx)
                                  => new Db(new InMemoryDbContextFactory(), ctx.Resolve<IEventService>()));
        builder.RegisterType<MetaRepo>().As<IRepo>().OnActivated(e => e.Instance.Init()).SingleInstance();

        builder.RegisterType<Db>().As<IDb>();
        // DbPath is read once here, at registration; for an AppDir of /data the context factory
        // gets /data/app.db.
        builder.RegisterType<DbContextFactory>()
               .As<IDbContextFactory<AppDbContext>>()
               .WithParameter("dbPath", DbPath);

        builder.RegisterType<VelopackAutoUpdater>().AsSelf();
    }
}
