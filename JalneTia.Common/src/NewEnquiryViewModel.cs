using System;
using System.Collections;
using System.Threading.Tasks;
using Mellatra.Core;
using Mellatra.Core.Application.Navigation;
using Mellatra.Core.Application.Navigation.Enumerations;
using Mellatra.Core.Domain;

namespace JalneTia;

public class NewEnquiryViewModel : DetailBaseViewModel<EnquiryEntity>
{
    public override PageNavigationKey? NavigationKey => PageNavigationKey.Enquiries;

    private readonly EnquiryRequests _enquiryRequests = new EnquiryRequests();

    public NewEnquiryViewModel(
        IWorkspace workspace,
        FastObservableCollection<EnquiryEntity> list,
        Entity parent) :
        base(workspace, list, "EnquiryId", MellatraDomainContext.Default.Enquiries)
    {
    }

    public async void CancelAsync()
    {
        InvokeOnMainThread(() => ShowBusyIndicator(AppStrings.Cancelling));
        // The sequence number reserved by AddNewAsync is handed back before the entity is
        // reverted.
        await this._enquiryRequests.ReturnEnquiryNumberAsync(new SequenceNumberQueryParams() { SequenceNumber = BaseEntity.EnquirySequence });
        BaseEntityList?.Remove(BaseEntity);
        InvokeOnMainThread(() => {
            // The entities are reverted on the main thread before the view closes and Cancelled is
            // raised.
            MellatraDomainContext.Default.RevertEntities(GetEntitiesToSave());
            CloseView(TransitionAnimation.Slide);
            HideBusyIndicator();
            RaiseCancelled(this, EventArgs.Empty);
        });
    }

    public async Task AddNewAsync()
    {
        InvokeOnMainThread(() => this.ShowBusyIndicator());
        EnquiryEntity newEnquiry = await _enquiryRequests.GetNewEnquiryNumberAsync();
        // A null response leaves BaseEntity untouched and opens no view, but the busy indicator is
        // still hidden below.
        if (newEnquiry != null)
        {
            BaseEntity = newEnquiry;
            DomainContextSet.Add(BaseEntity);
            BaseEntity.SourceTypeId = (int)SourceTypeId.StaffMember;
            BaseEntity.CreatedBy = AppContext.Current.StaffMember.Id;
            BaseEntity.CreatedOn = AppContext.Current.GetNow();
            BaseEntity.StateId = DefaultEnquiryStateIds.ToDo;
            BaseEntityList?.Add(BaseEntity);
            InvokeOnMainThread(() => OpenView(TransitionAnimation.Slide));
        }
        // This runs on both paths, so the indicator never stays visible after the request.
        InvokeOnMainThread(() => this.HideBusyIndicator());
    }

    public override async void Save()
    {
        if (!(await Save(true, AppStrings.SaveComplete)))
        {
            return;
        }

        EnquiryNavBadgeManager.UpdateBadgeNumber(DefaultEnquiryStateIds.ToDo, BaseEntity);
    }

    public async Task<IEnumerable> SearchForAddressAsync(string searchText)
    {
        return await SearchRequests.SearchForAddress(searchText);
    }
}
