/*
 * Shows one supplier as a list row. Four string bindable properties feed labels laid out in a
 * two-column grid, and the constructor hands that grid to the base view as its item content. Name,
 * contact name and physical address stack in the stretching left column. The phone number sits in
 * an auto-sized right column that spans all three rows.
 */
using CommunityToolkit.Maui.Markup;
using Microsoft.Maui.Controls;
using JalneTia.Common.Pages.Common.Controls.Modern.ListViews.ListItemViews.Abstracts;
using static CommunityToolkit.Maui.Markup.GridRowsColumns;

namespace JalneTia.Common.Pages.Common.Controls.Modern.ListViews.ListItemViews.Suppliers
{
    using BindingMode = Microsoft.Maui.Controls.BindingMode;

    public class SupplierListItemView : BaseListItemEntityView
    {
        /// <summary>
        /// Each property defaults to null and binds one-way unless a binding says otherwise. The
        /// matching Render method passes the property itself, not its current value, to
        /// RenderLabel.
        /// </summary>
        public static BindableProperty NameProperty = BindableProperty.Create("Name", typeof(string), typeof(SupplierListItemView), null, BindingMode.OneWay);
        public static BindableProperty ContactNameProperty = BindableProperty.Create("ContactName", typeof(string), typeof(SupplierListItemView), null, BindingMode.OneWay);
        public static BindableProperty PhysicalAddressProperty = BindableProperty.Create("PhysicalAddress", typeof(string), typeof(SupplierListItemView), null, BindingMode.OneWay);
        public static BindableProperty PhoneNumberProperty = BindableProperty.Create("PhoneNumber", typeof(string), typeof(SupplierListItemView), null, BindingMode.OneWay);

        public string Name
        {
            get { return (string)GetValue(NameProperty); }
            set { SetValue(NameProperty, value); }
        }

        public string ContactName
        {
            get { return (string)GetValue(ContactNameProperty); }
            set { SetValue(ContactNameProperty, value); }
        }

        public string PhysicalAddress
        {
            get { return (string)GetValue(PhysicalAddressProperty); }
            set { SetValue(PhysicalAddressProperty, value); }
        }

        public string PhoneNumber
        {
            get { return (string)GetValue(PhoneNumberProperty); }
            set { SetValue(PhoneNumberProperty, value); }
        }

        public SupplierListItemView()
        {
            // The content is built once, here. Later property changes reach it only through what
            // RenderLabel does with the property it was given, because the grid itself is never
            // rebuilt.
            ItemContent = RenderContent();
        }

        View RenderContent()
        {
            // Star gives the text column all the width that the Auto-sized phone column leaves
            // over. Long names or addresses therefore share space with the phone number rather
            // than pushing it out.
            return new Grid
            {
                ColumnDefinitions = Columns.Define(Star, Auto),
                RowDefinitions = Rows.Define(Auto, Auto, Auto),
                Children =
                {
                    RenderNameView().Column(0).Row(0),
                    RenderContactNameView().Column(0).Row(1),
                    RenderPhysicalAddressView().Column(0).Row(2),
                    RenderPhoneNumberView().Column(1).Row(0).RowSpan(3)
                }
            };
        }

        View RenderNameView()
        {
            return RenderLabel(NameProperty, 1, "TitleLabel")
                .FontSize(17)
                .TextColor(StyleHelper.TextColor)
                .Margins(0, 10, 0, 0);
        }

        View RenderContactNameView()
        {
            return RenderLabel(ContactNameProperty, 1, "SubtitleLabel")
                .FontSize(17)
                .TextColor(StyleHelper.TextColor)
                .Margins(0, 10, 0, 0);
        }

        View RenderPhysicalAddressView()
        {
            return RenderLabel(PhysicalAddressProperty, 4, "PhysicalAddressLabel")
                .FontSize(15)
                .TextColor(StyleHelper.DetailTextColor)
                .Margins(0, 10, 0, 0);
        }


        /// <summary>
        /// Unlike the other labels, this one has no top margin and a left margin of 16 to set it
        /// off from the text column. It centres vertically across its three-row span instead of
        /// lining up with the title.
        /// </summary>
        View RenderPhoneNumberView()
        {
            return RenderLabel(PhoneNumberProperty, 1, "CountLabel")
                .FontSize(15)
                .TextColor(StyleHelper.CountTextColor)
                .CenterVertical()
                .Margins(16, 0, 0, 0);
        }
    }
}
