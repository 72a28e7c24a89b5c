/*
 * Holds one column's zero-filled values. Reads outside the array return 0 through
 * ElementAtOrDefault, and writes at an index at or past the length are dropped.
 */
using System.Linq;

namespace JalneTia;

public class AppointmentMatrixColumn
{
	int[] _timeSlots;
	public int this[int timeSlotIndex]
	{
		get
		{
			return _timeSlots.ElementAtOrDefault(timeSlotIndex);
		}
		set
		{
			if (_timeSlots.Length > timeSlotIndex)
				_timeSlots[timeSlotIndex] = value;
		}
	}

	public AppointmentMatrixColumn(int timeSlotCount)
	{
		_timeSlots = new int[timeSlotCount];
	}
}
