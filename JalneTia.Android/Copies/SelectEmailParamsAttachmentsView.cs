/*
 * An attachment picker for an email: an info section followed by one list section per attachment
 * group, under a fixed header label that shows the total attachment size and any validation
 * errors. The view model's events drive the header, and validation also enables or disables the
 * done button. Each tap on an attachment asks the view model to refresh the total size and the
 * section captions. Dispose detaches every handler attached here.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using JalneTia.Framework.Controls;

namespace JalneTia
{
    public class SelectEmailParamsAttachmentsView : ToolBarFixedHeaderTableView<SelectEmailParamsAttachmentsViewModel>
    {
        public SelectEmailParamsAttachmentsView(MainActivity mainActivity, SelectEmailParamsAttachmentsViewModel viewModel) : base (mainActivity, viewModel)
        {
            // Both handlers cast FixedHeaderView to AttachmentsSizeIndicatorView, so they depend
            // on InitializeToolBar having created it.
            viewModel.OnValidationErrors += HandleOnValidationErrors;
            viewModel.OnAttachmentsSizeChanged += HandleOnAttachmentsSizeChanged;
        }

        protected override void InitializeToolBar(ToolBar toolBar)
        {
            toolBar.Title = AppStrings.Attachments;
            ToolBarButton cancelAttachmentsButton = new ToolBarButton(Context, SystemButtonType.Cancel, delegate
            {
                ViewModel.Cancel();
            });
            toolBar.LeftView = cancelAttachmentsButton;

            ToolBarButton doneAttachmentsButton = new ToolBarButton(Context, SystemButtonType.Done, delegate
            {
                ViewModel.Done();
            });
            toolBar.RightView = doneAttachmentsButton;

            // The header starts with the view model's current total-size message.
            FixedHeaderView = new AttachmentsSizeIndicatorView(Context, ViewModel.TotalAttachmentsSizeMessage);
            
        }

        protected override void InitializeTableView(Android.Views.TableView tableView)
        {
            tableView.Sections.AddRange(CreateAttachmentSections());
        }
        
        private TableViewSectionCollection CreateAttachmentSections()
        {
            TableViewSectionCollection attachmentSections = new TableViewSectionCollection();
            // The first section holds only the info view; then each attachment selection adds its
            // own list section.
            attachmentSections.Add(new TableViewSection(this.Context) { CreateInfoView() });
            
            foreach (var selection in ViewModel.AttachmentSelections)
            {
                TableViewListSection section = new TableViewListSection(Context, selection.LinkedFileSourceCaption, true);
                // A group whose caption is null or empty is shown without a header.
                section.IsHeaderVisible = !String.IsNullOrEmpty(selection.LinkedFileSourceCaption);

                // These ItemClick handlers are removed again in Dispose.
                section.ItemClick += AttachmentTapped;
                section.GetItemViewType += (s, e) => e.ViewType = typeof(AttachmentSelectionListItemView);

                // An empty group shows the NoLinkedFiles hint instead of a blank section.
                section.IsNoItemsHintVisible = true;
                section.NoItemsHint = AppStrings.NoLinkedFiles;

                section.ItemsSource = selection.ItemSelections;

                attachmentSections.Add(section);
            }
            return attachmentSections;
        }

        private InfoView CreateInfoView()
        {
            InfoView infoView = new InfoView(Context);

            infoView.Bindings.Add("InfoText", ViewModel, "InfoText");
            infoView.Bindings.Add("Visibility", ViewModel, "HasInfo", default(Android.Databinding.BindingMode), new ViewStatesFromBooleanConverter());

            return infoView;
        }

        /// <summary>
        /// Messages are joined with newlines, so "A" and "B" give "A\nB" and an empty collection
        /// gives an empty string, which returns the header to normal colors. The done button's
        /// state comes from ViewModel.ValidationErrors rather than from the collection passed in.
        /// </summary>
        private void HandleOnValidationErrors(object sender, ICollection<ValidationResult> validationResults)
        {
            string errorMessage = string.Empty;
            validationResults.ForEach(vr =>
            {
                errorMessage += vr.ErrorMessage + "\n";
            });

            errorMessage = errorMessage.TrimEnd('\n');
            ((AttachmentsSizeIndicatorView)FixedHeaderView).DisplayErrorMessage(errorMessage);
            ChangeDoneButtonInteraction(!ViewModel.ValidationErrors.Any());
        }

        private void HandleOnAttachmentsSizeChanged(object sender, string message)
        {
            ((AttachmentsSizeIndicatorView)FixedHeaderView).DisplayAttachmentSizeMessage(message);
        }

        /// <summary>
        /// This relies on ToolBar.RightView being the done button set in InitializeToolBar. When
        /// disabled, the button's background is tinted Concrete with SrcIn; when enabled, the
        /// filter is cleared.
        /// </summary>
        private void ChangeDoneButtonInteraction(bool isEnabled)
        {
            var doneAttachmentsButton = (ToolBarButton)ToolBar.RightView;
            doneAttachmentsButton.Enabled = isEnabled;
            if (isEnabled)
            {
                doneAttachmentsButton.Background.SetColorFilter(null);
            }

            else
            {
                doneAttachmentsButton.Background.SetColorFilter(ColorHelper.Concrete, PorterDuff.Mode.SrcIn);
            }
        }

        private void AttachmentTapped(object sender, ListItemClickEventArgs e)
        {
            // The size total is refreshed before the section captions after each tap.
            ViewModel.RefreshAttachmentsTotalSize();
            ViewModel.RefreshAttachmentSectionsCaptions();
        }

        /// <summary>
        /// Only on a managed dispose, the view model's events and the sections' ItemClick are
        /// detached, so these subscriptions no longer keep this view reachable. The filter skips
        /// the plain info section, which is not a TableViewListSection.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if(disposing)
            {
                ViewModel.OnValidationErrors -= HandleOnValidationErrors;
                ViewModel.OnAttachmentsSizeChanged -= HandleOnAttachmentsSizeChanged;

                foreach (TableViewListSection section in this.TableView.Sections.Where(section => section is TableViewListSection))
                {
                    section.ItemClick -= AttachmentTapped;
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// The header label keeps the last error and size message, so either one can be updated
        /// while the other stays shown.
        /// </summary>
        protected class AttachmentsSizeIndicatorView : TextView
        {
            private string _errorMessage;
            private string _totalAttachmentSizeMessage;

            public AttachmentsSizeIndicatorView(Context context, string totalAttachmentSizeMessage) : base(context)
            {
                _totalAttachmentSizeMessage = totalAttachmentSizeMessage;
                SetupLookAndFeel();
            }

            private void SetupLookAndFeel()
            {
                PrepareLabelToDisplayNormally();
                this.Text = _totalAttachmentSizeMessage;
                this.Gravity = GravityFlags.Center;
                // Its height comes from the header_normal_height dimension resource.
                this.SetHeight(Resources.GetDimensionPixelSize(Resource.Dimension.header_normal_height));
            }

            public void DisplayAttachmentSizeMessage(string message)
            {
                DisplayMessages(_errorMessage, message);
            }

            public void DisplayErrorMessage(string message)
            {
                DisplayMessages(message, _totalAttachmentSizeMessage);
            }

            public void DisplayMessages(string errorMessage, string totalAttachmentSizeMessage)
            {
                // When neither message has changed, the colors and text are left as they are.
                if (errorMessage == _errorMessage && _totalAttachmentSizeMessage == totalAttachmentSizeMessage)
                {
                    return;
                }

                _totalAttachmentSizeMessage = totalAttachmentSizeMessage;

                // A null or empty error gives the normal colors; any other error switches to the
                // error colors.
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
            /// The text is the size message with the error appended directly after it, with no
            /// separator: size "S" and error "E" give "SE".
            /// </summary>
            private void ChangeMessageText(string errorMessage, string totalAttachmentSizeMessage)
            {
                _totalAttachmentSizeMessage = totalAttachmentSizeMessage;
                this.Text = _totalAttachmentSizeMessage;
                if (!string.IsNullOrEmpty(errorMessage))
                {
                    this.Text += errorMessage;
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
