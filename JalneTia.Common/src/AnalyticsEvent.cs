/*
 * Plain data for an analytics event: category, action and label strings and a long value.
 */
using System;

namespace JalneTia
{
    public class AnalyticsEvent
    {
        public AnalyticsEvent()
        { 
        }

        public string Category { get; set; }
        public string Action { get; set; }
        public string Label { get; set; }
        public long Value { get; set; }
    }
}
