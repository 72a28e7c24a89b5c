/*
 * Holds the state of a document viewer screen for a file or web path, and offers email, print,
 * custom and help actions. Callers set the path, title and flags, and may add custom actions
 * before ShowOptions builds the action sheet. OpenDocument and CloseDocument raise DocumentOpened
 * and DocumentClosed for listeners. CloseDocument can also delete the local file, and disposal
 * goes through the same close path.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace JalneTia
{
    public class DocumentViewerViewModel : ViewModel
    {
        public event EventHandler DocumentClosed;

        public event EventHandler DocumentOpened;

        private readonly List<ActionItem> _customActions = new List<ActionItem>();

        public string DocumentPath { get; set; }

        public string DocumentTitle { get; set; }

        public bool DeleteDocumentOnClose { get; set; }

        /// <summary>
        /// When true, DocumentPath is treated as a web location and never deleted, even if
        /// DeleteDocumentOnClose is set.
        /// </summary>
        public bool IsWebPath { get; set; }

        public Action OnEmailDocument { get; set; }

        public Action OnPrintDocument { get; set; }

        /// <summary>
        /// Exposed as IEnumerable so callers add actions only through AddCustomAction. The list
        /// keeps insertion order and allows duplicates.
        /// </summary>
        public IEnumerable<ActionItem> CustomActions => _customActions;


        public DocumentViewerViewModel(IWorkspace workspace, string documentPath, string documentTitle) : base(workspace)
        {
            DocumentPath = documentPath;
            DocumentTitle = documentTitle;
            DeleteDocumentOnClose = false;
        }

        public void ShowOptions()
        {
            // Sheet order is email, print, the custom actions in the order they were added, then
            // help. Email and print appear only when their handlers are set.
            var actionSheetItems = new ActionSheetItems(Workspace);

            if (OnEmailDocument != null)
            {
                actionSheetItems.Add(AppStrings.Email, OnEmailDocument, ActionSheetButtonType.Other);
            }

            if (OnPrintDocument != null)
            {
                actionSheetItems.Add(AppStrings.Print, OnPrintDocument, ActionSheetButtonType.Other);
            }

            foreach (var action in _customActions)
            {
                actionSheetItems.Add(action.Caption, action.Action, ActionSheetButtonType.Other);
            }

            actionSheetItems.AddHelp(ScreenName);
            actionSheetItems.PresentActionSheet(null);
        }

        public void AddCustomAction(ActionItem customAction)
        {
            _customActions.Add(customAction);
        }

        public void CloseDocument()
        {
            // The event is raised before any deletion, so listeners still find the file on disk
            // while they handle the close.
            RaiseDocumentClosed();

            if (!DeleteDocumentOnClose || IsWebPath)
            {
                return;
            }

            File.Delete(DocumentPath);
        }

        public void OpenDocument()
        {
            RaiseDocumentOpened();
        }

        private void RaiseDocumentClosed()
        {
            DocumentClosed?.Invoke(this, EventArgs.Empty);
        }

        private void RaiseDocumentOpened()
        {
            DocumentOpened?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Disposal repeats the full close, raising DocumentClosed and applying the same delete
        /// rules.
        /// </summary>
        protected override void OnDispose()
        {
            CloseDocument();
        }
    }
}
