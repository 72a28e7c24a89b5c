/*
 * Lists document themes for an Active or Archived tab, and opens a detail editor to add or change
 * one. The constructor, each tab change and every finished edit run RefreshThemes. It refills
 * DocumentThemes from the domain context with only BasicHtml templates, then re-raises the
 * empty-archive flag. Formats of other template types are not listed; their presence only turns on
 * a hint whose command opens an external setting.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.Maui.Controls;

namespace JalneTia
{
    public class DocumentThemesViewModel : ViewModel
    {
        private DocumentThemeTab _selectedTab;
        public FastObservableCollection<DocumentFormatEntity> DocumentThemes { get; } = new FastObservableCollection<DocumentFormatEntity>();

        public DocumentThemeTab SelectedTab
        {
            get { return _selectedTab; }
            set
            {
                // SetProperty returns false for an unchanged value, so reselecting the same tab
                // skips the refresh.
                if (!(SetProperty(ref _selectedTab, value))) return;
                RefreshThemes();
            }
        }

        /// <summary>
        /// Depends on the collection, so RefreshThemes raises it explicitly after each fill.
        /// </summary>
        public bool ShowNoArchivedThemesMessage =>
            SelectedTab == DocumentThemeTab.Archived && !DocumentThemes.Any();

        public bool ShowLegacyDocumentThemesHint => MellatraDomainContext.Default.DocumentFormats
            .Any(df => df.TemplateType != DocumentTemplateType.BasicHtml);

        public ICommand AddCommand { get; }
        public ICommand LegacyDocumentThemesCommand { get; }

        public DocumentThemesViewModel(IWorkspace workspace) : base(workspace)
        {
            RefreshThemes();

            AddCommand = new Command(async () => await AddDocumentTheme());
            LegacyDocumentThemesCommand = new Command(() => SettingsHelper.NavigateToExternalSetting("Document Themes"));
        }

        public void LoadAndView()
        {
            PushViewOnToWorkspace();
        }

        public void DismissView()
        {
            PopViewFromWorkspace();
        }

        private async Task AddDocumentTheme()
        {
            // Added to DocumentFormats before the editor opens, so the detail view model edits an
            // entity already in the context.
            var df = new DocumentFormatEntity();

            MellatraDomainContext.Default.DocumentFormats.Add(df);

            await EditDocumentTheme(df);
        }

        public async Task EditDocumentTheme(DocumentFormatEntity documentFormat)
        {
            var detailViewModel = AppContext.GetViewModel<DocumentThemeDetailViewModel>();
            detailViewModel.Workspace = Workspace;
            await detailViewModel.Edit(documentFormat);

            // Runs after the detail edit finishes so the list reflects its outcome.
            RefreshThemes();
        }

        private void RefreshThemes()
        {
            IEnumerable<DocumentFormatEntity> documentThemes;

              // Active reads ActiveDocumentFormats, while Archived filters all formats on
              // IsArchived. Both keep BasicHtml only.
              if (SelectedTab == DocumentThemeTab.Active)
            {
                documentThemes = MellatraDomainContext.Default.ActiveDocumentFormats.Where(df => df.TemplateType == DocumentTemplateType.BasicHtml);
            }
            else
            {
                documentThemes = MellatraDomainContext.Default.DocumentFormats.Where(df => df.IsArchived && df.TemplateType == DocumentTemplateType.BasicHtml);
            }

            DocumentThemes.Fill(documentThemes);

            RaisePropertyChanged(nameof(ShowNoArchivedThemesMessage));
        }
    }
}
