/*
 * Turns a nullable numeric job status into the map pin category that is later used to pick a pin
 * image.
 */
using Mellatra.Core.Application.Map.Enumerations;

namespace JalneTia.Common.Application.Map.Helpers;

public static class MapHelper
{
    public static MapPinType GetMapPinTypeForJobStatus(int? jobStatusId)
    {
        if (jobStatusId.HasValue)
        {
            switch (jobStatusId)
            {
                case 1: return MapPinType.JobAdded;
                case 2: return MapPinType.JobAssigned;
                case 3: return MapPinType.JobScheduled;
                case 4: return MapPinType.JobInProgress;
                case 5: return MapPinType.JobComplete;
                case 6: return MapPinType.JobCancelled;
                case 7: return MapPinType.JobOnHold;
                case 8: return MapPinType.JobToInvoice;
                // Ids outside 1–8, such as 0 or 9, and a null id at the end of the method both
                // give JobCustomStatus.
                default: return MapPinType.JobCustomStatus;
            }
        }

        return MapPinType.JobCustomStatus;
    }
}
