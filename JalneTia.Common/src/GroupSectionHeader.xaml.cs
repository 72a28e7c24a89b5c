/*
 * A ViewCell that shows a bindable string Title by copying each new value into the Text of its
 * HeaderTitle element.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalneTia
{
    [XamlFilePath("Views/Common/ListItemViews/GroupSectionHeader.xaml")]
    public partial class GroupSectionHeader : ViewCell
    {
        /// <summary>
        /// The default is null; on each change the new value is cast to string and written to
        /// HeaderTitle.Text.
        /// </summary>
        public static BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(GroupSectionHeader), null,
            propertyChanged: (b, o, n) => ((GroupSectionHeader)b).HeaderTitle.Text = (string)n);

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public GroupSectionHeader()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Empty handler: the event it is attached to runs and does nothing.
        /// </summary>
        void HeaderTapStopper(object sender, EventArgs e) { }
    }
}
