/*
 * Acts as the main control's view model. It builds and configures the image rotation viewers,
 * perfusion grids, ROI summary panels and mosaic group, creating each through the shared service
 * provider and registering it with the data block loader before the loader is initialized. It
 * listens for DataLoadedMessage through the default weak-reference messenger, then resets the ROI
 * tab to the first one and decides whether the ATT tab shows. It also assembles report module
 * groups from the atlas viewers, the colour-bar mosaic images and the CBF ROI summaries.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using Livia.Models;
using Livia.Models.Data;
using Livia.Utility;
using Livia.Utility.DependencyInjection;
using Livia.ViewModels;
using Microsoft.Extensions.DependencyInjection;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace CereFlow.ViewModels;

public class CereFlowControlViewModel : ObservableRecipient, ILiviaControlViewModel,
    IRecipient<DataLoadedMessage>
{
    #region Sub-ViewModels

    public ImageRotationViewerControlViewModel BrainLobesImageRotationViewerControlViewModel { get; }

    public ImageRotationViewerControlViewModel LimbicSystemImageRotationViewerControlViewModel { get; }

    public PerfusionDataGridControlViewModel CerebrumCerebellumPerfusionDataGridControlViewModel { get; }

    public PerfusionDataGridControlViewModel BrainLobesPerfusionDataGridControlViewModel { get; }

    public PerfusionDataGridControlViewModel LimbicSystemPerfusionDataGridControlViewModel { get; }

    public RoiSummaryControlViewModel LeftCbfRoiSummaryControlViewModel { get; }

    public RoiSummaryControlViewModel RightCbfRoiSummaryControlViewModel { get; }

    public RoiSummaryControlViewModel LeftAttRoiSummaryControlViewModel { get; }

    public RoiSummaryControlViewModel RightAttRoiSummaryControlViewModel { get; }

    public RoiSummaryControlViewModel LeftAcbvRoiSummaryControlViewModel { get; }

    public RoiSummaryControlViewModel RightAcbvRoiSummaryControlViewModel { get; }

    public MosaicImageGroupControlViewModel MosaicImageGroupViewModel { get; }

    #endregion

    #region Properties

    /// <summary>
    /// Exposed publicly; this same loader receives every child view model in the constructor.
    /// </summary>
    public IDataBlockLoader DataBlockLoader { get; }


    /// <summary>
    /// Starts true, so the ATT tab shows until the first DataLoadedMessage recomputes it from the
    /// two ATT summaries' Visible flags.
    /// </summary>
    private bool _attTabVisible = true;
    public bool AttTabVisible
    {
        get => _attTabVisible;
        set => SetProperty(ref _attTabVisible, value);
    }

    /// <summary>
    /// Index of the selected ROI tab, read against RoiTabIdToTabIndexDictionary: 0 cbf, 1 att, 2
    /// acbv. Reset to 0 on each data load.
    /// </summary>
    private int _roiTabSelectedIndex;

    public int RoiTabSelectedIndex
    {
        get => _roiTabSelectedIndex;
        set => SetProperty(ref _roiTabSelectedIndex, value);
    }

    #endregion

    public CereFlowControlViewModel(IDataBlockLoader dataBlockLoader)
    {
        // RegisterAll subscribes this instance to every IRecipient<T> it implements, here
        // DataLoadedMessage. The messenger holds it weakly, so registration alone does not keep
        // the view model alive.
        WeakReferenceMessenger.Default.RegisterAll(this);

        DataBlockLoader = dataBlockLoader;


        // Each child is created through the shared provider so its own constructor dependencies
        // are injected. It is then configured, and only after that added to the loader.
        BrainLobesImageRotationViewerControlViewModel
            = ActivatorUtilities.CreateInstance<ImageRotationViewerControlViewModel>(ServiceProviderFactory.ServiceProvider);
        // TryFindResource returns null when the key is missing, so DisplayName becomes null rather
        // than the call throwing.
        BrainLobesImageRotationViewerControlViewModel.DisplayName =
            (string)Application.Current.TryFindResource("BrainLobesRotationViewerName");
        BrainLobesImageRotationViewerControlViewModel.AtlasMaskLoadPath = @"atlas\AnImage_BrainLobes\mask";
        BrainLobesImageRotationViewerControlViewModel.StructLoadPath = @"structure";
        BrainLobesImageRotationViewerControlViewModel.StructDataType = ImageRotationViewerDataType.Nii;
        // This AtlasId is the same string used as the key of the first atlas report item in
        // GenerateReportModuleGroups.
        BrainLobesImageRotationViewerControlViewModel.AtlasId = "AnImage_BrainLobes";
        // Both rotation viewers use the same sync key "structure", matching their shared
        // StructLoadPath.
        BrainLobesImageRotationViewerControlViewModel.ImageIndexSyncKey = "structure";
        dataBlockLoader.AddViewModel(BrainLobesImageRotationViewerControlViewModel);

        LimbicSystemImageRotationViewerControlViewModel
            = ActivatorUtilities.CreateInstance<ImageRotationViewerControlViewModel>(ServiceProviderFactory.ServiceProvider);
        LimbicSystemImageRotationViewerControlViewModel.DisplayName =
            (string)Application.Current.TryFindResource("LimbicSystemRotationViewerName");
        LimbicSystemImageRotationViewerControlViewModel.AtlasMaskLoadPath = @"atlas\LimbicSystem\mask";
        LimbicSystemImageRotationViewerControlViewModel.StructLoadPath = @"structure";
        LimbicSystemImageRotationViewerControlViewModel.StructDataType = ImageRotationViewerDataType.Nii;
        LimbicSystemImageRotationViewerControlViewModel.AtlasId = "LimbicSystem";
        LimbicSystemImageRotationViewerControlViewModel.ImageIndexSyncKey = "structure";
        dataBlockLoader.AddViewModel(LimbicSystemImageRotationViewerControlViewModel);

        CerebrumCerebellumPerfusionDataGridControlViewModel
            = ActivatorUtilities.CreateInstance<PerfusionDataGridControlViewModel>(ServiceProviderFactory.ServiceProvider);
        // The three perfusion grids differ only in which atlas folder's cbf.json they read.
        CerebrumCerebellumPerfusionDataGridControlViewModel.LoadPath = @"atlas\AnImage_CerebrumCerebellum\cbf.json";
        dataBlockLoader.AddViewModel(CerebrumCerebellumPerfusionDataGridControlViewModel);

        BrainLobesPerfusionDataGridControlViewModel
            = ActivatorUtilities.CreateInstance<PerfusionDataGridControlViewModel>(ServiceProviderFactory.ServiceProvider);
        BrainLobesPerfusionDataGridControlViewModel.LoadPath = @"atlas\AnImage_BrainLobes\cbf.json";
        dataBlockLoader.AddViewModel(BrainLobesPerfusionDataGridControlViewModel);

        LimbicSystemPerfusionDataGridControlViewModel
            = ActivatorUtilities.CreateInstance<PerfusionDataGridControlViewModel>(ServiceProviderFactory.ServiceProvider);
        LimbicSystemPerfusionDataGridControlViewModel.LoadPath = @"atlas\LimbicSystem\cbf.json";
        dataBlockLoader.AddViewModel(LimbicSystemPerfusionDataGridControlViewModel);

        LeftCbfRoiSummaryControlViewModel
            = ActivatorUtilities.CreateInstance<RoiSummaryControlViewModel>(ServiceProviderFactory.ServiceProvider);
        // The six ROI summaries come in left/right pairs per parameter. RoiTabId ties each pair to
        // one tab through RoiTabIdToTabIndexDictionary (cbf 0, att 1, acbv 2).
        LeftCbfRoiSummaryControlViewModel.LoadPath = @"roi\cbf_location_l.json";
        LeftCbfRoiSummaryControlViewModel.RoiTabId = "cbf";
        dataBlockLoader.AddViewModel(LeftCbfRoiSummaryControlViewModel);

        RightCbfRoiSummaryControlViewModel
            = ActivatorUtilities.CreateInstance<RoiSummaryControlViewModel>(ServiceProviderFactory.ServiceProvider);
        RightCbfRoiSummaryControlViewModel.LoadPath = @"roi\cbf_location_r.json";
        RightCbfRoiSummaryControlViewModel.RoiTabId = "cbf";
        dataBlockLoader.AddViewModel(RightCbfRoiSummaryControlViewModel);

        LeftAttRoiSummaryControlViewModel
            = ActivatorUtilities.CreateInstance<RoiSummaryControlViewModel>(ServiceProviderFactory.ServiceProvider);
        LeftAttRoiSummaryControlViewModel.LoadPath = @"roi\att_location_l.json";
        LeftAttRoiSummaryControlViewModel.RoiTabId = "att";
        dataBlockLoader.AddViewModel(LeftAttRoiSummaryControlViewModel);

        RightAttRoiSummaryControlViewModel
            = ActivatorUtilities.CreateInstance<RoiSummaryControlViewModel>(ServiceProviderFactory.ServiceProvider);
        RightAttRoiSummaryControlViewModel.LoadPath = @"roi\att_location_r.json";
        RightAttRoiSummaryControlViewModel.RoiTabId = "att";
        dataBlockLoader.AddViewModel(RightAttRoiSummaryControlViewModel);

        LeftAcbvRoiSummaryControlViewModel
            = ActivatorUtilities.CreateInstance<RoiSummaryControlViewModel>(ServiceProviderFactory.ServiceProvider);
        LeftAcbvRoiSummaryControlViewModel.LoadPath = @"roi\acbv_location_l.json";
        LeftAcbvRoiSummaryControlViewModel.RoiTabId = "acbv";
        dataBlockLoader.AddViewModel(LeftAcbvRoiSummaryControlViewModel);

        RightAcbvRoiSummaryControlViewModel
            = ActivatorUtilities.CreateInstance<RoiSummaryControlViewModel>(ServiceProviderFactory.ServiceProvider);
        RightAcbvRoiSummaryControlViewModel.LoadPath = @"roi\acbv_location_r.json";
        RightAcbvRoiSummaryControlViewModel.RoiTabId = "acbv";
        dataBlockLoader.AddViewModel(RightAcbvRoiSummaryControlViewModel);

        MosaicImageGroupViewModel
            = ActivatorUtilities.CreateInstance<MosaicImageGroupControlViewModel>(ServiceProviderFactory.ServiceProvider);
        // Unlike every other child, the mosaic group is registered through the deferred-loading
        // method rather than AddViewModel.
        dataBlockLoader.AddDeferredLoadingModuleViewModel(MosaicImageGroupViewModel);

        // Called only after all children are added, so every registration above exists when Init
        // runs.
        dataBlockLoader.Init();

        // Static, so it is shared by every RoiSummaryControlViewModel and replaced whenever this
        // constructor runs. It maps the RoiTabId strings set above to integer tab indices, the
        // same kind of index RoiTabChangedMessage carries; for example "att" maps to 1.
        RoiSummaryControlViewModel.RoiTabIdToTabIndexDictionary = new Dictionary<string, int>
        {
            { "cbf", 0 },
            { "att", 1 },
            { "acbv", 2 }
        };
    }

    /// <summary>
    /// Builds three expander groups in fixed order: atlas, colour image, CBF. Each group gets a
    /// title from resources (a literal for CBF), a key and its items.
    /// </summary>
    public List<ReportModuleExpanderViewModel> GenerateReportModuleGroups()
    {
        // Atlas items are fixed. Their keys repeat the AtlasId values given to the two rotation
        // viewers, and both are created with the third argument true.
        var atlasGroup = new List<ReportModuleItemViewModel>
        {
            new((string)Application.Current.TryFindResource("BrainLobesRotationViewerName"),
                "AnImage_BrainLobes", true),
            new((string)Application.Current.TryFindResource("LimbicSystemRotationViewerName"),
                "LimbicSystem", true)
        };
        // Only mosaic images with UseColorBar produce items, each using DisplayName as both label
        // and key. If none qualifies, the group still appears, with an empty list.
        var mosaicGroup = MosaicImageGroupViewModel.MosaicImageCollection
            .Where(viewModel => viewModel.UseColorBar).Select(viewModel =>
                new ReportModuleItemViewModel(viewModel.DisplayName, viewModel.DisplayName, true)).ToList();

        // The CBF group concatenates left items then right items, so the left ones come first. The
        // ATT and aCBV summaries contribute nothing to the report groups.
        return new List<ReportModuleExpanderViewModel>
        {
            new((string)Application.Current.TryFindResource("ReportModuleAtlas"), "regional_perfusion", atlasGroup),
            new((string)Application.Current.TryFindResource("ReportModuleColorImage"), "param_color_img",
                mosaicGroup),
            new("CBF", "cbf",
                LeftCbfRoiSummaryControlViewModel.GenerateReportModuleList().Concat(
                    RightCbfRoiSummaryControlViewModel.GenerateReportModuleList()))
        };
    }

    /// <summary>
    /// Called on each DataLoadedMessage. It moves the ROI tab to index 0 and sends
    /// RoiTabChangedMessage(0) to every recipient of that message.
    /// </summary>
    public void Receive(DataLoadedMessage message)
    {
        RoiTabSelectedIndex = 0;
        WeakReferenceMessenger.Default.Send(new RoiTabChangedMessage(0));

        // The ATT tab stays shown if either side's summary is visible and hides only when both are
        // hidden.
        AttTabVisible = LeftAttRoiSummaryControlViewModel.Visible || RightAttRoiSummaryControlViewModel.Visible;
    }
}
