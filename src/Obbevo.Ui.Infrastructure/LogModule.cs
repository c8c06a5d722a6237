/*
 * Builds a Serilog logger from an appsettings.json file extracted from the App assembly. It
 * registers the logger with Autofac as the ILoggerFactory and registers ILogger<T> for any T. If
 * the settings stream comes back null, no logging registrations are made at all.
 */
using Autofac;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Obbevo.Application;
using Obbevo.Domain.Extensions;
using Serilog;

namespace Obbevo.Ui.Infrastructure;

public class LogModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        base.Load(builder);

        using var appSettings = typeof(App).Assembly.ExtractFileStream("appsettings.json");
        if (appSettings is null)
        {
            return;
        }

        var config = new ConfigurationBuilder()
                    .AddJsonStream(appSettings)
                    .Build();

        // Only the first three WriteTo sinks are scanned. A {LogDir} placeholder in their path
        // argument becomes the Logs folder under the application directory, e.g.
        // "{LogDir}/app.log" becomes AppDir + "/Logs/app.log".
        foreach (var index in Enumerable.Range(0, 3))
        {
            var path  = $"Serilog:WriteTo:{index}:Args:path";
            var value = config.GetValue<string>(path);
            if (value is not null)
            {
                config[path] = value.Replace("{LogDir}", Env.AppDir + "/Logs");
            }
        }

        // Any override has to be written into config before this line, because the logger reads
        // the configuration once, here.
        var  logger        = new LoggerConfiguration().ReadFrom.Configuration(config).Enrich.FromLogContext().CreateLogger();
        var    loggerFactory = new LoggerFactory().AddSerilog(logger);
        builder.RegisterInstance(loggerFactory).As<ILoggerFactory>();
        builder.RegisterGeneric(typeof(Logger<>)).As(typeof(ILogger<>));
    }
}
