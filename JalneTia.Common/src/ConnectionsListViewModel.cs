/*
 * Backs a connections list with active, inactive and pending tabs. RefreshAsync asks the server
 * for the selected tab's connections and attaches the response to the shared domain context. It
 * then reads the matching staff members back from that context and filters them by search text
 * into the filtered lists. Those lists are copied into ConnectionsCollection for display. The full
 * lists drive the empty-state and search-box flags, while the filtered lists drive the no-results
 * flag. Sending an invitation or disconnecting from the detail view reruns the refresh or the
 * filter and shows a success banner.
 */
using SkiaSharp.Views.Maui;

namespace JalneTia
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Mellatra.Core.Application.Navigation.Enumerations;

    public class ConnectionsListViewModel : BaseMenuViewModel
    {
        #region Private members

        private ConnectionsTab _selectedTab;
        private bool _isRefreshing;
        /// <summary>
        /// Created lazily by ConnectionsCollection. The property always returns this one instance,
        /// and each filter refills it rather than replacing it.
        /// </summary>
        private FastObservableCollection<StaffMemberEntity> _connectionsCollection;

        #endregion

        #region IMainMenu implmentation

        public override PageNavigationKey? NavigationKey => PageNavigationKey.Connect;

        #endregion

        #region Public properties

        private string _searchText = string.Empty;
        public string SearchText
        {
            get => _searchText;
            set => SetProperty(ref _searchText, value);
        }

        /// <summary>
        /// The box stays visible while search text is set, even if the tab's full list is empty, so
        /// a search that matched nothing can still be cleared.
        /// </summary>
        public bool ShowSearchBox => SelectedTab == ConnectionsTab.Pending
            ? PendingConnections.Any() || !string.IsNullOrEmpty(SearchText)
            : Connections.Any() || !string.IsNullOrEmpty(SearchText);

        public string HelpLink => SupportHelper.PageLinks.ConnectionList;

        /// <summary>
        /// Changing the tab only refreshes the tab-dependent texts. Data is not reloaded or
        /// refiltered here.
        /// </summary>
        public ConnectionsTab SelectedTab
        {
            get => _selectedTab;
            set
            {
                SetProperty(ref _selectedTab, value);
                RaisePropertyChanged(nameof(ShowConnectionsList));
                RaisePropertyChanged(nameof(NoConnectionsTitleText));
                RaisePropertyChanged(nameof(NoConnectionsDetailText));
            }
        }

        /// <summary>
        /// HasNoConnections and HasNoFilteredConnections return false while refreshing. These
        /// notifications let the view hide the empty states during a load and show them again
        /// afterwards.
        /// </summary>
        public bool IsRefreshing
        {
            get => _isRefreshing;
            set
            {
                SetProperty(ref _isRefreshing, value);
                RaisePropertyChanged(nameof(HasNoConnections));
                RaisePropertyChanged(nameof(ShowSearchBox));
                RaisePropertyChanged(nameof(HasNoFilteredConnections));
            }
        }

        /// <summary>
        /// True only when the current tab's full list is empty and no search text is set. For
        /// example, no pending invites and an empty box gives true. Active and inactive both read
        /// Connections.
        /// </summary>
        public bool HasNoConnections
        {
            get
            {
                if (_isRefreshing)
                {
                    return false;
                }

                return SelectedTab == ConnectionsTab.Pending
                    ? !PendingConnections.Any() && string.IsNullOrEmpty(SearchText)
                    : !Connections.Any() && string.IsNullOrEmpty(SearchText);
            }
        }

        /// <summary>
        /// True when there is something to search (items exist or text is typed) but the tab's
        /// filtered list is empty. For example, ten active connections and a search matching none
        /// gives true. No connections and an empty search gives false, which leaves
        /// HasNoConnections true instead.
        /// </summary>
        public bool HasNoFilteredConnections
        {
            get
            {
                if (_isRefreshing)
                {
                    return false;
                }

                return SelectedTab == ConnectionsTab.Pending
                    ? (PendingConnections.Any() || !string.IsNullOrEmpty(SearchText)) && !FilteredPendingConnections.Any()
                    : (Connections.Any() || !string.IsNullOrEmpty(SearchText)) && !FilteredConnections.Any();
            }
        }

        private List<StaffMemberEntity> _connections = new List<StaffMemberEntity>();
        /// <summary>
        /// The active and inactive tabs share this one list, which GetConnectionsOrInvites replaces
        /// with the tab's set. The setter stores a new list sorted by CreatedOn, newest first, so
        /// the caller's order is not kept.
        /// </summary>
        public List<StaffMemberEntity> Connections
        {
            get => _connections;
            set
            {
                var newestFirst = value.OrderByDescending(c => c.CreatedOn).ToList();
                SetProperty(ref _connections, newestFirst);
            }
        }

        private List<StaffMemberEntity> _filteredConnections = new List<StaffMemberEntity>();

        /// <summary>
        /// Like the other list setters, this one stores a copy sorted newest first.
        /// </summary>
        public List<StaffMemberEntity> FilteredConnections
        {
            get => _filteredConnections;
            set
            {
                var newestFirst = value.OrderByDescending(c => c.CreatedOn).ToList();
                SetProperty(ref _filteredConnections, newestFirst);
            }
        }

        private List<StaffMemberEntity> _pendingConnections = new List<StaffMemberEntity>();

        public List<StaffMemberEntity> PendingConnections
        {
            get => _pendingConnections;
            set
            {
                var newestFirst = value.OrderByDescending(c => c.CreatedOn).ToList();
                SetProperty(ref _pendingConnections, newestFirst);
            }
        }

        private List<StaffMemberEntity> _filteredPendingConnections = new List<StaffMemberEntity>();

        public List<StaffMemberEntity> FilteredPendingConnections
        {
            get => _filteredPendingConnections;
            set
            {
                var newestFirst = value.OrderByDescending(c => c.CreatedOn).ToList();
                SetProperty(ref _filteredPendingConnections, newestFirst);
            }
        }

        public bool ShowConnectionsList => SelectedTab != ConnectionsTab.Pending;

        public string NoConnectionsTitleText => SelectedTab switch
        {
            ConnectionsTab.Active => AppStrings.ConnectionsEmptyStateActiveTitle,
            ConnectionsTab.Inactive => AppStrings.ConnectionsEmptyStateInactiveTitle,
            ConnectionsTab.Pending => AppStrings.ConnectionsEmptyStatePendingTitle,
            _ => null
        };

        public string NoConnectionsDetailText => SelectedTab switch
        {
            ConnectionsTab.Active => AppStrings.ConnectionsEmptyStateActiveDetailText,
            ConnectionsTab.Inactive => AppStrings.ConnectionsEmptyStateInactiveDetailText,
            ConnectionsTab.Pending => AppStrings.ConnectionsEmptyStatePendingDetailText,
            _ => null
        };

        public FastObservableCollection<StaffMemberEntity> ConnectionsCollection => _connectionsCollection ??= new FastObservableCollection<StaffMemberEntity>();

        #endregion

        #region Constructors

        public ConnectionsListViewModel(IWorkspace workspace)
            : base(workspace)
        {
        }

        #endregion

        #region Public methods

        /// <summary>
        /// The filtered lists are emptied first, so the previous tab's results are not shown during
        /// the load. IsRefreshing is then set, which makes the empty-state flags false until
        /// loading ends. The new data reaches the filtered lists through FilterConnections at the
        /// end of GetConnectionsOrInvites.
        /// </summary>
        public async Task RefreshAsync()
        {
            FilteredConnections = new List<StaffMemberEntity>();
            FilteredPendingConnections = new List<StaffMemberEntity>();
            IsRefreshing = true;
            await GetConnectionsOrInvites();
            HideBusyIndicator();
            IsRefreshing = false;
        }

        /// <summary>
        /// Switches to the pending tab before opening the invitation view, so that a refresh after
        /// a sent invite loads pending invites. If nothing was sent, the earlier tab is restored.
        /// </summary>
        public async void CreateNewInvitation()
        {
            ConnectionsTab currentTab = SelectedTab;
            SelectedTab = ConnectionsTab.Pending;
            var createConnectionInvitationVm = new CreateConnectionInvitationViewModel(Workspace);
            var (emailWasSent, email) = await createConnectionInvitationVm.CreateNewInvitation();
            if (emailWasSent)
            {
#pragma warning disable CS4014 // Because this call is not awaited, execution of the current method continues before the call is completed
                // Not awaited, so the success banner appears while the pending list is still
                // reloading.
                RefreshAsync();
#pragma warning restore CS4014 // Because this call is not awaited, execution of the current method continues before the call is completed
                AppContext.Current.MainViewModel.ShowBannerPopup(BannerPopupType.Success, string.Empty,
                    string.Format(AppStrings.InvitationSuccessfullySentMessage, email));
            }
            else
            {
                SelectedTab = currentTab;
            }
        }

        /// <summary>
        /// The pending tab goes through FilterInvitations, which matches e-mail only. Other tabs
        /// keep connections whose archived state fits the tab (active: not archived, inactive:
        /// archived). A connection must also have a name, e-mail, company name, mobile or phone
        /// that contains the text, ignoring case. An empty or null search keeps each item that has
        /// at least one of those fields set.
        /// </summary>
        public void FilterConnections(string searchText)
        {
            if (SelectedTab == ConnectionsTab.Pending)
            {
                FilterInvitations(searchText);
                RefreshConnectionsCollectionList();
                return;
            }

            FilteredConnections = [];

            var filteredConnections = Connections.Where(c =>
            {
                // Example: on the active tab an archived connection is dropped here, whatever the
                // search text.
                if ((_selectedTab == ConnectionsTab.Active && c.IsArchived) ||
                    (_selectedTab == ConnectionsTab.Inactive && !c.IsArchived))
                {
                    return false;
                }

                var nameMatch = ContainsText(c.FullName, searchText);
                var emailMatch = ContainsText(c.Email, searchText);
                var companyMatch = ContainsText(c.Company?.CompanyName, searchText);
                var phoneMatch = ContainsText(c.Mobile, searchText) || ContainsText(c.Phone, searchText);

                return nameMatch || emailMatch || companyMatch || phoneMatch;
            }).ToList();

            FilteredConnections = filteredConnections;

            // The derived flags read the filtered lists, so they are raised after the new list is
            // assigned.
            RaisePropertyChanged(nameof(HasNoConnections));
            RaisePropertyChanged(nameof(ShowSearchBox));
            RaisePropertyChanged(nameof(HasNoFilteredConnections));

            RefreshConnectionsCollectionList();
        }

        public void FilterInvitations(string searchText)
        {
            // Matching is on e-mail only, since pending entries take their full name from the
            // e-mail.
            FilteredPendingConnections = new List<StaffMemberEntity>();

            var filteredPendingConnections = PendingConnections.Where(c =>
            {
                return ContainsText(c.Email, searchText);
            }).ToList();

            FilteredPendingConnections = filteredPendingConnections;
            RaisePropertyChanged(nameof(HasNoConnections));
            RaisePropertyChanged(nameof(ShowSearchBox));
            RaisePropertyChanged(nameof(HasNoFilteredConnections));
        }

        private bool ContainsText(string text, string textPart)
        {
            return text?.ToLower().Contains(textPart?.ToLower() ?? string.Empty) ?? false;
        }

        /// <summary>
        /// When the detail view reports a disconnect, the lists already held are refiltered without
        /// a server call. A banner naming the connection is then shown.
        /// </summary>
        public async void ShowDetail(StaffMemberEntity item)
        {
            var connectionDetailVm = new ConnectionDetailViewModel(Workspace)
            {
                Connection = item
            };

            var disconnected = await connectionDetailVm.ShowDetailView();
            if (disconnected)
            {
                FilterConnections(SearchText);
                AppContext.Current.MainViewModel.ShowBannerPopup(BannerPopupType.Success, string.Empty,
                    string.Format(AppStrings.Disconnected, item.FullName));
            }
        }

        public void ShowInviteDetail(StaffMemberEntity pendingConnection)
        {
            var connectionInvitationDetailVm =
                new ConnectionInvitationDetailViewModel(Workspace) { PendingConnection = pendingConnection };
            connectionInvitationDetailVm.OpenView(TransitionAnimation.Slide);
        }

        /// <summary>
        /// Copies the current tab's filtered list into the displayed collection, so it must run
        /// after the filtered lists are assigned.
        /// </summary>
        private void RefreshConnectionsCollectionList()
        {
            if (SelectedTab == ConnectionsTab.Pending)
            {
                ConnectionsCollection.Fill(FilteredPendingConnections);
                return;
            }

            ConnectionsCollection.Fill(FilteredConnections);
        }

        /// <summary>
        /// Each tab requests its own status and attaches the response to the shared domain context.
        /// The list is then read from that context, not from the response. A null response or
        /// payload leaves the earlier list unchanged. Filtering with the current search text runs
        /// at the end in every case.
        /// </summary>
        private async Task GetConnectionsOrInvites()
        {
            switch (SelectedTab)
            {
                case ConnectionsTab.Pending:
                    {
                        var response = await ConnectionRequests.GetConnections(ConnectionStatus.Pending);
                        response?.AttachToDomainContext(MellatraDomainContext.Default);
                        if (response?.Connections != null)
                        {
                            // Keeps staff members whose OriginalConnectionId equals a returned
                            // connection id. The Guid? cast makes both join keys the same nullable
                            // type, and staff with a null id never match.
                            PendingConnections = MellatraDomainContext.Default.StaffMembers
                                .Join(
                                    response.Connections,
                                    staff => staff.OriginalConnectionId,
                                    connection => (Guid?)connection.Id,
                                    (staff, connection) => staff)
                                .ToList();
                        }

                        break;
                    }

                case ConnectionsTab.Active:
                    {
                        var response = await ConnectionRequests.GetConnections(ConnectionStatus.Active);
                        response?.AttachToDomainContext(MellatraDomainContext.Default);
                        if (response?.StaffMembers != null)
                        {
                            // The response's StaffMembers only gate the update; the list itself
                            // comes from the context's DirectConnections.
                            Connections = MellatraDomainContext.Default.DirectConnections.ToList();
                        }

                        break;
                    }

                case ConnectionsTab.Inactive:
                    {
                        var response = await ConnectionRequests.GetConnections(ConnectionStatus.Inactive);
                        response?.AttachToDomainContext(MellatraDomainContext.Default);
                        if (response?.StaffMembers != null)
                        {
                            Connections = MellatraDomainContext.Default.InactiveDirectConnections.ToList();
                        }

                        break;
                    }
            }

            // Call FilterConnections once data is updated
            FilterConnections(SearchText);
        }

        #endregion

        #region Event handlers

        /// <inheritdoc />
        protected override string GetScreenName()
        {
            var screenName = base.GetScreenName();
            // Appends the tab, so a base name X is reported as "X - Active".
            return $"{screenName} - {SelectedTab}";
        }

        #endregion
    }
}
