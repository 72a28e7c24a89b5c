/*
 * Turns a list of sections into the single row sequence a RecyclerView shows. The rows are an
 * optional header row, then each section's header row and item rows, or for an empty section an
 * optional header and an optional hint row, then an optional footer row. GetListItemCount counts
 * rows by these rules and GetIndexPathFromPosition walks the same rules to turn a row position
 * into an IndexPath, so the two must change together. GetItemViewType maps that path to a view
 * type, OnCreateViewHolder builds a view for the type, and OnBindViewHolder fills it from the
 * section. Header, footer and the show flags are plain properties that raise PropertyChanged, so
 * bindings can drive them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using JalneTia.Anotations;

namespace JalneTia
{
	public class SectionRecyclerAdapter : RecyclerView.Adapter, INotifyPropertyChanged
	{
		#region Fields

		/// <summary>
		/// Binding collection owned by the adapter; the list view adds one-way bindings to it that
		/// feed ShowHeader, ShowFooter, Header and Footer.
		/// </summary>
		public readonly BindingCollection Bindings;

		private bool _showHeader;
		private bool _showFooter;
		private ContentHolder _header;
		private ContentHolder _footer;
        private List<Section> _sections;

		#endregion

		#region Properties

		/// <summary>
		/// Must be set before Sections is replaced, because replacing Sections scrolls through it
		/// to row 0.
		/// </summary>
		public LinearLayoutManager LayoutManager { get; set; }

		public bool ShowHeader
		{
			get { return _showHeader; }
			set
			{
				if (_showHeader == value)
					return;
				_showHeader = value;
				OnPropertyChanged();
			}
		}

		public bool ShowFooter
		{
			get { return _showFooter; }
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
			get { return _header; }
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
			get { return _footer; }
			set
			{
				if (_footer == value)
					return;
				_footer = value;
				OnPropertyChanged();
			}
		}

		/// <summary>
		/// Recomputed on every call by walking all sections; nothing is cached.
		/// </summary>
		public override int ItemCount
		{
			get { return GetListItemCount(); }
		}

		public List<Section> Sections
		{
			get { return _sections; }
			// Assigning the same list instance does nothing. A different instance refreshes all
			// rows, raises PropertyChanged for Sections and scrolls to the top.
			set { SetSectionValues(value, ref _sections); }
		}

		#endregion

		public SectionRecyclerAdapter(List<Section> sections)
		{
			Bindings = new BindingCollection(this);
			// A null list becomes an empty one, so the row walk can enumerate Sections right after
			// construction.
			_sections = sections ?? new List<Section>();
		}

		private void SetSectionValues(List<Section> newSections, ref List<Section> sections)
		{
			if (_sections == newSections)
				return;

			_sections = newSections;

			OnSetSectionValues();
		}

		private void OnSetSectionValues()
		{
			NotifyDataSetChanged();
			OnPropertyChanged("Sections");
			LayoutManager.ScrollToPositionWithOffset(0, 0);
		}

		public override int GetItemViewType(int position)
		{
			var index = GetIndexPathFromPosition(position);

			// The whole-path checks for HeaderIndex and FooterIndex must run first, because
			// HeaderIndex shares Position -2 with SectionEmptyIndex and would otherwise read as a
			// hint row.
			if (index == IndexPath.HeaderIndex)
				return (int)ItemType.Header;

			if (index == IndexPath.FooterIndex)
				return (int)ItemType.Footer;

            // Section header and hint paths are matched on Position alone, because their Section
            // field holds the section number.
            if (index.Position == IndexPath.SectionHeaderIndex.Position)
                return (int) ItemType.SectionHeader;

            if (index.Position == IndexPath.SectionEmptyIndex.Position)
                return (int) ItemType.EmptyItem;

			// Each section's item rows get their own view type, 4 plus the section index, so
			// OnCreateViewHolder can call that section's CreateItem; section 2 gives type 6. A
			// position no rule matches comes back as the default path (0,0) and so also maps to
			// type 4.
			return 4 + index.Section;
		}

		public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
		{
			// Uses the holder's current AdapterPosition rather than the position argument, and
			// stores the path on the holder so its click handler reports the row it was last bound
			// to.
			var index = GetIndexPathFromPosition(holder.AdapterPosition);
			var viewHolder = holder as SectionItemViewHolder;
			if (viewHolder == null)
				return;

			viewHolder.IndexPath = index;
			// The switch uses the type the holder was created with, not a type recomputed from the
			// path.
			var type = viewHolder.ItemType;

			switch (type)
			{
				// The hint row is the ListTextView built in OnCreateViewHolder; it shows the
				// section's NoItemsHint.
				case ItemType.EmptyItem:
					((ListTextView)holder.ItemView).Text = _sections[index.Section].NoItemsHint;
					return;

                case ItemType.SectionHeader:
                    // The header view may still sit in a row it was bound to before.
                    _sections[index.Section].HeaderView.RemoveFromParent();
                    ((ContentHolder)holder.ItemView).SetContentView(_sections[index.Section].HeaderView);
                    return;

                // Header and footer holders already hold their own views, so there is nothing to
                // bind.
                case ItemType.Header:
				case ItemType.Footer:
					return;
			}

			// Only item rows reach this point. The section's BindListItem fills the view, and a
			// null callback leaves the view as it was created.
			var item = GetItemForIndexPath(index);
			Sections[index.Section].BindListItem?.Invoke((ListAccessoryView)holder.ItemView, item);
		}

		#region Get Data

	    /// <summary>
	    /// When ShowHeader is set, row 0 belongs to the header: position 0 returns HeaderIndex, and
	    /// any other position moves the tracker past it to 1 and returns null so the section walk
	    /// goes on. With ShowHeader off the tracker stays at 0.
	    /// </summary>
	    private IndexPath? CreateRecyclerViewHeader(int recyclerViewItemPosition, ref int sectionPositionTracker)
	    {
	        // Position 0 (first view) is always header.
	        if (!ShowHeader)
                return null;

            if (recyclerViewItemPosition == 0)
                return IndexPath.HeaderIndex;

            ++sectionPositionTracker;
            return null;
	    }

	    /// <summary>
	    /// Called only after no section matched. With ShowFooter set, any position at or beyond
	    /// ItemCount - 1 is taken as the footer.
	    /// </summary>
	    private IndexPath? CreateRecyclerViewFooter(int recyclerViewItemPosition)
	    {
	        // Footer is always last.
	        if (ShowFooter && recyclerViewItemPosition + 1 >= ItemCount)
                return IndexPath.FooterIndex;

            return null;
	    }

	    /// <summary>
	    /// IndexPath is a struct, so the static sentinel is copied and setting Section here leaves
	    /// SectionHeaderIndex unchanged; the same holds for SectionEmptyIndex below.
	    /// </summary>
	    private IndexPath CreateSectionHeaderIndexPath(int currentSection)
	    {
	        var index = IndexPath.SectionHeaderIndex;
	        index.Section = currentSection;
	        return index;
	    }

	    private IndexPath CreateEmptySectionIndexPath(int currentSection)
	    {
	        var index = IndexPath.SectionEmptyIndex;
	        index.Section = currentSection;
	        return index;
	    }

	    /// <summary>
	    /// Turns a row position into the item index within its section by subtracting offset, the
	    /// row of the section's first item; row 5 with offset 4 gives item 1.
	    /// </summary>
	    private IndexPath CreateSectionListItemIndexPath(int currentSection, int recyclerViewItemPosition, int offset)
	    {
            var adjustedIndex = recyclerViewItemPosition - offset;
	        return new IndexPath
	        {
	            Section = currentSection,
	            Position = adjustedIndex
	        };
	    }

	    /// <summary>
	    /// Handles a section with no items. It gets a header row when headers are not hidden for
	    /// empty sections and HeaderView is set, and a hint row when ShowNoItemsHintIfNoItems is
	    /// set. With both rows and the tracker at 2, position 2 is the section header and 3 the
	    /// hint. Any other position advances the tracker by the rows taken (0, 1 or 2) and returns
	    /// null.
	    /// </summary>
	    private IndexPath? ProcessEmptySection(Section section, int recyclerViewItemPosition, int currentSection,
	        ref int sectionPositionTrackerIndex)
	    {
	        if (recyclerViewItemPosition == sectionPositionTrackerIndex)
	        {
	            if (!section.HideSectionHeadersIfEmpty && section.HeaderView != null)
	            {
	                return CreateSectionHeaderIndexPath(currentSection);
	            }

	            if (section.ShowNoItemsHintIfNoItems)
	            {
	                return CreateEmptySectionIndexPath(currentSection);
	            }
	        }

            // Quick Fix on un-even header/empty divider.
	        if (HadAppliedHeaderViewOnEmptyField(section, recyclerViewItemPosition, sectionPositionTrackerIndex))
	        {
	            return CreateEmptySectionIndexPath(currentSection);
	        }

	        // Empty section own header is applied without client override.
            if (!section.HideSectionHeadersIfEmpty && section.HeaderView != null)
	            ++sectionPositionTrackerIndex;

	        // Empty section display NoItemsHint if header is already set.
	        if (section.ShowNoItemsHintIfNoItems)
	            ++sectionPositionTrackerIndex;

	        return null;
	    }

	    /// <summary>
	    /// True when the position is the row just after the header of an empty section that shows
	    /// both a header and a hint, which makes it the hint row.
	    /// </summary>
	    private bool HadAppliedHeaderViewOnEmptyField(Section section, int recyclerViewItemPosition,
	        int sectionPositionTrackerIndex)
	    {
	        return recyclerViewItemPosition == sectionPositionTrackerIndex + 1 && !section.HideSectionHeadersIfEmpty &&
	               section.HeaderView != null && section.ShowNoItemsHintIfNoItems;
	    }

	    /// <summary>
	    /// Walks the section's rows, header first when HeaderView is set, and advances the tracker
	    /// one row per step. A match at step i gives the header (i = 0 with a header), else item i
	    /// - 1 with a header or item i without. With a header and the tracker at 3, position 5
	    /// matches at i = 2: offset 5 - 2 + 1 = 4, item index 1. With no match the tracker ends
	    /// past the section and null is returned.
	    /// </summary>
	    private IndexPath? ProcessSectionBodyIndexPath(Section section, int recyclerViewItemPosition, int currentSection,
	        ref int sectionPositionTrackerIndex)
	    {
            var sectionItemCount = section.ItemSource?.Count() ?? 0;
	        var offsetedItemCount = section.HeaderView != null ? sectionItemCount + 1 : sectionItemCount;

            for (var i = 0; i < offsetedItemCount; i++)
	        {
	            if (i == 0 && section.HeaderView != null && recyclerViewItemPosition == sectionPositionTrackerIndex)
	                return CreateSectionHeaderIndexPath(currentSection);

	            if (recyclerViewItemPosition == sectionPositionTrackerIndex)
	            {
	                var adjustedIndex = sectionPositionTrackerIndex - i + (section.HeaderView != null ? 1 : 0);
	                return CreateSectionListItemIndexPath(currentSection, recyclerViewItemPosition, adjustedIndex);
	            }

	            ++sectionPositionTrackerIndex;
	        }

	        return null;
	    }

		private IndexPath GetIndexPathFromPosition(int position)
		{
            // Counts the rows used before the current section; each helper advances it through
            // ref.
            var sectionPositionTrackerIndex = 0;
		    var isHeader = CreateRecyclerViewHeader(position, ref sectionPositionTrackerIndex);
		    if (isHeader != null)
                return isHeader.Value;

			var sectionIndex = 0;

            // Iterate through all sections.
            foreach (var section in Sections)
			{
                var sectionSize = section.ItemSource?.Count() ?? 0;
                var offsetedSectionSize = section.HeaderView != null ? sectionSize + 1 : sectionSize;

                if (sectionSize == 0)
                {
                    var empty = ProcessEmptySection(section, position, sectionIndex, ref sectionPositionTrackerIndex);
                    if (empty != null)
                        return empty.Value;

                    ++sectionIndex;
                    continue;
                }

                // Skips a whole section when the position lies beyond it. A position exactly one
                // past the section's last row is not skipped here, but the body walk then finds no
                // match and advances the tracker by the same amount.
                if (position > sectionPositionTrackerIndex + offsetedSectionSize)
                {
                    sectionPositionTrackerIndex += offsetedSectionSize;
                    ++sectionIndex;
                    continue;
                }

                var indexPath = ProcessSectionBodyIndexPath(section, position, sectionIndex,
                    ref sectionPositionTrackerIndex);
                if (indexPath != null)
                    return indexPath.Value;

                ++sectionIndex;
			}

		    var footer = CreateRecyclerViewFooter(position);
            if (footer != null)
                return footer.Value;

			// Returned when no row matches, such as a position past the last row with no footer
			// shown: the default path (0,0).
			return new IndexPath();
		}

		/// <summary>
		/// Counts rows by the same rules as GetIndexPathFromPosition. Example: header on, one empty
		/// section showing header and hint, one section with a header and 3 items, footer on gives
		/// 1 + 2 + 4 + 1 = 8.
		/// </summary>
		private int GetListItemCount()
		{
		    var count = 0;

            if (ShowHeader)
                ++count;

            foreach (var section in Sections)
            {
                if ((section.ItemSource?.Count() ?? 0) == 0)
                {
                    if (!section.HideSectionHeadersIfEmpty && section.HeaderView != null)
                        ++count;

                    if (section.ShowNoItemsHintIfNoItems)
                        ++count;
                }
                else
                {
                    if (section.HeaderView != null)
                        ++count;

                    count += section.ItemSource.Count();
                }
            }

            if (ShowFooter)
                ++count;

			return count;
		}

		/// <summary>
		/// Returns null for the sentinel paths, which have a negative Position or Section;
		/// otherwise it fetches the item through ItemAtIndex and casts it to Entity.
		/// </summary>
		private Entity GetItemForIndexPath(IndexPath indexPath)
		{
			if (indexPath.Section < 0 || indexPath.Position < 0)
				return null;

			return (Entity)_sections[indexPath.Section].ItemSource.ItemAtIndex(indexPath.Position);
		}

		#endregion

		#region Create View Holder Content

        /// <summary>
        /// Cached holders for the header and footer views, rebuilt only when those views change by
        /// reference.
        /// </summary>
        private SectionItemViewHolder _headerHolder;
        private SectionItemViewHolder _footerHolder;

		public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
		{
			switch ((ItemType)viewType)
			{
				case ItemType.Header:
				    // Throws when a header row is requested while Header is null.
				    if (_header == null)
				        throw new ArgumentNullException();

                    // Reinsert item if it is different by reference.
                    if (_header != _headerHolder?.ItemView)
					    _headerHolder = new SectionItemViewHolder(_header, ItemType.Header, null);

					return _headerHolder;

                case ItemType.EmptyItem:
                    // Hint rows are disabled, centred, multiline text views; OnBindViewHolder
                    // fills in the section's hint.
                    return new SectionItemViewHolder(new ListTextView(parent.Context)
                    {
                        LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent),
                        Gravity = GravityFlags.Center,
                        TextColor = ColorHelper.DisabledTextColor,
                        BackgroundColor = ColorHelper.White,
                        IsEnabled = false,
                        IsMultiline = true
                    }, ItemType.EmptyItem, null);

			    case ItemType.Footer:
			        if (_footer != _footerHolder?.ItemView)
			            _footerHolder = new SectionItemViewHolder(_footer, ItemType.Footer, null);

			        return _footerHolder;

                case ItemType.SectionHeader:
                    // A section header row starts as an empty ContentHolder; OnBindViewHolder
                    // moves the section's HeaderView into it.
                    var sectionHeaderHolder = new ContentHolder(parent.Context)
			        {
			            LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
			        };

                    return new SectionItemViewHolder(sectionHeaderHolder, ItemType.SectionHeader, null);

                default:
					// Values below 4 are not item-row types, so they are rejected here.
					if (viewType < 4)
						throw new ArgumentOutOfRangeException("viewType");

					// Reverses GetItemViewType's 4 + section index to pick the section whose
					// CreateItem builds the row; a missing factory or a null result throws.
					var sectionIndex = viewType - 4;
					var itemView = _sections[sectionIndex].CreateItem?.Invoke(parent.Context); 
					if (itemView == null)
						throw new ArgumentNullException();

					itemView.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                    itemView.BackgroundColor = ColorHelper.White;
					// Only item-row holders get the click callback; every other holder is given
					// null.
					return new SectionItemViewHolder(itemView, ItemType.ListItem, OnItemClick);
			}
		}

		/// <summary>
		/// Ignores clicks from non-item rows. It then logs the click on the item view and passes
		/// the view to the ItemClickAction of the section named in the path stored at bind time.
		/// </summary>
		private void OnItemClick(ItemType itemType, View itemView, IndexPath indexPath)
		{
			if(new[] { ItemType.Header, ItemType.SectionHeader, ItemType.Footer, ItemType.EmptyItem }.Contains(itemType))
				return;

		    var listItemView = (ListAccessoryView)itemView;
            listItemView.LogAction();

		    _sections[indexPath.Section].ItemClickAction?.Invoke(listItemView);
		}

		#endregion

		#region Property Changed

		public event PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		#endregion
	}

    /// <summary>
    /// Keeps the type it was created with and the IndexPath from its latest bind.
    /// </summary>
    public class SectionItemViewHolder : RecyclerView.ViewHolder
    {
        public ItemType ItemType;
        public IndexPath IndexPath;

        public SectionItemViewHolder(View itemView, ItemType itemType, Action<ItemType, View, IndexPath> onItemClick)
            : base(itemView)
        {
            ItemType = itemType;

            // The lambda reads ItemType and IndexPath when the click happens, so it reports the
            // path from the latest OnBindViewHolder; with a null callback a click does nothing.
            itemView.Click += (sender, args) => { onItemClick?.Invoke(ItemType, ItemView, IndexPath); };
        }
    }

	/// <summary>
	/// A row address: Section and Position for an item row, or one of the sentinels below. Equality
	/// compares both fields.
	/// </summary>
	public struct IndexPath
	{
		public int Section, Position;

		public static bool operator ==(IndexPath first, IndexPath second)
		{
		    if (first.Section != second.Section)
		        return false;

		    if (first.Position != second.Position)
		        return false;

		    return true;
		}

		public static bool operator !=(IndexPath first, IndexPath second)
		{
			return !(first == second);
		}

		/// <summary>
		/// Header and footer sentinels set both fields negative. The section-level sentinels fix
		/// only Position (-1 for a section header, -2 for a hint) and get Section filled in per
		/// section.
		/// </summary>
		public static readonly IndexPath HeaderIndex = new IndexPath { Section = -2, Position = -2 };
		public static readonly IndexPath FooterIndex = new IndexPath { Section = -3, Position = -3 };
        public static readonly IndexPath SectionHeaderIndex = new IndexPath { Position = - 1 };
        public static readonly IndexPath SectionEmptyIndex = new IndexPath { Position = - 2 };
	}
}
