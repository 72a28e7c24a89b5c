/*
 * Calendar entry shape: settable start and end times, a read-only caption, nullable integer
 * colours and an editable flag.
 */
using System;

namespace JalneTia
{
	public interface IAppointment
	{
		DateTime StartTime { get; set; }

		DateTime EndTime { get; set; }

		string Caption { get; }

		int? BackgroundColor { get; }

		int? CategoryColor { get; }

		string CategoryCaption { get; }

		bool IsEditable { get; }
	}
}
