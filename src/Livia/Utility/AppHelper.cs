using Livia.Properties;
using Livia.Views.Utility;
using Microsoft.Extensions.Logging;
using System;
using System.Windows;
using System.Windows.Threading;

namespace Livia.Utility;

/// <summary>
/// The start-up steps that every Livia app shares.
/// </summary>
public class AppHelper
{
    private readonly ILogger _logger;
    private readonly IWarningSystem _warningSystem;

    public AppHelper(ILogger<AppHelper> logger, IWarningSystem warningSystem)
    {
        _logger = logger;
        _warningSystem = warningSystem;
    }

    /// <summary>
    /// Logs and shows a UI-thread exception, then lets the program go on.
    /// </summary>
    public void OnDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
    {
        _logger.LogError(e.Exception, "Unhandled UI-thread exception");
        _warningSystem.ShowDialog(WarningWindowKind.Error, false, e.Exception.Message);
        e.Handled = true;
    }

    /// <summary>
    /// Takes over the settings of the previous version once, on the first start after an update.
    /// </summary>
    public void UpdateSettings()
    {
        if (!Settings.Default.UpgradeRequired)
            return;

        Settings.Default.Upgrade();
        Settings.Default.UpgradeRequired = false;
        Settings.Default.Save();
    }

    public void LoadStrings()
    {
        Application.Current.Resources.MergedDictionaries.Add(new ResourceDictionary
        {
            Source = new Uri("pack://application:,,,/Livia/Resources/Strings.xaml")
        });
    }
}
