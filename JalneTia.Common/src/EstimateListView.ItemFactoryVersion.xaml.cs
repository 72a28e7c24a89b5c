/*
 * Sets up the estimate list when the view is built. An item factory makes one EstimateListItem per
 * EstimateViewModel in Items, each with two commands that hand the row's Id to the list view
 * model. Handlers then react to commands finished on other pages. A save in EstimateView updates
 * the matching row's total, or loads the estimate and inserts a new row, and then the count
 * caption is rebuilt. Address autocomplete edits and estimate item selections are copied back into
 * the view models that requested them.
 */
using System.Timers;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Markup;
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Layouts;
using Microsoft.Maui.Platform;
using SkiaSharp;
using SkiaSharp.Views.Maui;
using JalneTia.Commands;
using JalneTia.Common.Commands;
using JalneTia.Common.ValueConverters;
using JalneTia.DataAccess.Database.Access;
using JalneTia.DataAccess.Database.Resources;
using JalneTia.DataAccess.Database.Resources.Entities;
using JalneTia.Drawing;
using JalneTia.Drawing.Internal;
using JalneTia.DrawingCommon;
using JalneTia.MarkupExtensions;
using JalneTia.Pages.ListItems;
using JalneTia.Pages.Menus;
using JalneTia.Pages.Popups;
using JalneTia.Pages.Shared;
using JalneTia.Pages.ViewModels;
using JalneTia.Resources;
using JalneTia.Shared.Forms;
using JalneTia.ValueConverters;

namespace JalneTia;

[XamlFilePath("Pages/Estimates/EstimateListView.xaml")]
public partial class EstimateListView : MauiView<EstimateListViewModel>
{
    public EstimateListView()
    {
        // Rows are made from the Items collection. The factory lambda returns a new
        // EstimateListItem with freshly built commands on every call, so rows never share command
        // instances.
        this.CreateFactory<EstimateFilterListView, EstimateViewModel>(
            static a => a.Items,
            static () =>
            {
                return new EstimateListItem
                {
                    AddToBookingCommand = new CommandBuilder<EstimateListViewModel, EstimateViewModel>().WithParameterFrom<EstimateViewModel, EstimateListViewModel>().WithGenericParameter(DataEntityId.EstimateId, static a => a.Id).WithCommand(static (a, b) => a.AddToBookingAsync(b)).Build(),
                    SaveCommand = new CommandBuilder<EstimateListViewModel, EstimateViewModel>().WithParameterFrom<EstimateViewModel, EstimateListViewModel>().WithGenericParameter(DataEntityId.EstimateId, static a => a.Id).WithCommand(static (a, b) => a.EditAsync(b)).Build(),
                };
            });

        this.OnCommandExecuted<EstimateView, EstimateViewModel>(v => v.Saved, (vm, sm) =>
        {
            // Both values come from the saved view's state under fixed keys. Unboxing a missing or
            // null entry to decimal or Guid throws, so the save must have put both in.
            var total = (decimal)sm[ManagedState.EstimateTotal]!;
            var id = (Guid)sm[DataEntityId.EstimateId]!;

            var existing = vm.Items.FirstOrDefault(a => a.Id == id);
            // A row already in the list only gets the new total and is validated again. No
            // database read happens on this path.
            if (existing is not null)
            {
                existing.Total = total;
                vm.ValidateItem(existing);
            }

            if (existing is null)
            {
                // The estimate is not in the loaded list, so it is read from the database. If the
                // read returns null, the list is left unchanged.
                var entity = Res.Database.GetEntityAsync<EstimateEntity>(id).Result;
                if (entity is not null)
                {
                    entity.Total = total;
                    var createdVm = new EstimateViewModel(entity, new CrudEntityDescription());
                    var estimateType = _tripResources.GetEstimateTypeExtended(entity.EstimateType);
                    var location = _tripResources.GetLocation(entity.LocationId, entity.CustomerLocationId);
                    var caption = location?.CustomerLocationCaption ?? _tripResources.GetCustomerName(entity.CustomerId);
                    // If the filter includes the draft status, candidates are narrowed to draft
                    // rows of the same estimate type. Draft rows are matched by the index of the
                    // draft status in EstimateView.EstimateStatuses. Otherwise every loaded row is
                    // a candidate.
                    var list = vm.FilterResults.Filter.EmailStatuses.Any(a => a.Value == EstimateListViewModel.DraftStatus) ? vm.Items.Where(a => a.Status == Array.IndexOf(EstimateView.EstimateStatuses, EstimateListViewModel.DraftStatus) && a.EstimateType == estimateType?.Id) : (IEnumerable<EstimateViewModel>)vm.Items;
                    // Sorts by year ascending, then by DateDescending day of year descending, and
                    // takes the last element. Example: rows dated day 70 and day 184 of 2024 sort
                    // as 184, 70, so the day-70 row is picked. An empty list gives a default
                    // tuple, whose b is null.
                    var o = list
                        .Select(b => (b, b.Date, b.DateDescending))
                        .OrderBy(b => b.Date.Year)
                        .ThenBy(b => -b.DateDescending.DayOfYear)
                        .LastOrDefault();
                    vm.AddEstimate(createdVm, o.b);
                }
            }
            // Runs on both paths, so the caption reflects the updated item count and paging state.
            vm.CountCaption = Shared.Commands.CaptionBuilderCommand.Build(vm.Items, vm.HasNextPage);
        });
        OnCommandExecuted<AddressAutocompletePage, EditExecutedEventArgs<AddressAutocompletePageViewModel>>(targetViewModel: null, static (viewModel, e) =>
        {
            if (viewModel.AddressAutocompleteViewModel.FieldId == DataField.EstimateThirdLine)
            {
                viewModel.AddressAutocompleteViewModel.ModelThirdLine = e.EditedModel.ModelAddress.AddressOrElementLine1;
            }
            if (viewModel.AddressAutocompleteViewModel.FieldId == DataField.EstimateFourthLine)
            {
                viewModel.AddressAutocompleteViewModel.ModelFourthLine = e.EditedModel.ModelAddress.AddressOrElementLine2;
            }
            if (viewModel.AddressAutocompleteViewModel.FieldId == DataField.EstimateLocationCaption)
            {
                viewModel.AddressAutocompleteViewModel.ModelAddressSummary = e.EditedModel.ModelAddress.AddressOrElementLine1;
            }
            if (viewModel.AddressAutocompleteViewModel.FieldId == DataField.EstimateAddress)
            {
                viewModel.AddressAutocompleteViewModel.ModelAddress = e.EditedModel.ModelAddress.Address;
            }
        });
        // Items whose form state holds no EntityItemForm are skipped.
        OnCommandExecuted<EstimateItemListView, EditExecutedEventArgs<EstimateItemSelectPageViewModel>>(targetViewModel: null, static (viewModel, e) =>
        {
            foreach (var a in e.EditedModel.Items)
            {
                if (a.FormState.TryGetState<EntityItemForm>(out var state))
                {
                    // The as cast stores null when the list item is not an EntityItemViewModel.
                    // ForceUpdate then refreshes the form with whatever was stored.
                    state.Item = a.FormListItem as EntityItemViewModel;
                    state.ForceUpdate();
                }
            }
        });
    }
}
