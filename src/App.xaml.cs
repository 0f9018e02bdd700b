/*
 * Starts the single-instance WPF application. The constructor builds the shared service provider
 * with the CereFlow control view model registered, gets the logger and warning system from it, and
 * loads settings and strings before any window exists. OnStartup then claims a named mutex. If
 * another process already holds it, OnStartup shows an error and shuts down; otherwise it builds
 * the main window around the control view model.
 */
using Livia.Models;
using Livia.Models.Data;
using Livia.Properties;
using Livia.Utility;
using Livia.Utility.DependencyInjection;
using Livia.ViewModels;
using Livia.Views;
using Livia.Views.Utility;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Velopack;

namespace CereFlow;

public partial class App
{
    private readonly ILogger _logger;
    private readonly IServiceProvider _serviceProvider;
    private readonly IWarningSystem _warningSystem;
    private Mutex _mutex;


    public App()
    {
        ServiceConfigurations.AppName = "cereflow";

        VelopackApp.Build().Run();

        // Init must run before ServiceProvider is read below. Its callback adds the singleton that
        // OnStartup later resolves as the main control's view model.
        ServiceProviderFactory.Init(sc => { sc.AddSingleton<ILiviaControlViewModel, ViewModels.CereFlowControlViewModel>(); });
        InitializeComponent();
        _serviceProvider = ServiceProviderFactory.ServiceProvider;
        _logger = ActivatorUtilities.GetServiceOrCreateInstance<ILogger<App>>(_serviceProvider);
        _warningSystem = ActivatorUtilities.GetServiceOrCreateInstance<IWarningSystem>(_serviceProvider);


        _logger.LogInformation("App Starting");
        SettingsLogger.Init();

        var appHelper = ActivatorUtilities.GetServiceOrCreateInstance<AppHelper>(_serviceProvider);

        Dispatcher.UnhandledException += appHelper.OnDispatcherUnhandledException;

        appHelper.UpdateSettings();
        appHelper.LoadStrings();
    }

    private void OnStartup(object sender, StartupEventArgs eventArgs)
    {
        // initiallyOwned is true, so the first process owns the mutex. createNew is false when a
        // mutex with this name already exists, meaning another instance is running. The field
        // keeps the reference for the app's lifetime.
        _mutex = new Mutex(true, "Livia", out var createNew);

        if (!createNew)
        {
            _warningSystem.ShowDialog(WarningWindowKind.Error, true, "InstanceIsRunningError");
            Current.Shutdown();
            return;
        }

        var mainWindow = ActivatorUtilities.CreateInstance<MainWindow>(_serviceProvider);
        mainWindow.AddMainControl(new Views.Controls.CereFlowControl(
            ActivatorUtilities.GetServiceOrCreateInstance<ILiviaControlViewModel>(_serviceProvider)));
        MainWindow = mainWindow;
        mainWindow.Show();

        _logger.LogInformation("App Started");
    }
}
