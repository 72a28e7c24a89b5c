/*
 * Collects action sheet entries, each a caption, button type and optional action, and passes them
 * to the user interface service for display. A cancel entry is added at most once, and
 * PresentActionSheet adds one only if none exists yet. Delete and cancel entries reuse Add with
 * fixed captions and button types. AddHelp picks a help screen from two feature flags, or adds
 * nothing.
 */
using System;
using System.Collections.Generic;

namespace JalneTia
{
    public class ActionSheetItems
    {
        /// <summary>
        /// Set by AddCancel so that later calls, including the one in PresentActionSheet, add no
        /// second cancel entry.
        /// </summary>
        private bool _isCancelAdded = false;
        private readonly IWorkspace _workspace;
        private readonly IFeatureFlagService _featureFlagService;

        private readonly IList<ActionSheetItem> _items = new List<ActionSheetItem>();

        public ActionSheetItems(IWorkspace workspace)
        {
            _workspace = workspace;
            // Read only by AddHelp to choose which help entry to add.
            _featureFlagService = AppContext.GetService<IFeatureFlagService>();
        }

        public ActionSheetItems(IWorkspace workspace, string caption, Action action = null, ActionSheetButtonType buttonType = ActionSheetButtonType.Other)
            : this(workspace)
        {
            Add(caption, action, buttonType);
        }

        public void PresentActionSheet(string title = null)
        {
            // A cancel entry the caller added earlier is kept, together with its own action.
            AddCancel(null);
            ServiceManager.UserInterfaceService.PresentActionSheet(title, _items, true, true);
        }

        public void Add(string caption, Action action = null, ActionSheetButtonType buttonType = ActionSheetButtonType.Other)
        {
            _items.Add(new ActionSheetItem(caption, buttonType, action));
        }

        public void AddDelete(Action deleteAction)
        {
            Add(AppStrings.Delete, deleteAction, ActionSheetButtonType.Destructive);
        }

        public void AddCancel(Action action = null)
        {
            if (_isCancelAdded)
            {
                return;
            }

            _isCancelAdded = true;

            Add(AppStrings.Cancel, action, ActionSheetButtonType.Cancel);
        }

        public void AddHelp(string screenName)
        {
            // The messenger flag is checked first, so with both flags on only the messenger entry
            // is added.
            if (_featureFlagService.IsZendeskMessengerEnabled())
            {
                Add(AppStrings.HelpAndSupport, async () => await AppContext.GetViewModel<ZendeskMessengerViewModel>(_workspace).PresentModalViewAsync(TransitionAnimation.Slide), ActionSheetButtonType.Other);
            }
            else if (_featureFlagService.IsZendeskEnabled())
            {
                Add(AppStrings.HelpAndSupport, async () =>
                {
                    // Only this branch passes screenName on; the messenger branch does not use it.
                    var zendeskViewModel = new ZendeskViewModel(_workspace, screenName);
                    await zendeskViewModel.PresentModalViewAsync(TransitionAnimation.Slide);
                }, ActionSheetButtonType.Other);
            }
        }
    }
}
