/*
 * Edits a labelled number as a percentage, and keeps the cursor in front of the percent sign while
 * the user edits.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Widget;
using Java.Lang;
using IAttributeSet = Android.Util.IAttributeSet;

namespace JalneTia
{
    public class ListLabelledPercentageEdit : ListLabelledNumberEdit
    {
        public ListLabelledPercentageEdit( Context context, string title ) : base( context, title )
        {
            DecimalFormat = DecimalFormat.Percentage;
        }

        protected override void FormatTextOnEdit()
        {
            // Listeners are detached while Text and the cursor change, so these programmatic edits
            // don't re-enter formatting.
            DetachListeners();
            var newPosition = 0;
            // For a nonzero value the cursor goes before the last character when a "%" is present;
            // for example "12%" has length 3 and puts the cursor at 2. A zero value replaces the
            // text with "%" and puts the cursor at 0.
            if ( Value > 0 || Value < 0 )
            {
                var length = Text.Length;
                newPosition = Text.Contains( "%" ) ? length - 1 : length;
            }
            else
            {
                Text = "%";
            }

            RequestFocus();
            MoveCursorToBeginningPosition( newPosition );
            AttachListeners();
        }
    }
}
