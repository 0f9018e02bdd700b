namespace Livia.Models;

/// <summary>
/// The file format of a viewer's images; the lower-case name is the file extension.
/// </summary>
public enum ImageRotationViewerDataType
{
    Nii
}
