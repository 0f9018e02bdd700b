/*
 * Each test writes its inputs into a fresh temporary folder that serves as the data block, then
 * loads view models from it, either directly or through a DataBlockLoader driven by messages. It
 * then checks what they read. All messages go through WeakReferenceMessenger.Default.
 */
using CommunityToolkit.Mvvm.Messaging;
using Livia.Models;
using Livia.Models.Data;
using Livia.Utility;
using Livia.ViewModels;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace Livia.Core.Tests;

/// <summary>
/// One class, so the tests that use the process-wide messenger never run in parallel.
/// </summary>
public class CereFlowJobTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets its own empty folder, and
    /// Dispose deletes it with all its contents.
    /// </summary>
    private readonly string _dataBlock = Directory.CreateTempSubdirectory().FullName;

    public void Dispose() => Directory.Delete(_dataBlock, true);

    private void Write(string name, string text) => File.WriteAllText(Path.Combine(_dataBlock, name), text);

    /// <summary>
    /// A 2 x 2 x 3 NIfTI-1 file: dim and datatype in the header, the voxels at offset 352.
    /// </summary>
    private string WriteNifti(string name, short dataType, byte[] voxels)
    {
        var bytes = new byte[352 + voxels.Length];
        // Writes dim[0] to dim[3] from byte 40: rank 3, then width 2, height 2 and depth 3. Load
        // skips dim[0] and reads the three that follow it.
        new short[] { 3, 2, 2, 3 }.SelectMany(BitConverter.GetBytes).ToArray().CopyTo(bytes, 40);
        BitConverter.GetBytes(dataType).CopyTo(bytes, 70);
        // vox_offset is a float in the header, which Load truncates to the int 352.
        BitConverter.GetBytes(352f).CopyTo(bytes, 108);
        voxels.CopyTo(bytes, 352);
        var path = Path.Combine(_dataBlock, name + ".nii");
        File.WriteAllBytes(path, bytes);
        return path;
    }

    [Fact]
    public void OpenDataBlockLoadsInOrderThenAnnouncesThenLoadsDeferred()
    {
        Write(@"atlas\LimbicSystem\cbf.json", "{\"Hippocampus\": 52.5}");
        Write(@"mosaic\mosaic.json", "[{\"DisplayName\": \"CBF\", \"ImagePath\": \"cbf.png\", \"UseColorBar\": true}]");
        var grid = new PerfusionDataGridControlViewModel { LoadPath = @"atlas\LimbicSystem\cbf.json" };
        var mosaics = new MosaicImageGroupControlViewModel();
        var loader = new DataBlockLoader();
        loader.AddViewModel(grid);
        loader.AddDeferredLoadingModuleViewModel(mosaics);
        loader.Init();
        var countsAtDataLoaded = (-1, -1);
        var recipient = new object();
        WeakReferenceMessenger.Default.Register<DataLoadedMessage>(recipient, (_, _) =>
            countsAtDataLoaded = (grid.Rows.Count, mosaics.MosaicImageCollection.Count));

        WeakReferenceMessenger.Default.Send(new OpenDataBlockMessage(_dataBlock));
        WeakReferenceMessenger.Default.Unregister<DataLoadedMessage>(recipient);

        // The grid already had its one row when DataLoadedMessage was sent, while the deferred
        // mosaics still had none.
        Assert.Equal((1, 0), countsAtDataLoaded);
        Assert.Equal(52.5, grid.Rows["Hippocampus"]);
        Assert.True(mosaics.MosaicImageCollection.Single().UseColorBar);
    }

    [Fact]
    public void RoiSummaryShowsAndReportsOnlyTheRoisRead()
    {
        Write(@"roi\att_location_r.json", "{\"M1\": 1.2}");
        var missing = new RoiSummaryControlViewModel { LoadPath = @"roi\att_location_l.json", RoiTabId = "att" };
        var present = new RoiSummaryControlViewModel { LoadPath = @"roi\att_location_r.json", RoiTabId = "att" };

        missing.Load(_dataBlock);
        present.Load(_dataBlock);

        // The missing file leaves Rows empty, and Visible is Rows.Count > 0.
        Assert.False(missing.Visible);
        Assert.True(present.Visible);
        Assert.Equal([new ReportModuleItemViewModel("M1", "M1", true)], present.GenerateReportModuleList());
    }

    [Fact]
    public void RoiTabChangeSelectsTheSummariesOfThatTab()
    {
        RoiSummaryControlViewModel.RoiTabIdToTabIndexDictionary = new Dictionary<string, int> { { "cbf", 0 }, { "att", 1 } };
        var cbf = new RoiSummaryControlViewModel { RoiTabId = "cbf" };
        var att = new RoiSummaryControlViewModel { RoiTabId = "att" };

        // Index 1 is the tab of "att" in the static dictionary, so only that summary is selected.
        WeakReferenceMessenger.Default.Send(new RoiTabChangedMessage(1));

        Assert.False(cbf.IsTabSelected);
        Assert.True(att.IsTabSelected);
    }

    [Fact]
    public void AtlasViewerStartsMidwayTintsTheMaskAndSyncsByKey()
    {
        // Voxel i holds i as uint8, so slice z holds 4z to 4z+3, with min 0 and range 11.
        WriteNifti("structure", 2, Enumerable.Range(0, 12).Select(i => (byte)i).ToArray());
        // Masks x 1, y 0 of the middle slice, which is drawn in the bottom row.
        WriteNifti("mask", 2, new byte[] { 0, 0, 0, 0, 0, 1, 0, 0, 0, 0, 0, 0 });
        var viewers = new[] { "structure", "structure", "other" }.Select(key => new ImageRotationViewerControlViewModel
        {
            StructLoadPath = "structure", AtlasMaskLoadPath = "mask", ImageIndexSyncKey = key
        }).ToArray();
        foreach (var viewer in viewers)
            viewer.Load(_dataBlock);

        // A depth of 3 gives three slices, and Load starts at 3 / 2 = 1.
        Assert.Equal((3, 1), (viewers[0].ImageCount, viewers[0].ImageIndex));
        var pixels = viewers[0].Image.Pixels;
        // x 1 of the bottom row starts at byte 4 * (1 + 2 * 1) = 12, ordered B, G, R, A. Voxel 5
        // has grey 255 * 5 / 11 ≈ 115.9, cut to 115. Because it is masked, green is 57 and red is
        // 128 + 57 = 185.
        Assert.True(pixels[14] > pixels[13]);
        // Bytes 8 to 11 are x 0 of the bottom row, which is voxel 4 and unmasked, so green and red
        // are both 92.
        Assert.Equal(pixels[10], pixels[9]);

        // The index is clamped to 2, and the message moves the second "structure" viewer there
        // too. Its echo changes nothing, while the "other" viewer stays at 1.
        viewers[0].ImageIndex = 10;

        Assert.Equal([2, 2, 1], viewers.Select(viewer => viewer.ImageIndex));
    }

    [Fact]
    public void NiftiWithUnsupportedDatatypeThrows()
    {
        // Datatype 64 is none of 2, 4 or 16, so Load throws before reading any voxel.
        Assert.Throws<NotSupportedException>(() => NiftiImage.Load(WriteNifti("float64", 64, new byte[96])));
    }
}
