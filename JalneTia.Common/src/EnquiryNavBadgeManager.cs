using System;

namespace JalneTia
{
    /// <summary>
    /// A static helper class to help control the badge state on the tab navigation. The logic here determines whether we add or subtract from the total badge.
    /// </summary>
    public static class EnquiryNavBadgeManager
    {
        /// <summary>
        /// Updates the badge number during changes to the EnquiryEntity.
        /// </summary>
        /// <param name="originalEnquiryStateId"></param>
        /// <param name="enquiryEntity"></param>
        public static void UpdateBadgeNumber(Guid originalEnquiryStateId, EnquiryEntity enquiryEntity)
        {
            if (IsToDoDeleted(enquiryEntity) || WasToDoButChangedStatus(enquiryEntity, originalEnquiryStateId))
            {
                ServiceManager.Current.UserInterfaceService.NewEnquiryBadgeNumber--;
            }
            else if (IsNew(enquiryEntity))
            {
                ServiceManager.Current.UserInterfaceService.NewEnquiryBadgeNumber++;
            }
        }

        /// <summary>
        /// Checks if an enquiry that's todo was just deleted.
        /// </summary>
        /// <param name="enquiryEntity"></param>
        /// <returns></returns>
        private static bool IsToDoDeleted(EnquiryEntity enquiryEntity)
        {
            // Called after a delete, so an Unchanged state here is taken to mean the entity was
            // removed rather than edited.
            return enquiryEntity.EntityState == EntityState.Unchanged &&
                   enquiryEntity.StateId == DefaultEnquiryStateIds.ToDo;
        }

        /// <summary>
        /// Checks if an Enquiry was ToDo originally but changed to another status.
        /// </summary>
        /// <param name="enquiryEntity"></param>
        /// <param name="originalEnquiryStateId"></param>
        /// <returns></returns>
        private static bool WasToDoButChangedStatus(EnquiryEntity enquiryEntity, Guid originalEnquiryStateId)
        {
            return originalEnquiryStateId == DefaultEnquiryStateIds.ToDo &&
                   enquiryEntity.StateId != DefaultEnquiryStateIds.ToDo;
        }

        /// <summary>
        /// Check if the enquiry is new, i.e. In the ToDo state.
        /// </summary>
        /// <param name="enquiryEntity"></param>
        /// <returns></returns>
        private static bool IsNew(EnquiryEntity enquiryEntity)
        {
            return enquiryEntity.StateId == DefaultEnquiryStateIds.ToDo;
        }
    }
}
