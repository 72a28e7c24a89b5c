
/*
 * Holds the enquiry list's filter, the only value these stored list settings carry.
 */
namespace JalneTia
{
    public class EnquiryListViewModelSettings : IListSettings<EnquiryListFilter>
    {
        public EnquiryListViewModelSettings()
        {
            //default to todo view
            Filter = EnquiryListFilter.ToDo;
        }

        public EnquiryListFilter Filter { get; set; }
    }
}
