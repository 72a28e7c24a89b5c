/*
 * Edits one customer location that belongs to a customer given at construction, on top of the
 * SaveChangesViewModel save flow. Each address field writes straight through to the entity.
 * Editing any field by hand clears the stored geo address, coordinates and place id. New locations
 * are given an id, added to the default domain context and linked to the customer. Archive,
 * restore and delete come from an action sheet, and both saving and deleting refresh the
 * customer's location list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;

using DomainContext = JalneTia.DomainContext;

namespace JalneTia
{
    public class CustomerLocationDetailViewModel : SaveChangesViewModel<CustomerLocationEntity>
    {
        private CustomerEntity _customer;

        public CustomerLocationEntity CustomerLocation
        {
            get => Entity;
        }

        public GeoAddress GeoAddress
        {
            get => CustomerLocation.GeoAddress;
            // After a lookup result is assigned, change notifications go out for all five address
            // fields, so bindings read them again from the entity.
            set
            {
                CustomerLocation.GeoAddress = value;
                RaisePropertyChanged(nameof(AddressStreet));
                RaisePropertyChanged(nameof(AddressCity));
                RaisePropertyChanged(nameof(AddressRegion));
                RaisePropertyChanged(nameof(AddressPostalCode));
                RaisePropertyChanged(nameof(AddressCountry));
                RaisePropertyChanged(nameof(GeoAddress));
            }
        }

        public string AddressStreet
        {
            get => CustomerLocation.AddressStreet;
            set
            {
                // The equality check matters here: without it, a binding that writes back an
                // unchanged value would still wipe the geo data through OnAddressManuallyEdited.
                // The same rule holds for the other four address fields.
                if (CustomerLocation.AddressStreet == value)
                    return;

                CustomerLocation.AddressStreet = value;
                OnAddressManuallyEdited();
                RaisePropertyChanged(nameof(AddressStreet));
            }
        }

        public string AddressCity
        {
            get => CustomerLocation.AddressCity;
            set
            {
                if (CustomerLocation.AddressCity == value)
                    return;

                CustomerLocation.AddressCity = value;
                OnAddressManuallyEdited();
                RaisePropertyChanged(nameof(AddressCity));
            }
        }

        public string AddressRegion
        {
            get => CustomerLocation.AddressRegion;
            set
            {
                if (CustomerLocation.AddressRegion == value)
                    return;

                CustomerLocation.AddressRegion = value;
                OnAddressManuallyEdited();
                RaisePropertyChanged(nameof(AddressRegion));
            }
        }

        public string AddressPostalCode
        {
            get => CustomerLocation.AddressPostalCode;
            set
            {
                if (CustomerLocation.AddressPostalCode == value)
                    return;

                CustomerLocation.AddressPostalCode = value;
                OnAddressManuallyEdited();
                RaisePropertyChanged(nameof(AddressPostalCode));
            }
        }

        public string AddressCountry
        {
            get => CustomerLocation.AddressCountry;
            set
            {
                if (CustomerLocation.AddressCountry == value)
                    return;

                CustomerLocation.AddressCountry = value;
                OnAddressManuallyEdited();
                RaisePropertyChanged(nameof(AddressCountry));
            }
        }


        /// <summary>
        /// The customer supplied here owns every location created by InitNewEntity, and OnSave and
        /// Delete refresh its location list.
        /// </summary>
        public CustomerLocationDetailViewModel(IWorkspace workspace, bool saveChanges, CustomerEntity customer)
            : base(workspace, saveChanges)
        {
            _customer = customer;
        }

        /// <summary>
        /// Gives the location a new Guid, registers it with the default domain context, marks it
        /// not archived, stamps the current staff member's full name and time, and links it to the
        /// customer.
        /// </summary>
        protected override void InitNewEntity(CustomerLocationEntity newEntity)
        {
            newEntity.Id = Guid.NewGuid();
            MellatraDomainContext.Default.CustomerLocations.Add(newEntity);

            newEntity.IsArchived = false;

            newEntity.CreatedBy = AppContext.Current.StaffMember.FullName;
            newEntity.CreatedOn = AppContext.Current.GetNow();

            newEntity.Customer = _customer;
        }

        /// <summary>
        /// Refreshes the owning customer's cached location list after a save.
        /// </summary>
        protected override void OnSave()
        {
            _customer.UpdateCustomerLocations();
        }

        public void ShowOptions()
        {
            var options = new ActionSheetItems(Workspace);

            // Archive/Restore and Delete are offered only when the location is not in the Added
            // state. Help is always shown.
            if (CustomerLocation.EntityState != EntityState.Added)
            {
                if (CustomerLocation.IsArchived)
                {
                    options.Add(AppStrings.Restore, Restore, ActionSheetButtonType.Other);
                }
                else
                {
                    options.Add(AppStrings.Archive, Archive, ActionSheetButtonType.Other);
                }
            }

            options.AddHelp(ScreenName);

            if (CustomerLocation.EntityState != EntityState.Added)
                options.AddDelete(Delete);

            options.PresentActionSheet();
        }

        public async Task<IEnumerable> SearchForAddressAsync(string searchText)
        {
            return await SearchRequests.SearchForAddress(searchText);
        }

        /// <summary>
        /// Asks for confirmation first. A location still in the Added state is only detached, with
        /// no server call and no pop. A null server result returns silently. On success the
        /// customer is read before the location is detached, its list is refreshed and the view is
        /// popped. Otherwise the server's error message is shown.
        /// </summary>
        private async void Delete()
        {
            bool confirm = await ConfirmAsync(AppStrings.Delete, AppStrings.ConfirmDeleteCustomerLocation, AppStrings.Cancel, AppStrings.Delete, false);

            // action cancelled
            if (!confirm)
                return;

            if (CustomerLocation.EntityState == EntityState.Added)
            {
                MellatraDomainContext.Default.CustomerLocations.Detach(CustomerLocation);
                return;
            }

            ShowBusyIndicator();
            var result = await CustomerRequests.TryToDeleteCustomerLocation(CustomerLocation);
            HideBusyIndicator();

            if (result == null)
                return;

            if (result.Result)
            {
                var customer = CustomerLocation.Customer;
                MellatraDomainContext.Default.CustomerLocations.Detach(CustomerLocation);
                customer.UpdateCustomerLocations();

                PopViewFromWorkspace(TransitionAnimation.Slide);
            }
            else
            {
                await AlertAsync(result.ErrorMessage);
            }
        }

        /// <summary>
        /// Validation runs first, and the pending edits must save before the archive flag is set.
        /// If either step fails, nothing else happens. The result of the second save is not
        /// checked.
        /// </summary>
        private async void Archive()
        {
            if (!DoValidation())
                return;

            // need to save current unsaved changes (if any) before archive
            if (!await DoSave())
                return;

            CustomerLocation.IsArchived = true;
            await DoSave();
        }

        /// <summary>
        /// Restoring skips validation and saves once.
        /// </summary>
        private async void Restore()
        {
            CustomerLocation.IsArchived = false;
            await DoSave();
        }

        private void OnAddressManuallyEdited()
        {
            // Setting GeoAddress through the property, not the field, also raises notifications
            // for all five address fields.
            GeoAddress = null;
            CustomerLocation.AddressLatitude = null;
            CustomerLocation.AddressLongitude = null;
            CustomerLocation.AddressPlaceId = null;
        }
    }
}
