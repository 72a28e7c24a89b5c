/*
 * Locates a row of a sectioned list by section and position, with negative sentinels marking the
 * list header and footer and a section's header and empty-hint rows.
 */
namespace JalneTia
{
    public struct IndexPath
    {
        public static readonly IndexPath HeaderIndex = new IndexPath { Section = -2, Position = -2 };
        public static readonly IndexPath FooterIndex = new IndexPath { Section = -3, Position = -3 };
        public static readonly IndexPath SectionHeaderIndex = new IndexPath { Position = -1 };
        /// <summary>
        /// Same Position as HeaderIndex; only Section (0 against -2) tells them apart.
        /// </summary>
        public static readonly IndexPath SectionEmptyIndex = new IndexPath { Position = -2 };

        public int Section;
        public int Position;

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
    }
}
