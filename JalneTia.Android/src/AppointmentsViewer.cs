/*
 * Event arguments that carry an appointment. The cancel variant adds an IsCancelled flag that
 * starts false and that handlers can set.
 */
namespace JalneTia;

public class AppointmentEventArgs : EventArgs
{
    public IAppointment Appointment { get; private set; }

    public AppointmentEventArgs(IAppointment appointment)
    {
        Appointment = appointment;
    }
}

public class AppointmentCancelEventArgs : AppointmentEventArgs
{
    public bool IsCancelled { get; set; }

    public AppointmentCancelEventArgs(IAppointment appointment) : base(appointment)
    {
        this.IsCancelled = false;
    }
}
