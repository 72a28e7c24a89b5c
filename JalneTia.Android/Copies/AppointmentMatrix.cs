/*
 * Holds a grid of integers with one column per AddColumn call, each column sized to the time slot
 * count fixed at construction. The indexer reads or writes one cell, column first and then slot.
 */
using System.Collections.Generic;

namespace JalneTia
{
	public class AppointmentMatrix
	{
		List<AppointmentMatrixColumn> _columns;
		int _timeSlotCount;

		public int TimeSlotCount
		{
			get
			{
				return _timeSlotCount;
			}
		}

		public int ColumnCount
		{
			get
			{
				return _columns.Count;
			}
		}

		public int this[int columnIndex, int timeSlotIndex]
		{
			get
			{
				return _columns[columnIndex][timeSlotIndex];
			}
			set
			{
				_columns[columnIndex][timeSlotIndex] = value;
			}
		}

		public AppointmentMatrix(int timeSlotCount)
		{
			_timeSlotCount = timeSlotCount;
			_columns = new List<AppointmentMatrixColumn>();
		}

		public void AddColumn()
		{
			var column = new AppointmentMatrixColumn(_timeSlotCount);
			_columns.Add(column);
		}
	}
}
