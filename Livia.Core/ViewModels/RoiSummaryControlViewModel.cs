using CommunityToolkit.Mvvm.Messaging;
using Livia.Utility;
using System.Collections.Generic;
using System.Linq;

namespace Livia.ViewModels;

/// <summary>
/// The ROIs of one side for one parameter; its rows are ROI name to value.
/// </summary>
public class RoiSummaryControlViewModel : PerfusionDataGridControlViewModel, IRecipient<RoiTabChangedMessage>
{
    /// <summary>
    /// Set by the screen's view model: the index of the tab that shows each RoiTabId.
    /// </summary>
    public static Dictionary<string, int> RoiTabIdToTabIndexDictionary { get; set; }

    public string RoiTabId { get; set; }

    /// <summary>
    /// False when no ROI was read, so the screen can hide a tab with nothing to show.
    /// </summary>
    public bool Visible => Rows.Count > 0;

    private bool _isTabSelected;

    public bool IsTabSelected
    {
        get => _isTabSelected;
        private set => SetProperty(ref _isTabSelected, value);
    }

    public RoiSummaryControlViewModel()
    {
        WeakReferenceMessenger.Default.RegisterAll(this);
    }

    public List<ReportModuleItemViewModel> GenerateReportModuleList() =>
        Rows.Keys.Select(roi => new ReportModuleItemViewModel(roi, roi, true)).ToList();

    public void Receive(RoiTabChangedMessage message) =>
        IsTabSelected = RoiTabIdToTabIndexDictionary[RoiTabId] == message.Value;
}
