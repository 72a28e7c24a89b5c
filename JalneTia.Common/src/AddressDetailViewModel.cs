/*
 * Drives an address editing view. Edit loads a working address and an optional second address,
 * then pushes the view. The save and copy commands each pop the view and pass a cloned address to
 * the callback given at construction. Saving first runs the class-level validator, then rebuilds
 * the formatted text from the street parts.
 */
namespace JalneTia
{
    using SkiaSharp.Views.Maui;
    using System.Windows.Input;

    [CustomValidator(typeof(AddressDetailValidator), "Validate")]
    public class AddressDetailViewModel : ViewModel
    {
        public GeoAddress OtherAddress { get; set; }

        public GeoAddress GeoAddress { get; set; } = new GeoAddress();

        public string Title { get; }

        public string CopyFromCaption { get; }

        /// <summary>
        /// Copy is offered only when the other address has non-blank formatted text; a null
        /// OtherAddress gives false.
        /// </summary>
        public bool IsCopyFromEnabled => !string.IsNullOrWhiteSpace(OtherAddress?.FormattedAddress);

        public ICommand SaveCommand { get; }

        public ICommand CopyFromCommand { get; }

        public AddressDetailViewModel(IWorkspace workspace, string title, string copyFromCaption, Action<GeoAddress> callback) : base(workspace)
        {
            Title = title;
            CopyFromCaption = copyFromCaption;

            SaveCommand = new Command(() =>
            {
                if (Validator.Validate(this, false))
                {
                    // Location and place id are cleared because they may still describe the
                    // address as it was before the edit.
                    GeoAddress.Location = null;
                    GeoAddress.PlaceId = null;
                    GeoAddress.FormattedAddress = AddressHelper.GetFormattedStreetAddress(GeoAddress.Street, GeoAddress.City, GeoAddress.Region, GeoAddress.PostalCode, GeoAddress.Country);
                    PopViewFromWorkspace();
                    // A clone is passed, so the receiver does not share the instance that is still
                    // bound to this view model.
                    callback?.Invoke((GeoAddress)GeoAddress.Clone());
                }
            });

            CopyFromCommand = new Command(() =>
            {
                PopViewFromWorkspace();
                callback?.Invoke((GeoAddress)OtherAddress.Clone());
            }, () => IsCopyFromEnabled);
        }

        public void Edit(GeoAddress geoAddress = null, GeoAddress otherAddress = null)
        {
            GeoAddress = geoAddress ?? new GeoAddress();
            OtherAddress = otherAddress;
            PushViewOnToWorkspace();
        }
    }
}
