namespace Livia.Models;

/// <summary>
/// A slice as 32-bit BGRA pixels, row by row, which the WPF half turns into a bitmap.
/// </summary>
public record BgraImage(int Width, int Height, byte[] Pixels);
