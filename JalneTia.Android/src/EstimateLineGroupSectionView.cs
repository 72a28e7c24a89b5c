using Android.Content;
using Android.Views;
using Android.Widget;
using Mellatra.Core.Application.Quotes;

namespace JalneTia
{
    /// <summary>
    /// Header row of a quote line group: the group's name centred on the section colour, with the
    /// state of an optional group (optional, accepted or declined) shown on the right.
    /// </summary>
    public class EstimateLineGroupSectionView : ListTextView
    {
        private QuoteLineGroupSectionStatus _status;
        private TextView _statusTextView;

        public EstimateLineGroupSectionView(Context context) : base(context)
        {
            Gravity = GravityFlags.CenterHorizontal;
            BackgroundColor = ColorHelper.Aluminium;
        }

        public QuoteLineGroupSectionStatus Status
        {
            get { return _status; }
            set
            {
                if (_status == value)
                {
                    return;
                }

                _status = value;
                _statusTextView ??= new TextView(Context);
                _statusTextView.Text = value switch
                {
                    QuoteLineGroupSectionStatus.Option => AppStrings.Optional,
                    QuoteLineGroupSectionStatus.Accepted => AppStrings.Accepted,
                    QuoteLineGroupSectionStatus.Declined => AppStrings.Declined,
                    _ => null
                };
                RightAccessoryView = value == QuoteLineGroupSectionStatus.None ? null : _statusTextView;
                RaisePropertyChanged(nameof(Status));
            }
        }
    }
}
