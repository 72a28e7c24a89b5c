/*
 * Renders a segmented control as an Android RadioGroup, with one inflated radio button per child
 * tab. The segments share the width equally, the first and last accessible tabs get left and right
 * end shapes, and inaccessible tabs keep a button but are hidden. Checking a button updates the
 * segment text colours and writes the index to the element's SelectedSegment. A SelectedSegment
 * change checks the matching button, or rebuilds the group when the index is negative. Tab title
 * events and the CheckedChange handler are wired when the element is attached and removed on
 * element change or disposal.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Android.Content;
using Android.Text;
using Android.Views;
using Android.Widget;
using Microsoft.Maui.Controls.Compatibility.Platform.Android;

namespace JalneTia
{
public partial class ListViewSegmentedControlRenderer : ViewRenderer<ListViewSegmentedControl, RadioGroup>
{
        /// <summary>
        /// The RadioGroup currently shown. It is replaced when the selection is cleared and set to
        /// null on disposal, after which the handlers that check it do nothing.
        /// </summary>
        private RadioGroup nativeControl;
        /// <summary>
        /// The button last given the selected text colour, so the next selection can restore its
        /// colour before another button is highlighted.
        /// </summary>
        private RadioButton _selectedSegment;

        public ListViewSegmentedControlRenderer(Context context) : base(context) { }

        protected override void OnElementChanged(Microsoft.Maui.Controls.Platform.ElementChangedEventArgs<ListViewSegmentedControl> e)
        {
            base.OnElementChanged(e);

            if (base.Control == null)
            {
                var inflater = LayoutInflater.From(Context);

                this.nativeControl = (RadioGroup)inflater.Inflate(Resource.Layout.ListViewSegmentedControl, null);

                // First and last count only tabs whose CanAccessTab is true, so a hidden leading
                // or trailing tab never carries an end shape.
                var firstTab = Element.Children.First(t => t.CanAccessTab);
                var lastTab = Element.Children.Last(t => t.CanAccessTab);
                for (int i = 0; i < Element.Children.Count; i++)
                {
                    var tab = Element.Children[i];
                    // TabIndex equals the child position in the RadioGroup. Hidden tabs still get
                    // a button, so tab indexes and SelectedSegment can address children directly.
                    tab.TabIndex = i;
                    RadioButton radioButton = (RadioButton)inflater.Inflate(Resource.Layout.ListViewSegmentedControlSegment, null);
                    tab.TabTitleChanged += this.TabTitleChanged;

                    // Zero width with weight 1 splits the group's width evenly between the visible
                    // segments.
                    radioButton.LayoutParameters = new RadioGroup.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 1f);
                    radioButton.Ellipsize = TextUtils.TruncateAt.End;
                    radioButton.SetLines(1);
                    radioButton.SetTextSize(Android.Util.ComplexUnitType.Px, Resources.GetDimensionPixelSize(Resource.Dimension.ListViewSegmentedControl_Text_Size));
                    radioButton.Gravity = GravityFlags.Center;
                    var paddingSide = Resources.GetDimensionPixelSize(Resource.Dimension.SegControl_Padding);
                    radioButton.SetPadding(paddingSide, 0, paddingSide, 0);
                    radioButton.Text = tab.TabTitle;
                    if (!tab.CanAccessTab)
                        radioButton.Visibility = ViewStates.Gone;
                    // Only the two end segments get a background resource here. When a single
                    // accessible tab is both first and last, it gets the left shape.
                    if (tab == firstTab)
                    {
                        radioButton.SetBackgroundResource(Resource.Drawable.segment_list_control_left);
                    }
                    else if (tab == lastTab)
                    {
                        radioButton.SetBackgroundResource(Resource.Drawable.segment_list_control_right);
                    }

                    ConfigureSegment(i, radioButton);

                    ((ViewGroup)this.nativeControl).AddView(radioButton);
                }
                // GetChildAt returns null for an index outside the children, such as a negative
                // SelectedSegment, and then nothing is checked.
                RadioButton radioButtonChecked = (RadioButton)((ViewGroup)this.nativeControl).GetChildAt((int)base.Element.SelectedSegment);
                if (radioButtonChecked != null)
                    radioButtonChecked.Checked = true;
                SetNativeControl(this.nativeControl);
            }

            if (e.OldElement != null)
                foreach (var oldTab in e.OldElement.Children)
                    oldTab.TabTitleChanged -= this.TabTitleChanged;

            // The CheckedChange handler is removed only when an old element exists and added for
            // any new element, so swapping elements does not attach it twice.
            if (e.OldElement != null && this.nativeControl != null)
                this.nativeControl.CheckedChange -= new System.EventHandler<RadioGroup.CheckedChangeEventArgs>(this.NativeControl_ValueChanged);

            if (e.NewElement != null)
                this.nativeControl.CheckedChange += new System.EventHandler<RadioGroup.CheckedChangeEventArgs>(this.NativeControl_ValueChanged);
        }

        /// <summary>
        /// The index is used both as the RadioGroup child position and as the position in
        /// Element.Children.
        /// </summary>
        private void TabTitleChanged(int index)
        {
            // Titles are updated whether or not a segment is checked.
            if (nativeControl != null)
            {
                RadioButton radioButton = (RadioButton)nativeControl.GetChildAt(index);
                radioButton.Text = Element.Children[index].TabTitle;
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (this.nativeControl == null || base.Element == null)
            {
                return;
            }

            switch (e.PropertyName)
            {
                // When the element gets its renderer, the element is asked to send a value-changed
                // notification.
                case "Renderer":
                    Element?.SendValueChanged();
                    break;

                case "SelectedSegment":
                    RadioButton radioButton = (RadioButton)((ViewGroup)this.nativeControl).GetChildAt((int)base.Element.SelectedSegment);
                    if (radioButton != null)
                        radioButton.Checked = true;
                    // A freshly inflated RadioGroup has no checked button. A negative
                    // SelectedSegment is therefore shown by replacing the whole group with
                    // rebuilt, unchecked segments and hooking CheckedChange on the new group.
                    if (base.Element.SelectedSegment < 0)
                    {
                        var inflater = LayoutInflater.From(Context);

                        this.nativeControl = (RadioGroup)inflater.Inflate(Resource.Layout.ListViewSegmentedControl, null);
                        // FirstOrDefault and LastOrDefault leave both values null when no tab is
                        // accessible, and then no end shapes are set.
                        var firstTab = Element.Children.FirstOrDefault(t => t.CanAccessTab);
                        var lastTab = Element.Children.LastOrDefault(t => t.CanAccessTab);
                        for (int i = 0; i < base.Element.Children.Count; i++)
                        {
                            var tab = Element.Children[i];
                            var likeRadioButton = (RadioButton)inflater.Inflate(Resource.Layout.ListViewSegmentedControlSegment, null);

                            likeRadioButton.Ellipsize = TextUtils.TruncateAt.End;
                            likeRadioButton.SetLines(1);
                            likeRadioButton.SetTextSize(Android.Util.ComplexUnitType.Px, Resources.GetDimensionPixelSize(Resource.Dimension.ListViewSegmentedControl_Text_Size));
                            likeRadioButton.Gravity = GravityFlags.Center;
                            var paddingSide = Resources.GetDimensionPixelSize(Resource.Dimension.SegControl_Padding);
                            likeRadioButton.SetPadding(paddingSide, 0, paddingSide, 0);
                            likeRadioButton.LayoutParameters = new RadioGroup.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 1f);
                            likeRadioButton.Text = tab.TabTitle;
                            if (!tab.CanAccessTab)
                                likeRadioButton.Visibility = ViewStates.Gone;
                            // The rebuild places the end shapes on the first and last accessible
                            // tabs, as the first build does.
                            if (tab == firstTab)
                            {
                                likeRadioButton.SetBackgroundResource(Resource.Drawable.segment_list_control_left);
                            }
                            else if (tab == lastTab)
                            {
                                likeRadioButton.SetBackgroundResource(Resource.Drawable.segment_list_control_right);
                            }
                            ConfigureSegment(i, likeRadioButton);

                            ((ViewGroup)this.nativeControl).AddView(likeRadioButton);
                        }
                        this.nativeControl.CheckedChange += new System.EventHandler<RadioGroup.CheckedChangeEventArgs>(this.NativeControl_ValueChanged);
                        SetNativeControl(this.nativeControl);
                    }
                    // SendValueChanged runs for every SelectedSegment change, including the change
                    // made by NativeControl_ValueChanged.
                    base.Element.SendValueChanged();

                    break;

                // A colour or enabled-state change re-runs ConfigureSegment on every segment.
                case "TintColor":
                case "IsEnabled":
                    OnPropertyChanged();
                    break;

                case "SelectedTextColor":
                    // A negative SelectedSegment returns a null child here, and then nothing is
                    // coloured.
                    RadioButton radioButtonChecked = (RadioButton)((ViewGroup)this.nativeControl).GetChildAt((int)base.Element.SelectedSegment);
                    radioButtonChecked?.SetTextColor(base.Element.SelectedTextColor.ToAndroid());
                    break;
            }

        }

        private void OnPropertyChanged()
        {
            if (this.nativeControl != null && base.Element != null)
            {
                for (int i = 0; i < base.Element.Children.Count; i++)
                {
                    RadioButton radioButton = (RadioButton)((ViewGroup)this.nativeControl).GetChildAt(i);
                    ConfigureSegment(i, radioButton);
                }
            }
        }

        private void NativeControl_ValueChanged(object sender, RadioGroup.CheckedChangeEventArgs e)
        {
            var radioGroup = (RadioGroup)sender;

            // -1 is the RadioGroup value for no checked button, which also occurs when a check is
            // cleared.
            if (radioGroup.CheckedRadioButtonId != -1)
            {
                var id = radioGroup.CheckedRadioButtonId;
                var radioButton = radioGroup.FindViewById(id);
                // The button's id is mapped back to its child position, which is the segment
                // index. For example, tapping the third segment gives radioId 2.
                var radioId = radioGroup.IndexOfChild(radioButton);
                var btn = (RadioButton)radioGroup.GetChildAt(radioId);

                // The previously selected button goes back to TintColor, or to DisabledColor when
                // the element is disabled, before the new button takes SelectedTextColor.
                var unselectedTextColor = Element.IsEnabled ? base.Element.TintColor.ToAndroid() : base.Element.DisabledColor.ToAndroid ();
                _selectedSegment?.SetTextColor(unselectedTextColor);
                btn.SetTextColor(base.Element.SelectedTextColor.ToAndroid());
                _selectedSegment = btn;
                // When the index differs, setting SelectedSegment raises its property change,
                // which checks the same button again and sends the value-changed notification.
                base.Element.SelectedSegment = radioId;
            }
        }

        /// <summary>
        /// Teardown runs only while a native control is held, so a second call finds it null and
        /// does nothing. Exceptions from base.Dispose are swallowed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (this.nativeControl != null)
            {
                nativeControl.CheckedChange -= new System.EventHandler<RadioGroup.CheckedChangeEventArgs>(this.NativeControl_ValueChanged);
                if (Element != null)
                    foreach (var tab in Element.Children)
                        tab.TabTitleChanged -= this.TabTitleChanged;
                this.nativeControl.Dispose();
                this.nativeControl = null;
                _selectedSegment = null;
                try
                {
                    base.Dispose(disposing);
                }
                catch (Exception)
                {
                }
            }

        }
    }
}
