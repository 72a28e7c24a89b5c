/*
 * Editor for a miscellaneous invoice line, built like the labour line editor but without a work
 * type row and with a coach mark pointing at the description label. While the view is shown, coach
 * mark updates are enabled and the mark is set up again on show, on every table layout change and
 * after each description update. Hiding removes the layout handler, disables updates and clears
 * the marks.
 */
using System;
using System.Collections.Generic;
using EasyCoachMark;
using LabelledCells;
using JalneTia.Common;
using Xamarin.Forms;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Text;
using Android.Text.Method;
using Android.Text.Style;
using Android.Views;
using Android.Widget;

namespace JalneTia
{
    public class MiscInvoiceLineDetailv2View : ToolBarTableView<MiscInvoiceLineDetailv2ViewModel>
    {
        /// <summary>
        /// Kept after the table is built so the coach mark can anchor to its label text view.
        /// </summary>
        private ListLabelledEditText _description;

        public MiscInvoiceLineDetailv2View(MainActivity mainActivity, MiscInvoiceLineDetailv2ViewModel viewModel) : base(mainActivity, viewModel)
        {

        }

        protected override void InitializeToolBar(ToolBar toolBar)
        {
            toolBar.Title = AppStrings.InvoiceLine;
            toolBar.AllowTitleViewToFillRemainingSpace = true;
            toolBar.TitleView.TextAlignment = Android.Views.TextAlignment.Center;

            var cancelButton = new ToolBarButton(Context, SystemButtonType.Cancel, () =>
            {
                ViewModel.Cancel();
            });

            toolBar.LeftView = cancelButton;

            var addAnotherButton = new ToolBarButton(Context, SystemButtonType.Success, AppStrings.AddAnotherCaption, () =>
            {
                ViewModel.AddAnother();
            });

            var doneButton = new ToolBarButton(Context, SystemButtonType.Done, () =>
            {
                ViewModel.Done();
            });
            toolBar.RightViews = new List<ToolBarButton>() { doneButton, addAnotherButton };
        }

        protected override void InitializeTableView(TableView tableView)
        {
            var invoiceLine = ViewModel.InvoiceLine;

            // Passing SetupCoachMarks as the update callback re-runs coach mark setup whenever the
            // description binding updates.
            _description = invoiceLine.CreateDescriptionView(Context, SetupCoachMarks);

            var descriptionSection = new TableViewSection(Context)
            {
                _description
            };
            tableView.Sections.Add(descriptionSection);            

            var pricingSection = new TableViewSection(Context, AppStrings.PricingDetails)
            {
                invoiceLine.CreateQuantityView(Context),
                invoiceLine.CreateUnitPriceView(Context),
                invoiceLine.CreateDiscountView(Context),
                invoiceLine.CreateAmountView(Context, this.ViewModel)
            };
            tableView.Sections.Add(pricingSection);

            var moreSection = new TableViewSection(Context, AppStrings.MoreOptions);

            if (ViewModel.IsAccountCodesVisible)
            {
                moreSection.Add(CreateAccountCodePicker("InvoiceLine.AccountCode", "InvoiceLine.Invoice.CanUpdate", ViewModel.AccountCodesToSelect));
            }

            moreSection.Add(invoiceLine.CreateTaxRateView(Context));            

            tableView.Sections.Add(moreSection);
        }

        protected override void OnShow()
        {
            // Updates are enabled before the first setup so the mark can be placed at once.
            CoachMarkViewManager.UpdatesEnabled = true;
            SetupCoachMarks();
            // Layout changes can move the description row, so each one places the coach mark
            // again.
            this.TableView.LayoutChange += OnTableViewLayoutSubviews;
            base.OnShow();
        }

        protected override void OnHide()
        {
            // The layout handler is removed first, then updates are turned off and existing marks
            // cleared, so nothing set up on show outlives the screen.
            this.TableView.LayoutChange -= OnTableViewLayoutSubviews;
            CoachMarkViewManager.UpdatesEnabled = false;
            CoachMarkViewManager.CleanCoachMarks();
            base.OnHide();
        }

        private void OnTableViewLayoutSubviews(object sender, EventArgs e)
        {
            SetupCoachMarks();
        }

        #region Coachmarks
        private void SetupCoachMarks()
        {
            SetupDescriptionCoachMark();
        }

        private void SetupDescriptionCoachMark()
        {
            var coachMark = ViewModel.CreateHighLightCoachMark();
            coachMark.FieldName = UserCoachMarkNames.MiscInvoiceLineDescription;
            // A new highlight mark named for the description field is placed over the
            // description's label, inside the table's frame layout.
            CoachMarkViewManager.SetupCoachMarkForView(coachMark, TableView.FrameLayoutView, _description.LabelTextView);
        }
        #endregion
    }
}
