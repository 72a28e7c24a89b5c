/*
 * Keeps an integer per column and time slot in a list of columns that all share the constructor's
 * slot count. AddColumn appends a column, so column index 2 works only after three calls.
 */
using System.Collections.Generic;

namespace JalneTia;

public class AppointmentMatrix
{
	public int TimeSlotCount => _timeSlotCount;
	private List<AppointmentMatrixColumn> _columns;
	private int _timeSlotCount;
	public int ColumnCount => _columns.Count;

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
		AppointmentMatrixColumn column = new AppointmentMatrixColumn(_timeSlotCount);
		_columns.Add(column);
	}
}
