using Livia.Properties;
using Livia.Utility.DependencyInjection;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System.Configuration;

namespace Livia.Utility;

/// <summary>
/// Writes every setting to the log at start, so a log shows what the program ran with.
/// </summary>
public static class SettingsLogger
{
    public static void Init()
    {
        var logger = ServiceProviderFactory.ServiceProvider.GetRequiredService<ILoggerFactory>()
            .CreateLogger(nameof(SettingsLogger));
        foreach (SettingsProperty property in Settings.Default.Properties)
            logger.LogInformation("Setting {Name} = {Value}", property.Name, Settings.Default[property.Name]);
    }
}
