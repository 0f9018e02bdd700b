namespace Livia.Models.Data;

/// <summary>
/// A view model that reads its part of a data block.
/// </summary>
public interface IDataBlockViewModel
{
    void Load(string dataBlockPath);
}
