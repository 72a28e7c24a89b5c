/*
 * Holds one shared pin image for each map pin category and turns a MapPinType into its image
 * through an extension method. The images are static readonly fields, built when the class is
 * statically initialised, and each ToImage call returns one of these instances, so all callers
 * share them.
 */
using Mellatra.Core.Application.Map.Enumerations;

namespace JalneTia.Common.Presentation.Components.Map
{
    public static class MapPinImages
    {
        /// <summary>
        /// Each file name goes to ImageSourceHelper as it stands, and each field is set once and
        /// never reassigned.
        /// </summary>
        public static readonly ImageSource StaffMember = ImageSourceHelper.GetImageSource(@"map_pin_staffmember.png");
        public static readonly ImageSource Address = ImageSourceHelper.GetImageSource(@"map_pin_address.png");
        public static readonly ImageSource JobUnassigned = ImageSourceHelper.GetImageSource(@"map_pin_job_unassigned.png");
        public static readonly ImageSource JobAssigned = ImageSourceHelper.GetImageSource(@"map_pin_job_assigned.png");
        public static readonly ImageSource JobScheduled = ImageSourceHelper.GetImageSource(@"map_pin_job_scheduled.png");
        public static readonly ImageSource JobInProgress = ImageSourceHelper.GetImageSource(@"map_pin_job_inprogress.png");
        public static readonly ImageSource JobOnHold = ImageSourceHelper.GetImageSource(@"map_pin_job_onhold.png");
        public static readonly ImageSource JobToInvoice = ImageSourceHelper.GetImageSource(@"map_pin_job_toinvoice.png");
        public static readonly ImageSource JobComplete = ImageSourceHelper.GetImageSource(@"map_pin_job_complete.png");
        public static readonly ImageSource JobCancelled = ImageSourceHelper.GetImageSource(@"map_pin_job_cancelled.png");
        public static readonly ImageSource JobCustomStatus = ImageSourceHelper.GetImageSource(@"map_pin_job_custom.png");

        /// <summary>
        /// Example: status 1 from MapHelper gives JobAdded, which maps here to the unassigned-job
        /// image. Any pin type without its own arm falls back to the custom-status image.
        /// </summary>
        public static ImageSource ToImage(this MapPinType mapPinType)
        {
            return mapPinType switch
            {
                MapPinType.StaffMember => StaffMember,
                MapPinType.Address => Address,
                MapPinType.JobAdded => JobUnassigned,
                MapPinType.JobAssigned => JobAssigned,
                MapPinType.JobScheduled => JobScheduled,
                MapPinType.JobInProgress => JobInProgress,
                MapPinType.JobOnHold => JobOnHold,
                MapPinType.JobToInvoice => JobToInvoice,
                MapPinType.JobComplete => JobComplete,
                MapPinType.JobCancelled => JobCancelled,
                _ => JobCustomStatus
            };
        }
    }
}
