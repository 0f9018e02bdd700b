using CommunityToolkit.Mvvm.Messaging;
using Livia.Utility;
using Microsoft.Win32;
using System.Windows;

namespace Livia.Views;

public partial class MainWindow
{
    public MainWindow()
    {
        InitializeComponent();
    }

    public void AddMainControl(UIElement control)
    {
        Host.Content = control;
    }

    /// <summary>
    /// The data block loader takes the chosen folder from the message.
    /// </summary>
    private void OpenClick(object sender, RoutedEventArgs e)
    {
        var dialog = new OpenFolderDialog();
        if (dialog.ShowDialog(this) == true)
            WeakReferenceMessenger.Default.Send(new OpenDataBlockMessage(dialog.FolderName));
    }
}
