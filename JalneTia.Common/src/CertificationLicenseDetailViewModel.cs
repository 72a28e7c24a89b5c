/*
 * Edits a single certification licence. The constructor takes an existing licence, or builds a new
 * one for the logged-in staff member and adds it to the shared domain context. SaveAsync validates
 * and submits just that licence and closes the view only if submission succeeds. Cancel asks the
 * context to revert the licence and always closes the view with a slide transition.
 */
using System;
using System.Threading.Tasks;

namespace JalneTia
{
    public class CertificationLicenseDetailViewModel : ViewModel
    {
        public CertificationLicenceEntity Licence { get; private set; }

        public CertificationLicenseDetailViewModel(IWorkspace workspace, CertificationLicenceEntity licence = null) : base(workspace)
        {
            Licence = licence ?? PrepareLicenseEntity();
        }

        public CertificationLicenceEntity PrepareLicenseEntity()
        {
            var entity = new CertificationLicenceEntity
            {
                Id = Guid.NewGuid(),
                StaffMemberId = AppContext.Current.StaffMember.Id /* the staff member that can login */
            };
            // The new licence is added to the context at once, so it is tracked before any save
            // and Cancel has an entity to revert.
            MellatraDomainContext.Default.CertificationLicences.Add(entity);

            return entity;
        }

        public async Task SaveAsync()
        {
            //validate current license
            if (!Validator.Validate(Licence))
                return;

            //save
            bool saveResult = await MellatraDomainContext.Default.SubmitChanges(new CertificationLicenceEntity[] { Licence }, null);
            if (saveResult)
                DismissView();
        }

        public void Cancel()
        {
            //revert all changes
            MellatraDomainContext.Default.RevertEntity(Licence);
            DismissView();
        }

        private void DismissView() => PopViewFromWorkspace(TransitionAnimation.Slide);
    }
}
