namespace Livia.Models.Data;

/// <summary>
/// Loads a data block into the view models added to it.
/// </summary>
public interface IDataBlockLoader
{
    void AddViewModel(IDataBlockViewModel viewModel);

    void AddDeferredLoadingModuleViewModel(IDataBlockViewModel viewModel);

    void Init();
}
