/*
 * Shows a paged list of item templates. Subclasses fetch each page, and this base class merges the
 * results into the shared Templates collection. RefreshTemplates resets the page index to zero and
 * asks GetTemplates to clear the list and show the busy indicator. GetMoreTemplates advances the
 * index before fetching and steps it back if the fetch fails. Subclasses hand fetched data to
 * LoadTemplates, which attaches it to the default domain context, fills or appends, and decides
 * whether more pages remain. On a tablet with a detail workspace, adding a template opens in that
 * workspace and the selection follows the added or cancelled template.
 */
using Mellatra.Core.Application;

namespace JalneTia;

public abstract class ItemTemplateListViewModel<TTemplate, TBaseEntity, TTemplateDetailData> : ViewModel
	where TTemplate : Entity, IItemTemplate
	where TBaseEntity : Entity
{
	private bool _isLoadMoreVisible;
	private int _pageIndex;
	private bool _hasLoadedFirstTime;
	private string _searchText;
	private TTemplate _selectedTemplate;

	public ItemTemplateListViewModel(IWorkspace workspace, IWorkspace detailWorkspace = null)
		: base(workspace)
	{
		DetailWorkspace = detailWorkspace;
	}

	public bool HasLoadedFirstTime
	{
		get
		{
			return _hasLoadedFirstTime;
		}
		set
		{
			SetProperty(ref _hasLoadedFirstTime, value, nameof(HasLoadedFirstTime));
		}
	}

	public string SearchText
	{
		get
		{
			return _searchText;
		}
		set
		{
			SetProperty(ref _searchText, value, nameof(SearchText));
		}
	}
	public string NoItemsText
	{
		get
		{
			// The "not created" text is used only when there is no search text and the list is
			// empty; any search text, or a non-empty list, gives the "not found" text.
			if (string.IsNullOrEmpty(_searchText) && !Templates.Any())
			{
				return string.Format(AppStrings.ItemTemplateNotCreated, TemplateHelpers.TemplateType(typeof(TTemplate)));
			}
			else
			{
				return string.Format(AppStrings.ItemTemplateNotFound, TemplateHelpers.TemplateType(typeof(TTemplate)));
			}
		}
	}

	public int PageSize
	{
		get
		{
			// LoadTemplates divides the reported total by this fixed size to find how many pages
			// exist.
			return 20;
		}
	}

	public int PageIndex
	{
		get
		{
			return _pageIndex;
		}
	}

	public bool IsLoadMoreVisible
	{
		get
		{
			return _isLoadMoreVisible;
		}
		private set
		{
			SetProperty(ref _isLoadMoreVisible, value, nameof(IsLoadMoreVisible));
		}
	}

	public TTemplate SelectedTemplate
	{
		get
		{
			return _selectedTemplate;
		}
		set
		{
			this.SetProperty(ref _selectedTemplate, value, nameof(SelectedTemplate));
		}
	}

	public bool IsTablet
	{
		get
		{
			return ServiceManager.Current.DeviceService.DeviceType == DeviceType.Tablet;
		}
	}

	public FastObservableCollection<TTemplate> Templates { get; } = new FastObservableCollection<TTemplate>();

	public async Task<bool> LoadData()
	{
		return await RefreshTemplates();
	}

	public async Task EditFirstTemplate()
	{
		var template = Templates.FirstOrDefault();
		if (template == null)
		{
			return;
		}

		SelectedTemplate = template;
		await EditTemplate(template);
	}

	public void AddNewTemplate()
	{
		if (AlertIfCurrentCompanySubscriptionOverdue())
		{
			return;
		}

		// The new-template view model opens in the detail workspace only on a tablet that has one,
		// otherwise in the main workspace, and it receives Templates so it can update the list.
		var viewModel = new NewItemTemplateViewModel<TTemplate, TBaseEntity>(IsTablet && DetailWorkspace != null ? DetailWorkspace : Workspace, null, Templates);
		if (IsTablet && DetailWorkspace != null)
		{
			SelectedTemplate = null;
			viewModel.PassThroughCancelAction = (sender, args) =>
			{
				SelectedTemplate = null;
			};

			viewModel.PassThroughTemplateAddedAction = OnTemplateAdded;

			// If the detail workspace refuses to clear, the add is abandoned before the new view
			// model's AddNewTemplate runs.
			if (!TryClearDetailWorkspace())
			{
				return;
			}
		}

		viewModel.AddNewTemplate();
	}

	protected bool TryClearDetailWorkspace()
	{
		// Expects a non-null DetailWorkspace; both callers in this class check for it first.
		if (DetailWorkspace.CanClearViews())
		{
			DetailWorkspace.ClearViews(this);
			return true;
		}
		else
		{
			return false;
		}
	}

	public async Task<bool> GetMoreTemplates()
	{
		// The index is advanced before the fetch, so subclasses read the page to load from
		// PageIndex; it is stepped back when the fetch fails.
		_pageIndex++;
		if (!await GetTemplates(false, false))
		{
			_pageIndex--;
			return false;
		}

		return true;
	}

	public async Task<bool> RefreshTemplates()
	{
		_pageIndex = 0;
		return await GetTemplates(true, true);
	}

	public abstract Task EditTemplate(TTemplate template);

	protected abstract Task<bool> GetTemplates(bool clear, bool showBusyIndicator);

	protected void LoadTemplates(ITemplateListData<TTemplate, TTemplateDetailData> templateListData, bool clear)
	{
		HasLoadedFirstTime = true;
		// The data is attached before AttachedTemplates is read below.
		templateListData.AttachToDomainContext(MellatraDomainContext.Default);

		if (clear)
		{
			// A refresh replaces the whole list, while a load-more appends the new page after the
			// existing items.
			Templates.Fill(templateListData.AttachedTemplates);
		}
		else
		{
			foreach (var template in templateListData.AttachedTemplates)
			{
				Templates.Add(template);
			}
		}

		// Example: 45 templates at 20 per page gives ceiling(2.25) = 3 pages, so "load more" shows
		// while PageIndex is 0 or 1 and hides at 2; a total of 0 gives 0 pages and hides it.
		var pages = (int)Math.Ceiling((decimal)templateListData.TotalTemplates / (decimal)PageSize);
		IsLoadMoreVisible = _pageIndex < pages - 1;
		// NoItemsText is computed rather than stored, so its change is raised by hand after
		// Templates changes.
		RaisePropertyChanged(nameof(NoItemsText));
	}

	protected override void OnViewDismissed()
	{
		if (IsTablet && DetailWorkspace != null)
		{
			TryClearDetailWorkspace();
		}

		base.OnViewDismissed();
	}

	private void OnTemplateAdded(object sender, EventArgs args)
	{
		// Any sender that is not an ItemTemplateDetailViewModel of these types sets
		// SelectedTemplate to null.
		var viewModel = sender as ItemTemplateDetailViewModel<TTemplate, TBaseEntity>;
		SelectedTemplate = viewModel?.Template;
	}
}
