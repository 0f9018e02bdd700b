/*
 * Code-behind for the main control: takes its view model as DataContext and relays ROI tab
 * selection changes as RoiTabChangedMessage once the tab control has loaded.
 */
using CommunityToolkit.Mvvm.Messaging;
using Livia.Utility;
using System.Windows.Controls;

namespace CereFlow.Views.Controls;

public partial class CereFlowControl
{
    public CereFlowControl(object viewModel)
    {
        InitializeComponent();
        DataContext = viewModel;
    }


    private void TabSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (sender is not TabControl tabControl)
            return;

        // Skips selection changes raised before the tab control is loaded, so only changes after
        // load are broadcast.
        if (!tabControl.IsLoaded)
            return;

        WeakReferenceMessenger.Default.Send(new RoiTabChangedMessage(tabControl.SelectedIndex));
    }
}
