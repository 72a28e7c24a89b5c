/*
 * Feeds a RecyclerView from a list of sections, flattening an optional list header, each section's
 * header row, its items or empty-hint row, and an optional list footer into one run of adapter
 * positions. GetListItemCount counts those rows, and GetIndexPathFromPosition maps a position back
 * to an IndexPath by walking the sections from the start with a running row counter, so both must
 * agree on which rows each section contributes. GetItemViewType turns the IndexPath into a view
 * type, OnCreateViewHolder builds the matching view and OnBindViewHolder fills it. Section item
 * views come from each section's CreateItem, BindListItem and ItemClickAction delegates.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Linq;
using RecyclerView = AndroidX.RecyclerView.Widget.RecyclerView;
using System;

namespace JalneTia
{
    public class SectionRecyclerAdapter : RecyclerView.Adapter, INotifyPropertyChanged
    {
        /// <summary>
        /// Created around this adapter in the constructor; SectionRecyclerListView adds its header
        /// and footer bindings to it.
        /// </summary>
        public readonly LegacyBindingCollection LegacyBindings;
        private bool _showHeader;
        private bool _showFooter;
        private ContentHolder _header;
        private ContentHolder _footer;
        /// <summary>
        /// Never null after construction unless the Sections setter is given null; GetListItemCount
        /// and GetIndexPathFromPosition enumerate it directly.
        /// </summary>
        private List<Section> _sections;
        /// <summary>
        /// _headerHolder and _footerHolder cache one holder each, because the header and footer are
        /// single view instances and a view can have only one parent.
        /// </summary>
        private SectionItemViewHolder _headerHolder;
        private SectionItemViewHolder _footerHolder;

        /// <summary>
        /// Must be set before Sections is given a different list, since OnSetSectionValues scrolls
        /// through it; SectionRecyclerListView sets it at creation.
        /// </summary>
        public LinearLayoutManager LayoutManager { get; set; }

        public bool ShowHeader
        {
            get
            {
                return _showHeader;
            }
            set
            {
                // Setters skip unchanged values, so PropertyChanged fires only on real changes.
                if (_showHeader == value)
                    return;
                _showHeader = value;
                OnPropertyChanged();
            }
        }

        public bool ShowFooter
        {
            get
            {
                return _showFooter;
            }
            set
            {
                if (_showFooter == value)
                    return;
                _showFooter = value;
                OnPropertyChanged();
            }
        }

        public ContentHolder Header
        {
            get
            {
                return _header;
            }
            set
            {
                if (_header == value)
                    return;
                _header = value;
                OnPropertyChanged();
            }
        }

        public ContentHolder Footer
        {
            get
            {
                return _footer;
            }
            set
            {
                if (_footer == value)
                    return;
                _footer = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Recomputed on every call by enumerating each section's ItemSource.
        /// </summary>
        public override int ItemCount => GetListItemCount();

        public List<Section> Sections
        {
            get
            {
                return _sections;
            }
            set
            {
                SetSectionValues(value, ref _sections);
            }
        }

        public SectionRecyclerAdapter(List<Section> sections)
        {
            LegacyBindings = new LegacyBindingCollection(this);
            _sections = sections ?? new List<Section>();
        }

        private void SetSectionValues(List<Section> newSections, ref List<Section> sections)
        {
            // Compared by reference: assigning the same list again, even after editing it,
            // triggers no refresh.
            if (_sections == newSections)
                return;
            _sections = newSections;
            OnSetSectionValues();
        }

        private void OnSetSectionValues()
        {
            // The row layout may change completely, so the whole set is invalidated and the list
            // returns to the top.
            NotifyDataSetChanged();
            OnPropertyChanged(nameof(Sections));
            // Throws if LayoutManager was never set.
            LayoutManager.ScrollToPositionWithOffset(0, 0);
        }

        public override int GetItemViewType(int position)
        {
            var indexPath = GetIndexPathFromPosition(position);

            // HeaderIndex must be tested by full equality before the Position-only checks below:
            // its Position is -2, the same as SectionEmptyIndex, so it would otherwise be typed as
            // an empty row.
            if (indexPath == IndexPath.HeaderIndex)
                return (int)ItemType.Header;

            if (indexPath == IndexPath.FooterIndex)
                return (int)ItemType.Footer;

            if (indexPath.Position == IndexPath.SectionHeaderIndex.Position)
                return (int)ItemType.SectionHeader;

            if (indexPath.Position == IndexPath.SectionEmptyIndex.Position)
                return (int)ItemType.EmptyItem;

            // Each section gets its own view type, 4 plus its index, so recycled item views are
            // only reused within the section whose CreateItem built them; OnCreateViewHolder
            // subtracts 4 to find that section. Example: an item in section 2 gets view type 6.
            return 4 + indexPath.Section;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var indexPath = GetIndexPathFromPosition(holder.AdapterPosition);
            var itemHolder = holder as SectionItemViewHolder;
            if (itemHolder == null)
                return;

            itemHolder.IndexPath = indexPath;
            // The switch goes by the type stored when the holder was created; item holders carry
            // ItemType.ListItem and fall to the default case.
            var itemType = itemHolder.ItemType;

            switch (itemType)
            {
                case ItemType.EmptyItem:
                    var view = (ListTextView)holder.ItemView;
                    view.Text = _sections[indexPath.Section].NoItemsHint;
                    break;
                case ItemType.SectionHeader:
                    // The header view may still sit in a row it was bound to before.
                    _sections[indexPath.Section].HeaderView.RemoveFromParent();
                    ((ContentHolder)holder.ItemView).SetContentView(_sections[indexPath.Section].HeaderView);
                    break;
                case ItemType.Header:
                // Header and footer holders already hold their views from OnCreateViewHolder, so
                // nothing is bound.
                case ItemType.Footer:
                    break;
                default:
                    // Fetches the entity at the row's position in the section's ItemSource and
                    // hands it, with the row view, to that section's BindListItem delegate.
                    var entity = GetItemForIndexPath(indexPath);
                    Sections[indexPath.Section].BindListItem?.Invoke((ListAccessoryView)holder.ItemView, entity);
                    break;
            }
        }

        /// <summary>
        /// Reserves row 0 for the list header when ShowHeader is set: position 0 returns
        /// HeaderIndex, any other position bumps the tracker so sections start at row 1.
        /// </summary>
        private IndexPath? CreateRecyclerViewHeader(int recyclerViewItemPosition, ref int sectionPositionTracker)
        {
            if (ShowHeader)
            {
                if (recyclerViewItemPosition == 0)
                {
                    return IndexPath.HeaderIndex;
                }
                sectionPositionTracker++;
            }
            return null;
        }

        private IndexPath? CreateRecyclerViewFooter(int recyclerViewItemPosition)
        {
            // Matches only the last row; callers reach this after every section has been walked.
            if (ShowFooter && recyclerViewItemPosition + 1 >= ItemCount)
            {
                return IndexPath.FooterIndex;
            }
            return null;
        }

        /// <summary>
        /// IndexPath is a struct, so this edits a copy and the static SectionHeaderIndex keeps
        /// Section 0.
        /// </summary>
        private IndexPath CreateSectionHeaderIndexPath(int currentSection)
        {
            var headerIndex = IndexPath.SectionHeaderIndex;
            headerIndex.Section = currentSection;
            return headerIndex;
        }

        private IndexPath CreateEmptySectionIndexPath(int currentSection)
        {
            var emptySectionIndex = IndexPath.SectionEmptyIndex;
            emptySectionIndex.Section = currentSection;
            return emptySectionIndex;
        }

        private IndexPath CreateSectionListItemIndexPath(int currentSection, int recyclerViewItemPosition, int offset)
        {
            var itemPosition = recyclerViewItemPosition - offset;
            return new IndexPath
            {
                Section = currentSection,
                Position = itemPosition
            };
        }

        /// <summary>
        /// Handles a section without items, which occupies up to two rows: its header if
        /// HideSectionHeadersIfEmpty is off and HeaderView is set, then its empty hint if
        /// ShowNoItemsHintIfNoItems is on. Returns the matching IndexPath when the position falls
        /// on one of them, else advances the tracker past them and returns null.
        /// </summary>
        private IndexPath? ProcessEmptySection(Section section, int recyclerViewItemPosition, int currentSection,
            ref int sectionPositionTrackerIndex)
        {
            if (recyclerViewItemPosition == sectionPositionTrackerIndex)
            {
                if (!section.HideSectionHeadersIfEmpty && section.HeaderView != null)
                    return CreateSectionHeaderIndexPath(currentSection);

                if (section.ShowNoItemsHintIfNoItems)
                    return CreateEmptySectionIndexPath(currentSection);
            }

            // With both rows present, the hint sits one row after the header; example: tracker 3
            // gives the header row at 3, and position 4 gives the empty hint.
            if (HadAppliedHeaderViewOnEmptyField(section, recyclerViewItemPosition, sectionPositionTrackerIndex))
                return CreateEmptySectionIndexPath(currentSection);

            // These increments must match the two counts GetListItemCount adds for an empty
            // section.
            if (!section.HideSectionHeadersIfEmpty && section.HeaderView != null)
                sectionPositionTrackerIndex++;

            if (section.ShowNoItemsHintIfNoItems)
                sectionPositionTrackerIndex++;

            return null;
        }

        private bool HadAppliedHeaderViewOnEmptyField(Section section, int recyclerViewItemPosition, int sectionPositionTrackerIndex)
        {
            return recyclerViewItemPosition == sectionPositionTrackerIndex + 1 && !section.HideSectionHeadersIfEmpty &&
                   section.HeaderView != null && section.ShowNoItemsHintIfNoItems;
        }

        /// <summary>
        /// Walks the section's rows one by one: loop index 0 is the header row when HeaderView is
        /// set, the later indexes are items.
        /// </summary>
        private IndexPath? ProcessSectionBodyIndexPath(Section section, int recyclerViewItemPosition, int currentSection,
            ref int sectionPositionTrackerIndex)
        {
            var sourceCount = section.ItemSource?.Count() ?? 0;
            var itemCount = section.HeaderView != null ? sourceCount + 1 : sourceCount;
            for (int sectionItemIndex = 0; sectionItemIndex < itemCount; sectionItemIndex++)
            {
                if (sectionItemIndex == 0 && section.HeaderView != null && recyclerViewItemPosition == sectionPositionTrackerIndex)
                {
                    return CreateSectionHeaderIndexPath(currentSection);
                }

                if (recyclerViewItemPosition == sectionPositionTrackerIndex)
                {
                    // The offset makes Position come out as sectionItemIndex - 1; example: tracker
                    // starting at 1 with a header, position 3 matches at loop index 2, offset 3 -
                    // 1 = 2, Position 3 - 2 = 1, the second item.
                    var offset = sectionPositionTrackerIndex - (sectionItemIndex - 1);
                    return CreateSectionListItemIndexPath(currentSection, recyclerViewItemPosition, offset);
                }

                sectionPositionTrackerIndex++;
            }
            return null;
        }

        /// <summary>
        /// Rebuilds the mapping from the top on every call, so each lookup passes over all sections
        /// before the position and counts their ItemSource again.
        /// </summary>
        private IndexPath GetIndexPathFromPosition(int position)
        {
            int sectionPositionTrackerIndex = 0;
            var recyclerViewHeader = CreateRecyclerViewHeader(position, ref sectionPositionTrackerIndex);
            if (recyclerViewHeader != null)
                return recyclerViewHeader.Value;

            int section = 0;
            foreach (var currentSection in Sections)
            {
                int sectionsItemCount = currentSection.ItemSource?.Count() ?? 0;
                int sectionItemCount = currentSection.HeaderView != null ? sectionsItemCount + 1 : sectionsItemCount;

                if (sectionsItemCount == 0)
                {
                    var index = ProcessEmptySection(currentSection, position, section, ref sectionPositionTrackerIndex);
                    if (index != null)
                        return index.Value;
                    section++;
                    continue;
                }

                // Sections wholly before the position are skipped in one step. A position exactly
                // one row past the section still enters the loop below, which advances the tracker
                // through all its rows and returns null, giving the same end state.
                if (position > sectionPositionTrackerIndex + sectionItemCount)
                {
                    sectionPositionTrackerIndex += sectionItemCount;
                    section++;
                    continue;
                }

                var indexPathHeader = ProcessSectionBodyIndexPath(currentSection, position,
                    section, ref sectionPositionTrackerIndex);

                if (indexPathHeader != null)
                    return indexPathHeader.Value;

                section++;
            }

            var recyclerViewFooter = CreateRecyclerViewFooter(position);
            if (recyclerViewFooter != null)
                return recyclerViewFooter.Value;

            // A position matching no row yields Section 0, Position 0.
            return default(IndexPath);
        }

        /// <summary>
        /// Counts rows the same way GetIndexPathFromPosition walks them; the two must change
        /// together.
        /// </summary>
        private int GetListItemCount()
        {
            int count = 0;
            
            if (ShowHeader)
                count += 1;

            foreach (var section in Sections)
            {
                if ((section.ItemSource?.Count() ?? 0) == 0)
                {
                    if (!section.HideSectionHeadersIfEmpty && section.HeaderView != null)
                        count += 1;

                    if (section.ShowNoItemsHintIfNoItems)
                        count += 1;
                }
                else
                {
                    if (section.HeaderView != null)
                        count += 1;
                    count += section.ItemSource.Count();
                }
            }

            if (ShowFooter)
                count += 1;

            return count;
        }

        private Entity GetItemForIndexPath(IndexPath indexPath)
        {
            // Sentinel rows have negative fields and carry no entity.
            if (indexPath.Section < 0 || indexPath.Position < 0)
                return null;
            return (Entity)_sections[indexPath.Section].ItemSource.ItemAtIndex(indexPath.Position);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            switch ((ItemType)viewType)
            {
                case ItemType.Header:
                    // A header row is requested only while ShowHeader is on, so a missing Header
                    // view is treated as an error.
                    if (_header == null)
                        throw new ArgumentNullException();
                    // Reuses the cached holder while Header is still the same view, so that single
                    // view is wrapped by one holder only.
                    if (_header != _headerHolder?.ItemView)
                        _headerHolder = new SectionItemViewHolder(_header, ItemType.Header, null);
                    return _headerHolder;
                case ItemType.EmptyItem:
                    // Built fresh per holder; OnBindViewHolder sets its text from the section's
                    // NoItemsHint.
                    var listTextView = new ListTextView(parent.Context)
                    {
                        LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent),
                        Gravity = GravityFlags.Center,
                        TextColor = ColorHelper.DisabledTextColor,
                        BackgroundColor = ColorHelper.White,
                        IsEnabled = false,
                        IsMultiline = true
                    };
                    return new SectionItemViewHolder(listTextView, ItemType.EmptyItem, null);
                case ItemType.Footer:
                    // Same caching as the header, but with no null check on _footer.
                    if (_footer != _footerHolder?.ItemView)
                        _footerHolder = new SectionItemViewHolder(_footer, ItemType.Footer, null);
                    return _footerHolder;
                case ItemType.SectionHeader:
                    // An empty container; OnBindViewHolder moves the section's HeaderView into it
                    // at bind time.
                    var header = new ContentHolder(parent.Context) { LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent) };
                    return new SectionItemViewHolder(header, ItemType.SectionHeader, null);
                default:
                    // View types below 4 that match no named case are not section item types.
                    if (viewType < 4)
                    {
                        throw new ArgumentOutOfRangeException(nameof(viewType));
                    }

                    var actualIndex = viewType - 4;

                    // viewType - 4 is the section index set in GetItemViewType; a missing
                    // CreateItem or a null result throws below.
                    var createListHandlerResponse = _sections[actualIndex].CreateItem?.Invoke(parent.Context);

                    if (createListHandlerResponse == null)
                        throw new ArgumentNullException();

                    createListHandlerResponse.LayoutParameters =
                        new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);

                    createListHandlerResponse.BackgroundColor = ColorHelper.White;

                    // Only item holders get the click callback; the other holders pass null.
                    return new SectionItemViewHolder(createListHandlerResponse, ItemType.ListItem, OnItemClick);

            }
        }

        private void OnItemClick(ItemType itemType, View itemView, IndexPath indexPath)
        {
            // Clicks on non-item rows are ignored; an item click logs first, then runs the
            // section's ItemClickAction.
            if (new[] {ItemType.Header, ItemType.SectionHeader, ItemType.Footer, ItemType.EmptyItem}.Contains(itemType))
                return;
            var listItemView = (ListAccessoryView)itemView;
            listItemView.LogAction();
            _sections[indexPath.Section].ItemClickAction?.Invoke(listItemView);
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName fills in the calling property's name, so the setters call it with no
        /// argument.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
