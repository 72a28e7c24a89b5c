/*
 * Carries a list of forms and attaches all of them to a domain context.
 */
using System.Collections.Generic;
using JalneTia.Models.Forms;

namespace JalneTia
{
    public class FormDetailData
    {
        public List<FormEntity> Forms { get; set; }

        public void AttachToDomainContext(MellatraDomainContext domainContext)
        {
            domainContext.Forms.AttachAll(Forms);
        }
    }
}
