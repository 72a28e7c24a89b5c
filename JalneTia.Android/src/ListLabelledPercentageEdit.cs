/*
 * A percentage variant of the numeric entry row that uses the percentage format and keeps the
 * cursor in front of the "%" sign while editing.
 */
using Android.Content;
using Android.Text;

namespace JalneTia
{
    public class ListLabelledPercentageEdit : ListLabelledNumberEdit
    {
        public ListLabelledPercentageEdit(Context context, string title) : base(context, title)
        {
            DecimalFormat = DecimalFormat.Percentage;
        }

        protected override void FormatTextOnEdit()
        {
            DetachListeners();
            var cursorPosition = 0;
            
            // For a non-zero value such as "15%", the cursor goes to position 2, in front of the
            // "%". For zero, the text becomes "%" and the cursor goes to 0. Listeners are detached
            // during this, so a lone "%" is not parsed and cleared.
            if (Value > 0 || Value < 0)
            {
                var textLength = Text.Length;
                cursorPosition = Text.Contains("%") ? textLength - 1 : textLength;
            }
            else
                Text = "%";

            RequestFocus();
            
            MoveCursorToBeginningPosition(cursorPosition);

            AttachListeners();
        }
    }
}
