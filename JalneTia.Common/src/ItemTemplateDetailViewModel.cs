/*
 * Base for template detail screens, generic over the template type and the entity the template is
 * based on. Edit loads an existing template's detail before the view opens. Saving validates every
 * entity from GetEntitiesToSave, submits them together, and keeps the optional shared template
 * list in step: a new template is added before the submit and taken out again if the submit fails.
 * On a concurrency conflict the entities are reverted, then the template is either dropped
 * (deleted elsewhere) or reloaded. Dismissing the view saves valid changes without closing it.
 */
namespace JalneTia;

public abstract class ItemTemplateDetailViewModel<TTemplateType, TEntity> : ViewModel
    where TTemplateType : Entity, IItemTemplate where TEntity : Entity
{
	/// <summary>
	/// Optional list of templates; every use is null-conditional, so with a null list the list
	/// upkeep is simply skipped.
	/// </summary>
	protected FastObservableCollection<TTemplateType> TemplateList;

	public override bool IsDetailView => true;

	#region Properties

	private TEntity _baseEntity;
	public TEntity BaseEntity
	{
		get => _baseEntity;
		protected set => SetProperty(ref _baseEntity, value);
	}

	private TTemplateType _template;
	public TTemplateType Template
	{
		get => _template;
		protected set => SetProperty(ref _template, value);
	}
    #endregion

    #region Events

    public event EventHandler TemplateAdded;
	public event EventHandler Saved;
	public event EventHandler Cancelled;
	public event EventHandler Deleted;
	public event EventHandler ValidationFailed;
    #endregion

    public ItemTemplateDetailViewModel(IWorkspace workspace, TEntity parent, FastObservableCollection<TTemplateType> list = null) : base(workspace)
	{
		ScreenName = $"{TemplateHelpers.TemplateType(typeof(TTemplateType))} Template Detail";

		BaseEntity = parent;
		TemplateList = list;
	}

	public async Task Edit(TTemplateType itemTemplate, bool isNewTemplate = false)
	{
		Template = itemTemplate;

		// An existing template has its detail loaded first; if that returns false, the view is not
		// opened.
		if (!isNewTemplate)
		{
			if (!await GetTemplateDetail(itemTemplate))
			{
				return;
			}
		}

		// On a phone, a new template joins the list before it is saved, and TemplateAdded is
		// raised.
		if (isNewTemplate && ServiceManager.Current.DeviceService.DeviceType == DeviceType.Phone)
		{
			TemplateList?.Add(itemTemplate);
			TemplateAdded?.Invoke(this, EventArgs.Empty);
		}

		OpenView();
	}

	/// <summary>
	/// Saves and closes the view, and shows the confirmation bar only when the submit succeeds.
	/// </summary>
	public async void Save()
	{
		if (!DoValidation(false))
		{
			return;
		}

		if (await DoSave(true))
		{
			ShowInfoBar(AppStrings.SaveComplete);
		}
	}

	public async Task<bool> Save(bool close)
	{
		// Validation runs first; if it fails, the save is skipped and false is returned.
		return DoValidation(false) && await DoSave(close);
	}

	protected async Task<bool> DoSave(bool close)
	{
		if (Template.EntityState == EntityState.Added)
		{
			// The Contains check stops the template from being added twice, for example after Edit
			// already added it on a phone.
			if (TemplateList?.Contains(Template) == false)
			{
				TemplateList?.Add(Template);
			}
		}

		var result = await MellatraDomainContext.Default.SubmitChanges(GetEntitiesToSave());
		if (result)
		{
			if (close)
			{
				CloseView();
			}

			RaiseSaved();
		}
		else
		{
			// A new template whose submit failed is taken back out of the list.
			if (Template.EntityState == EntityState.Added)
			{
				TemplateList?.Remove(Template);
			}

			// A conflict is handled only when some submitted entity reports one; IsDeleted on the
			// template's own conflict picks the branch.
			if (GetEntitiesToSave().Where(e => e.EntityConflict != null).Any())
			{
				HandleUpdateConflict(Template.EntityConflict is { IsDeleted: true });
			}
		}

		return result;
	}

	private async void HandleUpdateConflict(bool isDeleted)
	{
		// Both branches start by reverting every entity that was submitted.
		MellatraDomainContext.Default.RevertEntities(GetEntitiesToSave());

		if (isDeleted)
		{
			TemplateList?.Remove(Template);

			if (CurrentWorkspace != null)
			{
				CloseView();
			}

			await AlertAsync(string.Format(AppStrings.UpdateConflictDeletedError,
				string.Format(AppStrings.ItemTemplate, TemplateHelpers.TemplateType(typeof(TTemplateType)))));
		}
		else
		{
			await GetTemplateDetail(Template);

			await AlertAsync(string.Format(AppStrings.UpdateConflictError,
				string.Format(AppStrings.ItemTemplate, TemplateHelpers.TemplateType(typeof(TTemplateType)))));
		}
	}

	protected void RaiseValidationFailed()
	{
		ValidationFailed?.Invoke(this, EventArgs.Empty);
	}

	protected void RaiseSaved()
	{
		Saved?.Invoke(this, EventArgs.Empty);
	}

	protected void RaiseCancelled()
	{
		Cancelled?.Invoke(this, EventArgs.Empty);
	}

	protected void RaiseDeleted()
	{
		Deleted?.Invoke(this, EventArgs.Empty);
	}

	protected bool HaveUnsavedChanges()
	{
		// A changed entity to save counts even when the template itself is unchanged.
		return Template != null && GetEntitiesToSave().Any(e => e.EntityState != EntityState.Unchanged);
	}

	protected virtual Task<bool> GetTemplateDetail(TTemplateType template) => null;

	protected abstract IEnumerable<Entity> GetEntitiesToSave();

	private bool DoValidation(bool silent)
	{
		var isValid = true;

		// Every entity goes through Validator with no early exit, so all of them are checked;
		// entities in the Deleted state are skipped.
		foreach (var entity in GetEntitiesToSave())
		{
			if (entity.EntityState == EntityState.Deleted)
			{
				continue;
			}

			if (!Validator.Validate(entity, silent))
			{
				isValid = false;
			}
		}

		if (isValid)
		{
			return true;
		}

		// ValidationFailed is raised only in non-silent mode.
		if (!silent)
		{
			RaiseValidationFailed();
		}

		return false;
	}

	public async Task Delete()
	{
		if (!await ConfirmAsync(AppStrings.Delete, AppStrings.ConfirmDeleteTemplateMessage, AppStrings.Cancel, AppStrings.Delete,
			    false))
		{
			return;
		}

		await DoDelete();
	}

	protected abstract Task DoDelete();

	protected override bool OnCanDismissView()
	{
		// Dismissal is blocked only when there are unsaved changes that fail silent validation.
		if (HaveUnsavedChanges() && !DoValidation(true))
		{
			return false;
		}

		return true;
	}

	protected override bool OnDismissViewRequested(object requestor)
	{
		// A request from this view model itself always passes.
		if (requestor == this)
		{
			return true;
		}

		if (HaveUnsavedChanges())
		{
			if (!DoValidation(false))
			{
				return false;
			}

			// The save is started without awaiting it and without closing, so the dismissal goes
			// ahead at once.
			_ = DoSave(false);
		}

		return true;
	}
}
