/*
 * A generic note editor shared by note screens, typed by view model, parent entity, note entity
 * and attachment entity. The toolbar buttons depend on UseSaveBehaviour, IsNew and the note's
 * EntityState. The table gets a detail section, an attachments list, and any extra sections a
 * subclass returns. For a note that is not marked Added, it also gets an audit section and, when
 * the parent can be updated, a delete row. Subclasses customise the screen by overriding
 * SetupDetailSection, SetupAttachmentSection or GetExtraSections.
 */
using System.Collections.Generic;
using JalneTia.Common;
using Android.Views;
using Android.Widget;

namespace JalneTia
{
	public abstract class BaseNoteView<TViewModel, TParentEntity, TNoteEntity, TNoteAttachmentEntity> : ToolBarTableView<TViewModel>
        where TViewModel : BaseNoteViewModel<TParentEntity, TNoteEntity, TNoteAttachmentEntity>
        where TParentEntity : Entity, new()
        where TNoteEntity : BaseNoteEntity, new()
        where TNoteAttachmentEntity : Entity, IAttachmentEntity, new()
	{
        /// <summary>
        /// This is evaluated on each read, so it reflects the note's EntityState at the moment of
        /// the call.
        /// </summary>
        protected bool IsAdding => ViewModel.Note.EntityState == EntityState.Added;

        protected BaseNoteView(MainActivity mainActivity, TViewModel viewModel) : base(mainActivity, viewModel)
        {

		}

        protected override void InitializeToolBar(ToolBar toolBar)
        {
            toolBar.Title = AppStrings.Note;

            if (ViewModel.UseSaveBehaviour)
            {
                toolBar.RightView = new ToolBarButton(Context, SystemButtonType.Save, ViewModel.Save);
                // In save mode the cancel button runs CancelAdd for a new note and Cancel
                // otherwise.
                toolBar.LeftView = ViewModel.IsNew ? new ToolBarButton(Context, SystemButtonType.Cancel, ViewModel.CancelAdd) : new ToolBarButton(Context, SystemButtonType.Cancel, ViewModel.Cancel);
            }
            else
            {
                toolBar.RightView = new ToolBarButton(Context, SystemButtonType.Done, ViewModel.Done);
                // Three cases: an Added note with IsNew set gets Cancel calling CancelAdd. An
                // Added note without IsNew gets a grey Remove button that also calls CancelAdd.
                // Any other state gets Cancel calling Cancel.
                toolBar.LeftView = ViewModel.Note.EntityState == EntityState.Added ? ViewModel.IsNew ? new ToolBarButton(Context, SystemButtonType.Cancel, ViewModel.CancelAdd) : new ToolBarButton(Context, SystemButtonType.DefaultGrey, AppStrings.Remove, ViewModel.CancelAdd) : new ToolBarButton(Context, SystemButtonType.Cancel, ViewModel.Cancel);
            }
        }

        protected override void InitializeTableView(TableView tableView)
        {
            // Detail comes before attachments, and sections appear in the order they are added.
            tableView.Sections.Add(new[] { SetupDetailSection(), SetupAttachmentSection() });

            var extraSections = GetExtraSections();
            // The default GetExtraSections returns null, which means no extra sections are added.
            if (extraSections != null)
            {
                tableView.Sections.Add(extraSections);
            }

            if (!IsAdding)
            {
                // CreateAuditSection returns null for an Added note, hence the null check even
                // though IsAdding was already tested.
                var auditSection = CreateAuditSection();

                if (auditSection != null)
                    tableView.Sections.Add(auditSection);

                // Comparing with true treats a missing Parent the same as one that cannot update,
                // so no delete row appears without a parent.
                if (ViewModel.Note.Parent?.CanUpdate == true)
                {
                    var deleteListItem = new ListButton(Context, SystemButtonType.Delete, () => ViewModel.Delete());
                    var section = new TableViewSection(Context) { deleteListItem };
                    tableView.Sections.Add(section);
                }
            }
        }

        protected virtual TableViewSection SetupDetailSection()
        {
            var section = new TableViewSection(Context);

            var noteTextEntry = new ListLabelledEditText(Context, AppStrings.Note)
            {
                IsMultiline = true,
                EntrySize = MultilineEntrySize.ExtraLarge,
                Orientation = Orientation.Vertical,
                IsEnabled = true
            };

            // The TwoWay binding writes edits straight back into the note's Note property.
            noteTextEntry.LegacyBindings.Add("Text", ViewModel.Note, "Note", LegacyBindingMode.TwoWay);
            // IsEnabled starts as true in the initializer, and this binding then keeps it in step
            // with CanUpdate.
            noteTextEntry.LegacyBindings.Add("IsEnabled", ViewModel, "CanUpdate");

            section.Add(noteTextEntry);
            noteTextEntry.SetAutomationId("NoteTextEntry");

                // The recent-notes row is created only if CanUpdate is true when the section is
                // built. Its visibility afterwards follows ShowRecentNotesSection, converted from
                // a boolean to a view state.
                if (ViewModel.CanUpdate)
                {
                    var recentNotes = new ListTextView(Context, AppStrings.RecentNotes)
                    {
                        RightItemAccessoryType = ListItemAccessoryType.Arrow
                    };
                    recentNotes.LegacyBindings.Add("Visibility", ViewModel, "ShowRecentNotesSection", LegacyBindingMode.OneWay, new ViewStatesFromBooleanConverter());
                    recentNotes.ItemClick += (sender, args) => ViewModel.ShowRecentNotes();
                    section.Add(recentNotes);
                    recentNotes.SetAutomationId("RecentNotes");
                }

            return section;
        }

        protected virtual TableViewSection SetupAttachmentSection()
        {
            // Whether the add button is visible, and its text, are read once here rather than
            // bound.
            var attachmentsListSection = new TableViewListSection(Context, true)
            {
                IsAddButtonVisible = ViewModel.CanAddAttachments,
                AddButtonText = ViewModel.NewAttachmentTitle
            };

            attachmentsListSection.GetItemView += (s, e) =>
            {
                var attachmentView = new NoteAttachmentListItemView(Context)
                {
                    ShowExtraActionsButton = true
                };

                // IsAttachingAFile is checked once for each row view as it is created.
                if (ViewModel.IsAttachingAFile)
                    attachmentView.IsEnabled = false;

                // Rows are reused for other attachments, so the actions are for the one the row shows.
                attachmentView.ExtraActionsButtonClicked += () => ViewModel.ShowAttachmentActions((TNoteAttachmentEntity)attachmentView.Attachment);

                e.View = attachmentView;
            };

            // The cast assumes every item in NoteAttachments is of the subclass's attachment type.
            attachmentsListSection.ItemClick += (s, e) => ViewModel.ShowAttachmentPreview((TNoteAttachmentEntity)e.Item);
            attachmentsListSection.AddButtonClick += (s, e) => ViewModel.AddNewNoteAttachment();
            // The list's items follow the note's NoteAttachments collection, and the section's
            // visibility follows ShowAttachmentSection.
            attachmentsListSection.LegacyBindings.Add("ItemsSource", ViewModel.Note, "NoteAttachments", LegacyBindingMode.TwoWay);
            attachmentsListSection.LegacyBindings.Add("IsVisible", ViewModel, "ShowAttachmentSection");

            return attachmentsListSection;
        }

        /// <summary>
        /// Subclasses override this to add sections after attachments; returning null adds nothing.
        /// </summary>
        protected virtual List<TableViewSection> GetExtraSections()
        {
            return null;
        }

        private TableViewSection CreateAuditSection()
        {
            if(ViewModel.Note.EntityState == EntityState.Added)
            {
                return null;
            }

            var section = new TableViewSection(Context);

            // Sole traders get no entered-by row, while the entered-on row is always added.
            if (!ViewModel.IsSoleTrader)
            {
                var enteredByListItem = new ListLabelledTextView(Context, AppStrings.EnteredBy)
                {
                    IsEnabled = false
                };
                enteredByListItem.LegacyBindings.Add("Text", ViewModel.Note, "CreatedBy");
                enteredByListItem.LegacyBindings.Add("Visibility", ViewModel, "ShowAuditSection", LegacyBindingMode.OneWay, new ViewStatesFromBooleanConverter());
                section.Add(enteredByListItem);
            }

            var enteredOnListItem = new ListLabelledTextView(Context, AppStrings.EnteredOn)
            {
                IsEnabled = false
            };
            // CreatedOn is shown with the Date format, and both audit rows are shown or hidden
            // together through ShowAuditSection.
            enteredOnListItem.LegacyBindings.Add("Text", ViewModel.Note, "CreatedOn", LegacyBindingMode.TwoWay, new DateTimeToStringTypeConverter(DateTimeFormat.Date));
            enteredOnListItem.LegacyBindings.Add("Visibility", ViewModel, "ShowAuditSection", LegacyBindingMode.OneWay, new ViewStatesFromBooleanConverter());
            section.Add(enteredOnListItem);

            return section;
        }
    }
}
