using CommunityToolkit.Mvvm.ComponentModel;
using Livia.Models.Data;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace Livia.ViewModels;

/// <summary>
/// A table of region values, read from a JSON object of region name to value. A missing file
/// leaves the table empty.
/// </summary>
public class PerfusionDataGridControlViewModel : ObservableObject, IDataBlockViewModel
{
    public string LoadPath { get; set; }

    private Dictionary<string, double> _rows = new();

    public Dictionary<string, double> Rows
    {
        get => _rows;
        private set => SetProperty(ref _rows, value);
    }

    public void Load(string dataBlockPath)
    {
        var path = Path.Combine(dataBlockPath, LoadPath);
        Rows = File.Exists(path)
            ? JsonSerializer.Deserialize<Dictionary<string, double>>(File.ReadAllText(path))
            : new Dictionary<string, double>();
    }
}
