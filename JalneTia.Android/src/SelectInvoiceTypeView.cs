/*
 * Shows the choices for how to build an invoice from a quote as a vertical list of tappable rows:
 * copy the entire quote, remaining amount, a percentage, a fixed amount, and, for staff allowed to
 * access estimates, selected line items. Each row is made by CreateMessageElement, which gives it
 * a tinted icon, an arrow, padding and an automation id, and wires its Click to a handler that
 * calls the matching view model method. The toolbar Back button pops the view, while the dialog
 * back key also calls ViewModel.CancelSelectItems.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Widget;
using AndroidX.Core.Content;
using System;

namespace JalneTia
{
    public class SelectInvoiceTypeView: ToolBarContentView<SelectInvoiceTypeViewModel>
    {
		public SelectInvoiceTypeView(MainActivity mainActivity, SelectInvoiceTypeViewModel viewModel) : base(mainActivity, viewModel) { }

        protected override void InitializeToolBar(ToolBar toolBar)
        {
            toolBar.Title = ViewModel.Caption;
            var backButton = new ToolBarButton(Context, SystemButtonType.Back, () => PopFromWorkspace(true));
            toolBar.LeftView = backButton;            
		}

        protected override void InitializeContent(ContentHolder contentHolder)
        {
				// A LinearLayout is used here despite the name tableView. The rows are stacked
				// vertically on the cell background colour.
				var tableView = new LinearLayout(Context)
				{
					Orientation = Orientation.Vertical
				};
                tableView.SetBackgroundResource(Resource.Color.cell_background);

                InitializeLinearLayoutView(tableView);
		        contentHolder.SetContentView(tableView);
		}

		/// <summary>
		/// This method is virtual, so a subclass can change which rows appear. The order of the
		/// AddView calls is the order shown on screen.
		/// </summary>
		protected virtual void InitializeLinearLayoutView(LinearLayout listView) 
        {
            listView.AddView(CreateCopyEntireQuoteButton());
            listView.AddView(CreateRemainingAmountButton());
            listView.AddView(CreatePercentageOfQuoteButton());
            listView.AddView(CreateFixedAmountOfQuoteButton());
            // The line-items option is added only when the current staff member's role has
            // CanAccessEstimates, so other users see four options.
            if (AppContext.Current.StaffMember.Role.CanAccessEstimates)
            {
                listView.AddView(CreateLineItemsFromQuoteButton());
            }
        }

        protected override void OnDialogBackPressed()
        {
            // The base handling runs first, then the view model is told the selection was
            // cancelled.
            base.OnDialogBackPressed();
            ViewModel.CancelSelectItems();
        }

        /// <summary>
        /// Each Create method loads its own drawable and pairs it with a caption and a handler. The
        /// handlers only forward to the view model method of the same name.
        /// </summary>
        ListMessageView CreateCopyEntireQuoteButton()
        {
            var image = ContextCompat.GetDrawable(Context, Resource.Drawable.ic_note_16dp_black);
            return CreateMessageElement(AppStrings.CopyEntireQuote, image, OnCopyQuoteOptionSelected);            
        }

        ListMessageView CreateRemainingAmountButton()
        {
            var image = ContextCompat.GetDrawable(Context, Resource.Drawable.ic_balance_black_24dp);
            return CreateMessageElement(AppStrings.RemainingAmount, image, RemainingAmountOptionSelected);            
        }

        ListMessageView CreatePercentageOfQuoteButton() 
        {
            var image = ContextCompat.GetDrawable(Context, Resource.Drawable.ic_percent_14dp);
            return CreateMessageElement(AppStrings.PercentageOfQuoteTitle, image, PercentageQuoteOptionSelected);            
        }

        ListMessageView CreateFixedAmountOfQuoteButton() 
        {
            var image = ContextCompat.GetDrawable(Context, Resource.Drawable.ic_attach_money_16dp_black);
            return CreateMessageElement(AppStrings.FixedAmount, image, FixedAmountOfQuoteOptionSelected);
        }

        ListMessageView CreateLineItemsFromQuoteButton() 
        {
            var image = ContextCompat.GetDrawable(Context, Resource.Drawable.ic_line_black_16dp);
            return CreateMessageElement(AppStrings.SelectedLineItems, image, SelectLineItemsOptionSelected);
        }

        void OnCopyQuoteOptionSelected(object sender, EventArgs args) 
        {
            ViewModel.OnCopyQuoteOptionSelected();
        }

        void RemainingAmountOptionSelected(object sender, EventArgs args)
        {
            ViewModel.RemainingAmountOptionSelected();
        }

        void PercentageQuoteOptionSelected(object sender, EventArgs args)
        {
            ViewModel.PercentageQuoteOptionSelected();
        }

        void FixedAmountOfQuoteOptionSelected(object sender, EventArgs args)
        {
            ViewModel.FixedAmountOfQuoteOptionSelected();
        }

        void SelectLineItemsOptionSelected(object sender, EventArgs args)
        {
            ViewModel.SelectLineItemsOptionSelected();
        }

        ListMessageView CreateMessageElement(string caption, Drawable image, EventHandler eventHandler)
        {
            // SrcIn keeps the icon's shape and paints it in ColorHelper.Blueprint, so icons of
            // different source colours all look alike.
            image.SetColorFilter(ColorHelper.Blueprint, PorterDuff.Mode.SrcIn);
            var messageElement = new ListMessageView(Context)
                                      {
                                          TitleText = caption,
                                          LeftAccessoryImage = image,
                                          RightItemAccessoryType = ListItemAccessoryType.Arrow,
                                          BorderedLayout = true
                                      }
                                      .SetAutomationIdForView(StringHelper.RemoveSpaces(caption));

            // Android padding is in pixels: 20 at the top and 20 at the bottom, none at the sides.
            messageElement.SetPadding(0, 20, 0, 20);
            messageElement.SetTitleTextColor(ContextCompat.GetColorStateList(Context, Resource.Color.dark_blueprint_rich_text_color));
            // The handler is attached to Click. Each row is built once per content initialization,
            // so each row gets one handler.
            messageElement.Click += eventHandler;

            return messageElement;
        }
    }
}
