/*
 * Tags for exception reports: user role, application state, handled.
 */
namespace Mellatra.Core.Application.Exceptions;

public enum ExceptionTags
{
    MellatraStaff,
    MellatraCustomer,
    ApplicationStateActive,
    ApplicationStateInactive,
    ApplicationStateUnknown,
    HandledException
}
