/*
 * Stores one column of integer slots. Reads past either end return 0 through ElementAtOrDefault,
 * and writes at or beyond the length are dropped.
 */
using System.Linq;

namespace JalneTia
{
	public class AppointmentMatrixColumn
	{
		private int[] _timeSlots;

		public int this[int timeSlotIndex]
		{
			get
			{
				return _timeSlots.ElementAtOrDefault(timeSlotIndex);
			}
			set
			{
				if (_timeSlots.Length > timeSlotIndex)
				{
					_timeSlots[timeSlotIndex] = value;
				}
			}
		}

		public AppointmentMatrixColumn(int timeSlotCount)
		{
			_timeSlots = new int[timeSlotCount];
		}
	}
}
