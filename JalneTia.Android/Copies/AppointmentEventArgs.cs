using System;

namespace JalneTia
{
	/// <summary>
	/// Carries the appointment an event refers to. The appointment is fixed once constructed.
	/// </summary>
	public class AppointmentEventArgs : EventArgs
	{
		public IAppointment Appointment { get; private set; }

		public AppointmentEventArgs(IAppointment appointment)
		{
			Appointment = appointment;
		}
	}

	/// <summary>
	/// Appointment event args that a listener can mark as cancelled.
	/// IsCancelled is false by default.
	/// </summary>
	public class AppointmentCancelEventArgs : AppointmentEventArgs
	{
		public bool IsCancelled { get; set; }

		public AppointmentCancelEventArgs(IAppointment appointment) : base(appointment)
		{
			IsCancelled = false;
		}
	}
}
