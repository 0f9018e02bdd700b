using System.Windows;

namespace Livia.Views.Utility;

public enum WarningWindowKind
{
    Error
}

/// <summary>
/// Shows the user a warning; the message is either the text or the key of a string resource.
/// </summary>
public interface IWarningSystem
{
    void ShowDialog(WarningWindowKind kind, bool isResourceKey, string message);
}

public class WarningSystem : IWarningSystem
{
    public void ShowDialog(WarningWindowKind kind, bool isResourceKey, string message)
    {
        var text = isResourceKey ? (string)Application.Current.TryFindResource(message) : message;
        MessageBox.Show(text, kind.ToString(), MessageBoxButton.OK, MessageBoxImage.Error);
    }
}
