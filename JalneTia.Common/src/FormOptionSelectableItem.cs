/*
 * Wraps a FormOption as an Entity, copying its display name, value and sort order at construction
 * and keying the item by display name. Later changes to the wrapped option don't reach these
 * copies.
 */
using System;
using JalneTia.Models.Forms.Interface;
using JalneTia.Models.Forms;

namespace JalneTia
{
    public class FormOptionSelectableItem : Entity, IFormOption
    {
        public FormOption Option { get; private set; }

        public override object Key
        {
            get
            {
                // Two items with the same DisplayName share a key, and so count as equal, even if
                // their Values differ.
                return DisplayName;
            }
        }

        public string DisplayName { get; set; }

        public object Value { get; set; }

        public int SortOrder { get; set; }

        public FormOptionSelectableItem(FormOption option)
        {
            this.Option = option;

            this.DisplayName = option.DisplayName;
            this.Value = option.Value;
            // Copies the option's sort order.
            this.SortOrder = option.SortOrder;
        }

        public override bool Equals(object obj)
        {
            var option = obj as FormOptionSelectableItem;
            if (option != null)
            {
                // Compares the keys by value, so equal DisplayName strings match.
                return object.Equals(option.Key, this.Key);
            }

            // Arguments that aren't FormOptionSelectableItem fall back to the base Equals.
            return base.Equals(obj);
        }
    }
}
