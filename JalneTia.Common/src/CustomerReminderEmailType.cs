/*
 * Reminder email kinds for create, update and delete, numbered from one.
 */
namespace JalneTia;

public enum CustomerReminderEmailType
{
    Create = 1, 
    Update = 2, 
    Delete = 3,
}
