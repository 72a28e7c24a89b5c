/*
 * Holds the fields of one notification, from its display text to its identifiers, badge, counts
 * and schedule times.
 */
using System;

namespace JalneTia
{
	public class NotificationData
	{
		public string Title { get; set; }
		public string TickerText { get; set; }
		public string Text { get; set; }
		/// <summary>
		/// Stays "default_notification" unless a caller assigns another channel.
		/// </summary>
		public string ChannelId { get; set; } = "default_notification";

		public string IdentifierId { get; set; }
		public string SubIdentifierId { get; set; }
		/// <summary>
		/// Nullable, so "no badge number given" can be told apart from zero.
		/// </summary>
		public int? BadgeNumber { get; set; }
		public int NumberOfNewJobs { get; set; }
		public int NumberOfToDoEnquiries { get; set; }
		public string Type { get; set; }
		public string ScheduleItemStartTime { get; set; }
		public string ScheduleItemEndTime { get; set; }
	}
}
