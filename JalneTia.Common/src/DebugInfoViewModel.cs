/*
 * Backs a debug screen that shows the server address, opens and clears the app's logs, and moves
 * to further debug screens. The event and user action logs are written to a temp text file with a
 * unique name, which is handed to a document viewer set to delete that file when it closes. The
 * custom actions on the event log viewer rewrite that same file and reopen the viewer. The map log
 * becomes a directions web address instead of a file, and the address is rebuilt whenever that log
 * is reloaded or cleared.
 */
using JalneTia.Common.Application;
using JalneTia.Common.Application.Loggers;
using Mellatra.Core.Application.Loggers;
using JalneTia.Common.Services;
using System.IO;
using System;
using Mellatra.Core.Application.Loggers.Interfaces;

namespace JalneTia;

public class DebugInfoViewModel : ViewModel
{
    public string Server => AppSettings.ServerUri.OriginalString;

    public void OpenLogsDirectory()
    {
        var vm = AppContext.GetService<LogsDirectoryViewModel>();
        AppContext.GetService<IPageNavigationService>().ShowModal(vm, TransitionAnimation.Slide);
    }

    public void ClearLogs()
    {
       AppContext.GetService<ILogService>().Clear();
    }

    public void OpenEventLog()
    {
        // A new Guid for each call gives every opened viewer its own temp file, so two open
        // viewers never share or overwrite one file.
        string logTempPath = Path.Combine(AppContext.Current.TempDirectory, $"{Guid.NewGuid()}.txt");
        File.WriteAllText(logTempPath, EventLogger.ReadLog());

        DocumentViewerViewModel viewModel = new DocumentViewerViewModel(CurrentWorkspace, logTempPath, AppStrings.EventLog) { DeleteDocumentOnClose = true };
        // The closure captures viewModel and logTempPath. The viewer is closed before the file is
        // rewritten and reopened afterwards, so it loads the fresh contents from the same path.
        ActionItem clearLog = new ActionItem(AppStrings.ClearEventLog, () =>
        {
            EventLogger.ClearLog();
            viewModel.CloseDocument();
            File.WriteAllText(logTempPath, EventLogger.ReadLog());
            viewModel.OpenDocument();
        });
        ActionItem reload = new ActionItem(AppStrings.ReloadEventLog, () =>
        {
            viewModel.CloseDocument();
            File.WriteAllText(logTempPath, EventLogger.ReadLog());
            viewModel.OpenDocument();
        });
        viewModel.AddCustomAction(clearLog);
        viewModel.AddCustomAction(reload);
        viewModel.PushViewOnToWorkspace(TransitionAnimation.Slide);
    }

    public async void OpenUserActionLog()
    {
        string logTempPath = Path.Combine(AppContext.Current.TempDirectory, $"{Guid.NewGuid()}.txt");
        // Because of the await, the file is fully written before the viewer is created and pushed.
        await File.WriteAllTextAsync(logTempPath, UserActionLog.Instance.PrintLog());

        new DocumentViewerViewModel(CurrentWorkspace, logTempPath, AppStrings.EventLog) { DeleteDocumentOnClose = true }
            .PushViewOnToWorkspace(TransitionAnimation.Slide);
    }

    public void MapEventLog()
    {
        // The logger's text is appended after "/dir/", so it must already be in URL path form.
        // IsWebPath makes the viewer treat the result as a web address rather than a local file.
        string url = MapLogger.ReadLogForUrl();
        url = $"https://www.google.com/maps/dir/{url}";
        DocumentViewerViewModel viewModel = new DocumentViewerViewModel(CurrentWorkspace, url, AppStrings.EventLog) { DeleteDocumentOnClose = true, IsWebPath = true};
        ActionItem clearLog = new ActionItem(AppStrings.ClearEventLog, () =>
        {
            MapLogger.ClearLog();
            RefreshMapLogViewModel(viewModel);
        });
        ActionItem reload = new ActionItem(AppStrings.ReloadEventLog, () => RefreshMapLogViewModel(viewModel));
        viewModel.AddCustomAction(clearLog);
        viewModel.AddCustomAction(reload);
        viewModel.PushViewOnToWorkspace(TransitionAnimation.Slide);
    }

    public void ShareMapEventLog()
    {
        string logTempPath = Path.Combine(AppContext.Current.TempDirectory, $"{Guid.NewGuid()}.txt");
        // The export form of the map log goes to a temp file, and the platform's document options
        // menu is then offered for it.
        File.WriteAllText(logTempPath, MapLogger.ReadLogForExport());

        ServiceManager.Current.DocumentViewerService.PresentDocumentViewerOptionsMenu(logTempPath);
    }

    /// <summary>
    /// Shared by the clear and reload map actions. It rebuilds the address from the current log and
    /// swaps it into DocumentPath, then closes and reopens the viewer so the new address is loaded.
    /// </summary>
    private void RefreshMapLogViewModel(DocumentViewerViewModel viewModel)
    {
        string url = MapLogger.ReadLogForUrl();
        url = $"https://www.google.com/maps/dir/{url}";
        viewModel.DocumentPath = url;
        viewModel.CloseDocument();
        viewModel.OpenDocument();
    }

    /// <summary>
    /// Clears the event log without opening a viewer.
    /// </summary>
    public void ClearEventLog()
    {
        EventLogger.ClearLog();
    }

    public void GoToFeatureToggles()
    {
        new FeatureToggleViewModel(Workspace).PushViewOnToWorkspace();
    }

    public void GoTo2FASettings()
    {
        new TwoFADebugSettingsViewModel(Workspace).PushViewOnToWorkspace();
    }

    public void GoToLocalisationView()
    {
        new DebugLocalisationViewModel(Workspace).PushViewOnToWorkspace();
    }
}
