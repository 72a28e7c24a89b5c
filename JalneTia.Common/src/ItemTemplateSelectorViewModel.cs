/*
 * Applies a job, invoice or estimate template to an existing entity through a modal picker. The
 * caller builds it with the base entity and calls SelectTemplate to present it; the view then sets
 * SelectedTemplate and calls ApplyTemplate or CancelSelectTemplate. ApplyTemplate loads the
 * template's detail into the default domain context and can refresh prices. For invoice and
 * estimate templates, changed prices are saved, and reverted if that save fails. It then applies
 * the template, dismisses the view and raises TemplateSelected with the entity.
 * TemplateSelectionCancelled is raised by the explicit cancel or when the view is dismissed by
 * another requestor.
 */
using System.Collections;
using Mellatra.Core.Application;
using Mellatra.Core.Application.Navigation;

namespace JalneTia
{
	public class ItemTemplateSelectorViewModel<TTemplateType, TEntity> : ViewModel
		where TTemplateType : IItemTemplate
		where TEntity : Entity
	{
		private TEntity _baseEntity;

		public event Action<Entity> TemplateSelected;
		public event Action TemplateSelectionCancelled;

		public string TemplateType
		{
			get
			{
				return TemplateHelpers.TemplateType(typeof(TTemplateType));
			}
		}

		public ItemTemplateSelectorViewModel(IWorkspace workspace, TEntity baseEntity, bool createItemFromTemplate = false)
			: base(workspace)
		{
			// The screen title is built from the display name of the template type.
			ScreenName = string.Format(AppStrings.ItemTemplateSelector, TemplateType);
			_baseEntity = baseEntity;
			CreatingItemFromTemplate = createItemFromTemplate;
		}

		/// <summary>
		/// Passed unchanged to each template helper's apply method.
		/// </summary>
		public bool CreatingItemFromTemplate;

		private TTemplateType _selectedTemplate;

		public void SelectTemplate()
		{
			PresentModalView(TransitionAnimation.Slide);
		}

		[ValueRequired]
		[Description(typeof(AppStrings), nameof(AppStrings.TemplateName))]
		public TTemplateType SelectedTemplate
		{
			get
			{
				return _selectedTemplate;
			}
			set
			{
				SetProperty(ref _selectedTemplate, value, nameof(SelectedTemplate));
				// Validating after every set refreshes the ValueRequired message as soon as a
				// template is picked.
				Validator.Validate(this);
			}
		}

		private bool _shouldUpdateTemplatePrices;
		public bool ShouldUpdateTemplatePrices
		{
			get
			{
				return _shouldUpdateTemplatePrices;
			}
			set
			{
				SetProperty(ref _shouldUpdateTemplatePrices, value, nameof(ShouldUpdateTemplatePrices));
			}
		}

		public async void ApplyTemplate()
		{
			// Fails while SelectedTemplate is unset, because of its ValueRequired attribute.
			if (!Validator.Validate(this))
			{
				return;
			}

			ShowBusyIndicator();
			Entity selectedTemplateEntity = null;
			// Only the branch matching the base entity's type runs; if the selected template is of
			// a different kind, the method returns without dismissing or raising any event.
			if (_baseEntity is JobEntity job)
			{
				if (SelectedTemplate is not JobTemplateEntity jobTemplate)
				{
					return;
				}

				(await TemplatesRequests.GetJobTemplateDetailData(jobTemplate))?.AttachToDomainContext(MellatraDomainContext.Default);

				// The fetched detail was attached just above, with a null result skipped; prices
				// are refreshed on the template before applying and on the job after, and, unlike
				// the other two branches, these template prices are not saved.
				if (ShouldUpdateTemplatePrices)
				{
					jobTemplate.RefreshJobProductPrices();
				}

				JobTemplateHelper.ApplyJobTemplate(job, jobTemplate, CreatingItemFromTemplate);
				if (ShouldUpdateTemplatePrices)
				{
					job.RefreshJobProductPrices();
				}

				selectedTemplateEntity = job;
			}

			if (_baseEntity is InvoiceEntity invoice)
			{
				if (SelectedTemplate is not InvoiceTemplateEntity invoiceTemplate)
				{
					return;
				}

				(await TemplatesRequests.GetInvoiceTemplateData(invoiceTemplate))?.AttachToDomainContext(MellatraDomainContext.Default);

				if (ShouldUpdateTemplatePrices)
				{
					// The total is captured first so a price refresh can be checked for any
					// effect.
					decimal initialInvoiceTotal = invoiceTemplate.Total;

					// Totals stay suspended during the refresh and are recalculated once in
					// finally, so they are recomputed even if RefreshPrices throws.
					invoiceTemplate.SuspendCalcTotals();
					try
					{
						invoiceTemplate.RefreshPrices();
					}
					finally
					{
						invoiceTemplate.ResumeCalcTotals();
						invoiceTemplate.CalcTotals();
					}

					// Only the total is compared, so changes that cancel out (one line +5, another
					// −5) count as no change; in that case nothing is saved but the template is
					// still applied.
					if (invoiceTemplate.Total == initialInvoiceTotal)
					{
						await AlertAsync(AppStrings.CostsAndPricesNoChangesMadeMessage);
					}
					else
					{
						// This key name selects the template's dirty related entities for both the
						// save and the revert.
						var templateForeignKey = "InvoiceTemplateId";

						if (!await SaveTemplatePriceChanges(invoiceTemplate, templateForeignKey))
						{
							// If save changes is not sucessful then revert pending changes.
							var dirtyEntities = MellatraDomainContext.Default.GetRelatedDirtyEntities(invoiceTemplate, templateForeignKey);
							// A failed save discards the refreshed prices and stops here, leaving
							// the picker open and raising no event.
							MellatraDomainContext.Default.RevertEntities(dirtyEntities);

							HideBusyIndicator();
							return;
						}
					}
				}

				// The invoice becomes the result only when the helper reports success; otherwise
				// the view is still dismissed but TemplateSelected is not raised.
				if (InvoiceTemplateHelper.ApplyInvoiceTemplate(invoice, invoiceTemplate, CreatingItemFromTemplate))
				{
					if (ShouldUpdateTemplatePrices)
					{
						invoice.SuspendCalcTotals();
						try
						{
							invoice.RefreshPrices();
						}
						finally
						{
							invoice.ResumeCalcTotals();
							invoice.CalcTotals();
						}
					}

					selectedTemplateEntity = invoice;
				}
			}

			if (_baseEntity is EstimateEntity estimate)
			{
				if (SelectedTemplate is not EstimateTemplateEntity estimateTemplate)
				{
					return;
				}

				(await TemplatesRequests.GetEstimateTemplateDetailData(estimateTemplate))?.AttachToDomainContext(MellatraDomainContext.Default);

				if (ShouldUpdateTemplatePrices)
				{
					decimal initialEstimateTotal = estimateTemplate.Total;

					estimateTemplate.SuspendCalcTotals();
					try
					{
						estimateTemplate.RefreshPrices();
					}
					finally
					{
						estimateTemplate.ResumeCalcTotals();
						estimateTemplate.CalcTotals();
					}

					// Same no-change check as the invoice branch, here on the estimate template's
					// total.
					if (estimateTemplate.Total == initialEstimateTotal)
					{
						await AlertAsync(AppStrings.CostsAndPricesNoChangesMadeMessage);
					}
					else
					{
						var templateForeignKey = "EstimateTemplateId";

						if (!await SaveTemplatePriceChanges(estimateTemplate, templateForeignKey))
						{
							// If save changes is not sucessful then revert pending changes.
							var dirtyEntities = MellatraDomainContext.Default.GetRelatedDirtyEntities(estimateTemplate, templateForeignKey);
							MellatraDomainContext.Default.RevertEntities(dirtyEntities);

							HideBusyIndicator();
							return;
						}
					}
				}

				if (EstimateTemplateHelper.ApplyEstimateTemplate(estimate, estimateTemplate, CreatingItemFromTemplate))
				{
					if (ShouldUpdateTemplatePrices)
					{
						// As in the invoice branch, this refresh runs on the applied estimate.
						estimate.SuspendCalcTotals();
						try
						{
							estimate.RefreshPrices();
						}
						finally
						{
							estimate.ResumeCalcTotals();
							estimate.CalcTotals();
						}
					}

					selectedTemplateEntity = estimate;
				}
			}

			HideBusyIndicator();
			// The modal view is dismissed before TemplateSelected is raised.
			await DismissModalViewAsync(TransitionAnimation.Slide);

			// Stays null when the apply helper returned false.
			if (selectedTemplateEntity != null)
			{
				TemplateSelected?.Invoke(selectedTemplateEntity);
			}
		}

		private async Task<bool> SaveTemplatePriceChanges(Entity template, string templateForeignKey)
		{
			// Only dirty entities related through the given key are submitted, and the success
			// alert is shown only when the save succeeds.
			var entities = MellatraDomainContext.Default.GetRelatedDirtyEntities(template, templateForeignKey);

			var saveResult = await MellatraDomainContext.Default.SubmitChanges(entities, null);
			if (saveResult)
			{
				await AlertAsync(AppStrings.PricesHaveBeenUpdatedMessage);
			}

			return saveResult;
		}

		public async Task<IEnumerable> SearchTemplates(string searchText)
		{
			// The search is chosen by comparing the template type's display name with the
			// localized names; any other type returns null.
			if (TemplateType == AppStrings.Job)
			{
				return await SearchRequests.SearchForJobTemplate(searchText);
			}

			if (TemplateType == AppStrings.Invoice)
			{
				return await SearchRequests.SearchForInvoiceTemplate(searchText);
			}

			if (TemplateType == AppStrings.Estimate)
			{
				return await SearchRequests.SearchForEstimateTemplate(searchText);
			}

			return null;
		}

		public void CancelSelectTemplate()
		{
			// Raised before the dismissal is requested.
			TemplateSelectionCancelled?.Invoke();
			DismissModalView(TransitionAnimation.Slide);
		}

		protected override bool OnDismissViewRequested(object requestor)
		{
			// A dismissal requested by this view model passes straight through; any other
			// requestor counts as a cancellation and raises TemplateSelectionCancelled first.
			if (requestor == this)
			{
				return base.OnDismissViewRequested(requestor);
			}

			TemplateSelectionCancelled?.Invoke();
			return base.OnDismissViewRequested(requestor);
		}
	}
}
