/*
 * Chooses how a MAUI list shows each item: enquiries in the to-do state get the to-do template,
 * and every other state gets the done template.
 */
using Microsoft.Maui.Controls;

namespace JalneTia
{
    public class EnquiryListItemTemplateSelector : DataTemplateSelector
    {
        public DataTemplate ToDoTemplate { get; set; }
        public DataTemplate DoneTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (item is EnquiryEntity enquiry)
            {
                return enquiry.StateId == DefaultEnquiryStateIds.ToDo
                    ? ToDoTemplate
                    : DoneTemplate;
            }

            // Items that are not enquiries, including null, also fall back to the done template.
            return DoneTemplate;
        }
    }
}
