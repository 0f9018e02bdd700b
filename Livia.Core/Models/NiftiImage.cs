using System;
using System.Buffers.Binary;
using System.IO;
using System.Linq;

namespace Livia.Models;

/// <summary>
/// A single-file, little-endian NIfTI-1 volume; voxel x, y, z is at x + Width * (y + Height * z).
/// </summary>
public record NiftiImage(int Width, int Height, int Depth, float[] Voxels)
{
    /// <summary>
    /// Reads dim[1..3], datatype and vox_offset from the header, then uint8, int16 or float32 voxels.
    /// </summary>
    public static NiftiImage Load(string path)
    {
        var bytes = File.ReadAllBytes(path);
        var dim = Enumerable.Range(1, 3)
            .Select(i => (int)BinaryPrimitives.ReadInt16LittleEndian(bytes.AsSpan(40 + 2 * i))).ToArray();
        var dataType = BinaryPrimitives.ReadInt16LittleEndian(bytes.AsSpan(70));
        var offset = (int)BinaryPrimitives.ReadSingleLittleEndian(bytes.AsSpan(108));
        Func<int, float> readVoxel = dataType switch
        {
            2 => i => bytes[offset + i],
            4 => i => BinaryPrimitives.ReadInt16LittleEndian(bytes.AsSpan(offset + 2 * i)),
            16 => i => BinaryPrimitives.ReadSingleLittleEndian(bytes.AsSpan(offset + 4 * i)),
            _ => throw new NotSupportedException($"NIfTI datatype {dataType} is not supported.")
        };
        return new NiftiImage(dim[0], dim[1], dim[2],
            Enumerable.Range(0, dim[0] * dim[1] * dim[2]).Select(readVoxel).ToArray());
    }
}
