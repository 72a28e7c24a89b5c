/*
 * CustomerEmailMode lists the selectable email modes, each an integer id with a localized
 * description, and compares modes by id alone.
 */
namespace JalneTia
{    
    public class CustomerEmailMode
    {
        public int Id { get; }

        /// <summary>
        /// The cast does not check that Id matches a named member of EmailModeType.
        /// </summary>
        public EmailModeType EmailModeType => (EmailModeType)this.Id;

        public string Description { get; }

        private CustomerEmailMode(int id, string description)
        {
            this.Id = id;
            this.Description = description;
        }

        public static CustomerEmailMode[] GetAllEmailModes()
        {
            // Each call builds new instances, so callers must compare modes with Equals, not by
            // reference.
            return new CustomerEmailMode[]
            {
                new CustomerEmailMode(3, AppStrings.LinkWithTracking),
                new CustomerEmailMode(2, AppStrings.LinkPDFWithoutTracking)
            };
        }

        public override bool Equals(object obj)
        {
            // Modes with the same Id are equal whatever their description, matching GetHashCode.
            return obj is CustomerEmailMode em && em.Id == this.Id;
        }

        public override int GetHashCode()
        {
            return this.Id.GetHashCode();
        }
    }
}
