using CommunityToolkit.Mvvm.Messaging.Messages;

namespace Livia.Utility;

/// <summary>
/// Sent once every view model of a data block has loaded, before the deferred ones load.
/// </summary>
public class DataLoadedMessage;

/// <summary>
/// Carries the index of the ROI tab that is now selected.
/// </summary>
public class RoiTabChangedMessage(int tabIndex) : ValueChangedMessage<int>(tabIndex);

/// <summary>
/// Carries the folder of the data block to load.
/// </summary>
public class OpenDataBlockMessage(string dataBlockPath) : ValueChangedMessage<string>(dataBlockPath);

/// <summary>
/// Lets every viewer with the same sync key follow the slice that one of them moved to.
/// </summary>
public record ImageIndexChangedMessage(string SyncKey, int ImageIndex);
