using System;

namespace JalneTia
{
    //this is a simple class that has a double as its value, but has an extra property returning the time as a text
    public class DoubleTime : Entity
    {
        private double _timeAsDouble;
        public double TimeAsDouble
        {
            get { return _timeAsDouble; }
            set { SetProperty(ref _timeAsDouble, value); }
        }

        public string TimeCaption
        {
            // The value is hours since midnight, so 1.5 is shown as 01:30 and 13.25 as 13:15 in
            // the time format. Values of 24 or more run into the next day.
            get { return DateTimeHelper.FormatTime(DateTime.Today.AddHours(_timeAsDouble)); }
        }

        public DoubleTime(double timeAsDouble)
        {
            // The field is set directly so that construction raises no change notification.
            _timeAsDouble = timeAsDouble;
        }
    }
}
