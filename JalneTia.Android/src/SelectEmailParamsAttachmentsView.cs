/*
 * Lets the user pick email attachments, grouped by linked-file source, under a header that shows
 * the total attachment size and any validation errors. The constructor subscribes to the view
 * model's validation and size events. Dispose removes those handlers and the sections' click
 * handlers again. Tapping an item asks the view model to recompute the total size and the section
 * captions. Error results set the header's error text and enable or disable the Done button. Size
 * messages replace the header's size text. Both go through the nested header view, which tracks
 * the last size and error text it showed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;

namespace JalneTia
{
    public class SelectEmailParamsAttachmentsView : ToolBarFixedHeaderTableView<SelectEmailParamsAttachmentsViewModel>
    {
        public SelectEmailParamsAttachmentsView(MainActivity mainActivity, SelectEmailParamsAttachmentsViewModel viewModel) : base(mainActivity, viewModel)
        {
            // These handlers keep this view referenced from the view model until Dispose removes
            // them.
            viewModel.OnValidationErrors += HandleOnValidationErrors;
            viewModel.OnAttachmentsSizeChanged += HandleOnAttachmentsSizeChanged;
        }

        protected override void InitializeToolBar(ToolBar toolBar)
        {
            toolBar.Title = AppStrings.Attachments;

            var cancelButton = new ToolBarButton(Context, SystemButtonType.Cancel, () => ViewModel.Cancel());
            toolBar.LeftView = cancelButton;

            var doneButton = new ToolBarButton(Context, SystemButtonType.Done, () => ViewModel.Done());
            toolBar.RightView = doneButton;

            // The header is created here with the view model's current size text. The event
            // handlers cast FixedHeaderView to this type, so it must exist before either event
            // fires.
            FixedHeaderView = new AttachmentsSizeIndicatorView(Context, ViewModel.TotalAttachmentsSizeMessage);
        }

        protected override void InitializeTableView(TableView tableView)
        {
            tableView.Sections.Add(CreateAttachmentSections());
        }

        /// <summary>
        /// Builds one section holding the info view, followed by one list section per attachment
        /// group, in the order of AttachmentSelections.
        /// </summary>
        TableViewSectionCollection CreateAttachmentSections()
        {
            var attachmentSections = new TableViewSectionCollection();

            attachmentSections.Add(new TableViewSection(Context) { CreateInfoView() });

            foreach (var attachment in ViewModel.AttachmentSelections)
            {
                var listSection = new TableViewListSection(Context, attachment.LinkedFileSourceCaption, true);
                // A group with a null or empty source caption gets no visible header.
                listSection.IsHeaderVisible = !string.IsNullOrEmpty(attachment.LinkedFileSourceCaption);
                listSection.ItemClick += AttachmentTapped;
                listSection.GetItemViewType += (s, e) => e.ViewType = typeof(AttachmentSelectionListItemView);
                // A group without files still shows its section, with the NoLinkedFiles hint in
                // place of rows.
                listSection.IsNoItemsHintVisible = true;
                listSection.NoItemsHint = AppStrings.NoLinkedFiles;
                listSection.ItemsSource = attachment.ItemSelections;
                attachmentSections.Add(listSection);
            }

            return attachmentSections;
        }

        InfoView CreateInfoView()
        {
            // Both bindings are two-way: InfoText is mirrored into the info view, and HasInfo
            // becomes Visible or Gone through the converter.
            return new InfoView(Context) {
                LegacyBindings = {
                    { nameof(InfoView.InfoText), ViewModel, nameof(ViewModel.InfoText), LegacyBindingMode.TwoWay },
                    { nameof(InfoView.Visibility), ViewModel, nameof(ViewModel.HasInfo), LegacyBindingMode.TwoWay, new ViewStatesFromBooleanConverter() }
                }
            };
        }

        /// <summary>
        /// Joins every error message with newlines: results "A" and "B" give "A\nB\n", trimmed to
        /// "A\nB". An empty collection gives an empty string, which returns the header to its
        /// normal colours.
        /// </summary>
        void HandleOnValidationErrors(object sender, ICollection<ValidationResult> validationResults)
        {
            var errorMessage = string.Empty;

            validationResults.ForEach(vr => errorMessage += $"{vr.ErrorMessage}\n");
            errorMessage = errorMessage.TrimEnd('\n');

            (FixedHeaderView as AttachmentsSizeIndicatorView).DisplayErrorMessage(errorMessage);
            // Done is enabled from the view model's ValidationErrors, not from the collection
            // passed in.
            ChangeDoneButtonInteraction(!ViewModel.ValidationErrors.Any());
        }

        void HandleOnAttachmentsSizeChanged(object sender, string message)
        {
            (FixedHeaderView as AttachmentsSizeIndicatorView).DisplayAttachmentSizeMessage(message);
        }

        /// <summary>
        /// Expects ToolBar.RightView to be the ToolBarButton set in InitializeToolBar. Disabling
        /// greys the button by tinting its background with Concrete (SrcIn); enabling removes the
        /// tint.
        /// </summary>
        void ChangeDoneButtonInteraction(bool isEnabled)
        {
            var doneButton = ToolBar.RightView as ToolBarButton;

            doneButton.Enabled = isEnabled;

            if (isEnabled)
            {
                doneButton.Background.SetColorFilter(null);
            }
            else
            {
                doneButton.Background.SetColorFilter(ColorHelper.Concrete, PorterDuff.Mode.SrcIn);
            }
        }
		
		/// <summary>
		/// Any item click may change the selection, so the total size and the captions are
		/// recomputed. The header text changes only through the OnAttachmentsSizeChanged handler.
		/// </summary>
		void AttachmentTapped(object sender, ListItemClickEventArgs e)
		{
			ViewModel.RefreshAttachmentsTotalSize();
            ViewModel.RefreshAttachmentSectionsCaptions();
		}

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ViewModel.OnValidationErrors -= HandleOnValidationErrors;
                ViewModel.OnAttachmentsSizeChanged -= HandleOnAttachmentsSizeChanged;

                // Only list sections carry the click handler; the info section is skipped.
                foreach (var section in TableView.Sections.Where(section => section is TableViewListSection))
                {
                    (section as TableViewListSection).ItemClick -= AttachmentTapped;
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// A one-line header label that shows the size message and an optional error. It caches
        /// both texts so that a repeated identical update does nothing.
        /// </summary>
        protected class AttachmentsSizeIndicatorView : TextView
        {
            string _errorMessage;
            string _totalAttachmentSizeMessage;

            public AttachmentsSizeIndicatorView(Context context, string totalAttachmentSizeMessage) : base (context)
            {
                _totalAttachmentSizeMessage = totalAttachmentSizeMessage;

                SetupLookAndFeel();
            }

            private void SetupLookAndFeel()
            {
                PrepareLabelToDisplayNormally();

                Text = _totalAttachmentSizeMessage;
                Gravity = GravityFlags.Center;

                // Matches the toolbar button height so the header lines up with the toolbar.
                SetHeight(Resources.GetDimensionPixelSize(Resource.Dimension.tool_bar_button_dimension));
            }

            /// <summary>
            /// Replaces the size text and keeps the current error.
            /// </summary>
            public void DisplayAttachmentSizeMessage(string message)
            {
                DisplayMessages(_errorMessage, message);
            }

            /// <summary>
            /// Replaces the error and keeps the current size text.
            /// </summary>
            public void DisplayErrorMessage(string message)
            {
                DisplayMessages(message, _totalAttachmentSizeMessage);
            }

            public void DisplayMessages(string errorMessage, string totalAttachmentSizeMessage)
            {
                // Skips the update when both texts equal the cached ones.
                if ( errorMessage == _errorMessage && _totalAttachmentSizeMessage == totalAttachmentSizeMessage )
                {
                    return;
                }

                _totalAttachmentSizeMessage = totalAttachmentSizeMessage;

                // A null or empty error switches to normal colours; any other error switches to
                // error colours.
                if (string.IsNullOrEmpty(errorMessage))
                {
                    PrepareLabelToDisplayNormally();
                }
                else
                {
                    PrepareLabelToDisplayError();
                }

                _errorMessage = errorMessage;

                ChangeMessageText(errorMessage, totalAttachmentSizeMessage);
            }

            /// <summary>
            /// The label shows the size text, followed directly by the error text when one is
            /// present.
            /// </summary>
            private void ChangeMessageText( string errorMessage, string totalAttachmentSizeMessage )
            {
                _totalAttachmentSizeMessage = totalAttachmentSizeMessage;

                Text = _totalAttachmentSizeMessage;

                if ( !string.IsNullOrEmpty(errorMessage) )
                {
                    Text += errorMessage;
                }
            }

            private void PrepareLabelToDisplayNormally()
            {
                SetBackgroundColor(ColorHelper.Aluminium);
                SetTextColor(ColorHelper.TextColor);
            }

            private void PrepareLabelToDisplayError()
            {
                SetBackgroundColor(ColorHelper.Laser);
                SetTextColor(ColorHelper.LightTextColor);
            }
        }
    }
}
