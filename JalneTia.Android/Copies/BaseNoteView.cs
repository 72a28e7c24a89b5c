/*
 * Provides the shared note editor screen, generic over the view model, the parent entity, the note
 * entity and its attachment entity. The toolbar gets a Done button and a left button that depends
 * on the note's state. The table is built in this order: a detail section with the note text and a
 * recent-notes link, then an attachment list, then any extra sections a subclass supplies. Only
 * for a note that is not being added, an audit section follows, plus a delete button when the
 * parent can be updated. Most controls are data-bound to ViewModel or ViewModel.Note.
 */
using Android.Graphics;
using Android.Widget;
using JalneTia.Common.Entities;
using JalneTia.Common.Localization;
using JalneTia.Common.Utils;
using System.Collections.Generic;

namespace JalneTia
{
    /// <summary>
    /// Subclasses fix the type arguments and can override the virtual section builders to change
    /// what the table contains.
    /// </summary>
    public abstract class BaseNoteView<TViewModel, TParentEntity, TNoteEntity, TNoteAttachmentEntity> : ToolBarTableView<TViewModel>
        where TViewModel : BaseNoteViewModel<TParentEntity, TNoteEntity, TNoteAttachmentEntity>
        where TParentEntity : Entity, new()
        where TNoteEntity : BaseNoteEntity, new()
        where TNoteAttachmentEntity : Entity, IAttachmentEntity, new()
    {

        /// <summary>
        /// True only for a note whose state is Added. It keeps the audit and delete sections off
        /// the screen while the note is new.
        /// </summary>
        protected bool IsAdding => ViewModel.Note.EntityState == EntityState.Added;

        #region Construction
        protected BaseNoteView(MainActivity mainActivity, TViewModel viewModel)
            : base(mainActivity, viewModel)
        {
        }
        #endregion

        #region Layout

        protected override void InitializeToolBar(ToolBar toolBar)
        {
            #region Title

            toolBar.Title = AppStrings.Note;
            #endregion

            #region Done Button
            toolBar.RightView = new ToolBarButton(Context, SystemButtonType.Done, ViewModel.Done);
            #endregion

            #region Cancel Buttom

            // There are three cases. An unchanged note gets Cancel, which calls Cancel. A changed
            // note that IsNew gets Cancel, which calls CancelAdd. Any other changed note gets a
            // grey Remove button that also calls CancelAdd. The choice is made once, when the
            // toolbar is built.
            if (ViewModel.Note.EntityState == EntityState.Unchanged)
                toolBar.LeftView = new ToolBarButton(Context, SystemButtonType.Cancel, ViewModel.Cancel);
            else
                toolBar.LeftView = ViewModel.IsNew
                    ? new ToolBarButton(Context, SystemButtonType.Cancel, ViewModel.CancelAdd)
                        : new ToolBarButton(Context, SystemButtonType.DefaultGrey, AppStrings.Remove, ViewModel.CancelAdd);

            #endregion
        }

        protected override void InitializeTableView(TableView tableView)
        {
            #region Insert Details Section

            // The detail and attachment sections always come first, so extra sections from a
            // subclass sit below them and above the audit and delete sections.
            tableView.Sections.Add(SetupDetailSection(), SetupAttachmentSection());
            var extraSections = GetExtraSections();
            // A null result is the base class default and means no extra sections.
            if (extraSections != null)
            {
                tableView.Sections.Add(extraSections);    
            }
            #endregion

            #region Audit Section

            if (!IsAdding)
            {
                var auditSection = CreateAuditSection();
                if (auditSection != null)
                {
                    tableView.Sections.Add(auditSection);
                }

                // A note with no parent gives false through ??, so it gets no delete button.
                if (ViewModel.Note.Parent?.CanUpdate ?? false)
                {
                    var deleteButton = new ListButton(Context, SystemButtonType.Delete, () => ViewModel.Delete());
                    var deleteSection = new TableViewSection(Context) { deleteButton };
                    tableView.Sections.Add(deleteSection);
                }

            }
            #endregion
        }
        #endregion

        #region Setup Sections

        protected virtual TableViewSection SetupDetailSection()
        {
            var section = new TableViewSection(Context);

            var note = new ListLabelledEditText(Context, AppStrings.Note)
            {
                IsMultiline = true,
                EntrySize = MultilineEntrySize.Twelve,
                Orientation = Orientation.Vertical,
                IsEnabled = true
            };
            // IsEnabled follows CanUpdate through the binding, so the editor is disabled whenever
            // CanUpdate is false, despite the IsEnabled = true in the initializer.
            note.Bindings.Add("Text", ViewModel.Note, "Note");
            note.Bindings.Add("IsEnabled", ViewModel, "CanUpdate");
            section.Add(note);

            // The recent-notes row exists only if CanUpdate is true when the section is built.
            // After that, its visibility follows ShowRecentNotesSection through a
            // boolean-to-ViewStates converter.
            if (ViewModel.CanUpdate)
            {
                var recentNotes = new ListTextView(Context, AppStrings.RecentNotes)
                {
                    RightItemAccessoryType = ListItemAccessoryType.Arrow
                };
                recentNotes.Bindings.Add("Visibility", ViewModel, "ShowRecentNotesSection", BindingMode.TwoWay, new ViewStatesFromBooleanConverter());
                recentNotes.ItemClick += (sender, args) => ViewModel.ShowRecentNotes();
                section.Add(recentNotes);
            }

            return section;
        }

        protected virtual TableViewSection SetupAttachmentSection()
        {
            // The add button's visibility and text are read once here, not bound. They keep the
            // values IsAttachingAFile, CanUpdate and NewAttachmentTitle had when the section was
            // built.
            var section = new TableViewListSection(Context, true)
            {
                IsAddButtonVisible = !ViewModel.IsAttachingAFile && ViewModel.CanUpdate,
                AddButtonText = ViewModel.NewAttachmentTitle
            };
            section.GetItemView += (s, e) =>
            {
                var view = new NoteAttachmentListItemView(Context) { ShowExtraActionsButton = true};
                // Rows created while a file is being attached are disabled.
                if (ViewModel.IsAttachingAFile)
                {
                    view.IsEnabled = false;
                }
                // Rows are reused for other attachments, so the actions are for the one the row shows.
                view.ExtraActionsButtonClicked += () =>
                    ViewModel.ShowAttachmentActions((TNoteAttachmentEntity)view.Attachment);
                e.View = view;
            };
            // e.Item is cast to TNoteAttachmentEntity, so the NoteAttachments source must hold
            // only that type, or the cast throws.
            section.ItemClick += (s, e) => ViewModel.ShowAttachmentPreview((TNoteAttachmentEntity)e.Item);
            section.AddButtonClick += (s,e)=> ViewModel.AddNewNoteAttachment();
            // The binding is one-way, so the list only mirrors NoteAttachments. New attachments
            // come through AddNewNoteAttachment.
            section.Bindings.Add("ItemsSource", ViewModel.Note, "NoteAttachments", BindingMode.OneWay);
            return section;
        }
        #endregion

        /// <summary>
        /// This is a hook for subclasses. The default null adds nothing.
        /// </summary>
        protected virtual List<TableViewSection> GetExtraSections()
        {
            return null;
        }

        /// <summary>
        /// Returns null for a note in the Added state. EnteredBy is left out for sole traders,
        /// while EnteredOn is always present and formatted as a short date and time. Both rows are
        /// disabled, and both are visible only while ShowAuditSection is true.
        /// </summary>
        private TableViewSection CreateAuditSection()
        {
            if (ViewModel.Note.EntityState == EntityState.Added)
                return null;

            var auditSection = new TableViewSection(Context);

            if (!ViewModel.IsSoleTrader)
            {
                var auditCreatedBy = new ListLabelledTextView(Context, AppStrings.EnteredBy)
                {
                    IsEnabled = false
                };
                auditCreatedBy.Bindings.Add("Text", ViewModel.Note, "CreatedBy");
                auditCreatedBy.Bindings.Add("Visibility", ViewModel, "ShowAuditSection", BindingMode.OneWay,
                    new ViewStatesFromBooleanConverter());
                auditSection.Add(auditCreatedBy);
            }

            var auditCreatedOn = new ListLabelledTextView(Context, AppStrings.EnteredOn)
            {
                IsEnabled = false
            };
            auditCreatedOn.Bindings.Add("Text", ViewModel.Note, "CreatedOn", BindingMode.OneWay,
                new DateTimeToStringTypeConverter(DateTimeFormat.ShortDateAndTime));
            auditCreatedOn.Bindings.Add("Visibility", ViewModel, "ShowAuditSection", BindingMode.OneWay,
                new ViewStatesFromBooleanConverter());
            auditSection.Add(auditCreatedOn);
            return auditSection;
        }

        protected override void OnShow()
        {
            // Screen data is sent through the view model before the base show logic runs.
            ViewModel.SendScreenData();
            base.OnShow();
        }
    }
}
