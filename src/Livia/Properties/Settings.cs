using System.Configuration;

namespace Livia.Properties;

/// <summary>
/// The user settings. UpgradeRequired stays true until an update has taken over the last version's.
/// </summary>
public sealed class Settings : ApplicationSettingsBase
{
    public static Settings Default { get; } = new();

    [UserScopedSetting]
    [DefaultSettingValue("True")]
    public bool UpgradeRequired
    {
        get => (bool)this[nameof(UpgradeRequired)];
        set => this[nameof(UpgradeRequired)] = value;
    }
}
