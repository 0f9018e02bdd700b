/*
 * Init registers a Serilog file logger, the warning dialog and the data block loader, hands the
 * collection to the caller's callback, then builds the provider, so ServiceProvider stays null
 * until Init runs. ServiceConfigurations.AppName must be set first, since it names the log folder.
 */
using Livia.Models.Data;
using Livia.Views.Utility;
using Microsoft.Extensions.DependencyInjection;
using Serilog;
using System;
using System.IO;

namespace Livia.Utility.DependencyInjection;

/// <summary>
/// Builds the one service provider of the app: the shared Livia services, then the app's own.
/// </summary>
public static class ServiceProviderFactory
{
    public static IServiceProvider ServiceProvider { get; private set; }

    public static void Init(Action<IServiceCollection> configureServices)
    {
        var logPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            ServiceConfigurations.AppName, "logs", "log.txt");
        var services = new ServiceCollection();
        services.AddLogging(builder => builder.AddSerilog(new LoggerConfiguration()
            .WriteTo.File(logPath, rollingInterval: RollingInterval.Day).CreateLogger(), true));
        services.AddSingleton<IWarningSystem, WarningSystem>();
        services.AddSingleton<IDataBlockLoader, DataBlockLoader>();
        // This runs after the shared registrations, so an app's own registration of the same type
        // wins when one instance is resolved.
        configureServices(services);
        ServiceProvider = services.BuildServiceProvider();
    }
}
