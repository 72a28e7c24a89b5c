/*
 * Bundles an email template key and item with a form id and the current user's name and email.
 */
using System;
using JalneTia.Common.Application.Email.Interfaces;

namespace JalneTia
{
    public class FormEmailParams : EmailParams, IFormEmailParams
    {
        public Guid FormId { get; private set; }

        public string UserName { get; private set; }

        public string UserEmail { get; private set; }

        public FormEmailParams(Guid formId, string emailTemplateKey, object emailTemplateItem) : base(emailTemplateKey, emailTemplateItem)
        {
            this.FormId = formId;
            // Captured once from AppContext.Current.StaffMember, which must be set; later user
            // changes don't reach this object.
            this.UserName = AppContext.Current.StaffMember.UserName;
            this.UserEmail = AppContext.Current.StaffMember.Email;
        }
    }
}
