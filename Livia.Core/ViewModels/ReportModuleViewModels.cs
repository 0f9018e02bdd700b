using System.Collections.Generic;

namespace Livia.ViewModels;

/// <summary>
/// One module that a report can include; the id names it to the report.
/// </summary>
public record ReportModuleItemViewModel(string DisplayName, string Id, bool IsChecked);

/// <summary>
/// A group of report modules under one heading.
/// </summary>
public record ReportModuleExpanderViewModel(string DisplayName, string Id, IEnumerable<ReportModuleItemViewModel> Items);
