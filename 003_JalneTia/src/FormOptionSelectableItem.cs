using System;
using JalneTia.Models.Forms.Interface;
using JalneTia.Models.Forms;

namespace JalneTia
{
    /// <summary>
    /// Wraps a FormOption as a list item whose identity is its display name.
    /// </summary>
    public class FormOptionSelectableItem : Entity, IFormOption
    {
        public FormOption Option { get; private set; }

        /// <summary>
        /// Two items with the same DisplayName count as the same key, whatever their Value.
        /// </summary>
        public override object Key
        {
            get
            {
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
            // Assigns SortOrder to itself, so it stays zero.
            this.SortOrder = this.SortOrder;
        }

        public override bool Equals(object obj)
        {
            var option = obj as FormOptionSelectableItem;
            if (option != null)
            {
                // Compares the keys as objects, so this is reference equality on the DisplayName
                // strings.
                return option.Key == this.Key;
            }

            return base.Equals(obj);
        }
    }
}
