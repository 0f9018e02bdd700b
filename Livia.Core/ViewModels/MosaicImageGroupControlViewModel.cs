using Livia.Models.Data;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Text.Json;

namespace Livia.ViewModels;

/// <summary>
/// One parameter colour mosaic; ImagePath is relative to the data block in mosaic.json.
/// </summary>
public record MosaicImageViewModel(string DisplayName, string ImagePath, bool UseColorBar);

/// <summary>
/// The mosaics that mosaic\mosaic.json names. A missing file leaves the group empty.
/// </summary>
public class MosaicImageGroupControlViewModel : IDataBlockViewModel
{
    public ObservableCollection<MosaicImageViewModel> MosaicImageCollection { get; } = new();

    public void Load(string dataBlockPath)
    {
        MosaicImageCollection.Clear();
        var path = Path.Combine(dataBlockPath, @"mosaic\mosaic.json");
        if (!File.Exists(path))
            return;

        foreach (var mosaic in JsonSerializer.Deserialize<List<MosaicImageViewModel>>(File.ReadAllText(path)))
            MosaicImageCollection.Add(mosaic with { ImagePath = Path.Combine(dataBlockPath, mosaic.ImagePath) });
    }
}
