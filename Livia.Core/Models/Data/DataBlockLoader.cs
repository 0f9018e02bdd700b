using CommunityToolkit.Mvvm.Messaging;
using Livia.Utility;
using System.Collections.Generic;

namespace Livia.Models.Data;

/// <summary>
/// Loads each added view model in order, announces DataLoadedMessage, then loads the deferred ones.
/// </summary>
public class DataBlockLoader : IDataBlockLoader, IRecipient<OpenDataBlockMessage>
{
    private readonly List<IDataBlockViewModel> _viewModels = new();
    private readonly List<IDataBlockViewModel> _deferredViewModels = new();

    public void AddViewModel(IDataBlockViewModel viewModel) => _viewModels.Add(viewModel);

    public void AddDeferredLoadingModuleViewModel(IDataBlockViewModel viewModel) =>
        _deferredViewModels.Add(viewModel);

    /// <summary>
    /// Loading starts only from here on, once the owner has added every view model.
    /// </summary>
    public void Init() => WeakReferenceMessenger.Default.RegisterAll(this);

    public void Receive(OpenDataBlockMessage message)
    {
        foreach (var viewModel in _viewModels)
            viewModel.Load(message.Value);

        WeakReferenceMessenger.Default.Send(new DataLoadedMessage());

        foreach (var viewModel in _deferredViewModels)
            viewModel.Load(message.Value);
    }
}
