using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using Livia.Models;
using Livia.Models.Data;
using Livia.Utility;
using System;
using System.IO;
using System.Linq;

namespace Livia.ViewModels;

/// <summary>
/// Shows one slice of the structure image in grey, tinted red where the atlas mask is above 0.
/// Viewers with the same ImageIndexSyncKey move through the slices together.
/// </summary>
public class ImageRotationViewerControlViewModel : ObservableObject, IDataBlockViewModel,
    IRecipient<ImageIndexChangedMessage>
{
    private NiftiImage _structure;
    private NiftiImage _mask;
    private float _minValue;
    private float _valueRange;

    public string DisplayName { get; set; }

    public string StructLoadPath { get; set; }

    public string AtlasMaskLoadPath { get; set; }

    public ImageRotationViewerDataType StructDataType { get; set; }

    public string AtlasId { get; set; }

    public string ImageIndexSyncKey { get; set; }

    private int _imageCount;

    public int ImageCount
    {
        get => _imageCount;
        private set => SetProperty(ref _imageCount, value);
    }

    private int _imageIndex;

    /// <summary>
    /// Clamped to the slices. Only a changed index is sent on, so synced viewers do not echo it.
    /// </summary>
    public int ImageIndex
    {
        get => _imageIndex;
        set
        {
            if (!SetProperty(ref _imageIndex, Math.Clamp(value, 0, Math.Max(ImageCount - 1, 0))))
                return;

            UpdateImage();
            WeakReferenceMessenger.Default.Send(new ImageIndexChangedMessage(ImageIndexSyncKey, _imageIndex));
        }
    }

    private BgraImage _image;

    public BgraImage Image
    {
        get => _image;
        private set => SetProperty(ref _image, value);
    }

    public ImageRotationViewerControlViewModel()
    {
        WeakReferenceMessenger.Default.RegisterAll(this);
    }

    /// <summary>
    /// Starts at the middle slice without sending it: every synced viewer does the same on load.
    /// </summary>
    public void Load(string dataBlockPath)
    {
        var extension = "." + StructDataType.ToString().ToLowerInvariant();
        _structure = LoadIfExists(Path.Combine(dataBlockPath, StructLoadPath + extension));
        _mask = LoadIfExists(Path.Combine(dataBlockPath, AtlasMaskLoadPath + extension));
        _minValue = _structure?.Voxels.Min() ?? 0;
        _valueRange = Math.Max((_structure?.Voxels.Max() ?? 0) - _minValue, float.Epsilon);
        ImageCount = _structure?.Depth ?? 0;
        _imageIndex = ImageCount / 2;
        OnPropertyChanged(nameof(ImageIndex));
        UpdateImage();
    }

    public void Receive(ImageIndexChangedMessage message)
    {
        if (message.SyncKey == ImageIndexSyncKey)
            ImageIndex = message.ImageIndex;
    }

    private static NiftiImage LoadIfExists(string path) => File.Exists(path) ? NiftiImage.Load(path) : null;

    /// <summary>
    /// Rows go from top to bottom, so the highest y (anterior) is drawn at the top.
    /// </summary>
    private void UpdateImage()
    {
        if (_structure == null)
        {
            Image = null;
            return;
        }

        var (width, height) = (_structure.Width, _structure.Height);
        var pixels = new byte[width * height * 4];
        for (var y = 0; y < height; y++)
        {
            for (var x = 0; x < width; x++)
            {
                var voxel = x + width * (y + height * _imageIndex);
                var grey = (byte)(255 * (_structure.Voxels[voxel] - _minValue) / _valueRange);
                var masked = _mask?.Voxels[voxel] > 0;
                var pixel = 4 * (x + width * (height - 1 - y));
                pixels[pixel] = pixels[pixel + 1] = masked ? (byte)(grey / 2) : grey;
                pixels[pixel + 2] = masked ? (byte)(128 + grey / 2) : grey;
                pixels[pixel + 3] = 255;
            }
        }

        Image = new BgraImage(width, height, pixels);
    }
}
