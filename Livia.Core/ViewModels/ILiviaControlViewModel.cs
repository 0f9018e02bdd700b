namespace Livia.ViewModels;

/// <summary>
/// The view model of the program's main control, which the app resolves and hands to that control.
/// </summary>
public interface ILiviaControlViewModel;
