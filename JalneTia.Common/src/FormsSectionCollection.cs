/*
 * Shows only non-empty sections, while a private list keeps every section with the position it was
 * added at. UpdateRestrictions applies each section's item restrictions, removes sections that
 * became empty, puts back sections that gained items near their first position, then raises one
 * change notification.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace JalneTia
{
    public class FormsSectionCollection : FastObservableCollection<FormsSection>
    {
        private List<(int, FormsSection)> _unrestrictedList = new List<(int, FormsSection)>();

        private int _maxIndex;

        public void AddItem(FormsSection section)
        {
            // Empty sections still take a position number, but they are not shown.
            _unrestrictedList.Add((_maxIndex, section));
            _maxIndex++;
            if (section.Count > 0)
                Add(section);
        }

        public void UpdateRestrictions()
        {
            foreach (var section in _unrestrictedList)
            {
                section.Item2.CheckForRestrictions();
                if (Contains(section.Item2) && section.Item2.Count <= 0)
                {
                    Remove(section.Item2);
                }
                else if (section.Item2.Count > 0 && Contains(section.Item2) == false)
                {
                    // The stored position is clamped to Count. For example, a section added at
                    // position 3 while only 2 sections are shown is inserted at 2.
                    Insert(Math.Min(section.Item1, Count), section.Item2);
                }
                else
                {
                    // no change
                }
            }

            RaiseCollectionChanged();
        }
    }
}
