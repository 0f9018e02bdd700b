namespace Livia.Utility.DependencyInjection;

/// <summary>
/// Set by the app before its services are built: names its folder under LocalApplicationData.
/// </summary>
public static class ServiceConfigurations
{
    public static string AppName { get; set; }
}
