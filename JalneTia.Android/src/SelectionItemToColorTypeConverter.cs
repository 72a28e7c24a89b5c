/*
 * Turns a selection flag into the highlight colour of one fixed selection item.
 */
using System;

namespace JalneTia
{
	public class SelectionItemToColorTypeConverter : ITypeConverter
	{
		ISelectionItem _selectionItem;

		public SelectionItemToColorTypeConverter(ISelectionItem selectionItem)
		{
			_selectionItem = selectionItem;
		}

		public object Convert (object value)
		{
			// Convert.ToBoolean treats null as false.
			if (!System.Convert.ToBoolean(value))
			{
				return null; // this will cause the binding to use default colors.
			}

			return ColorHelper.FromColorAsInt(_selectionItem.HighlightColour);
		}

		/// <summary>
		/// One-way only: any binding that writes back through this converter throws.
		/// </summary>
		public object ConvertBack (object value)
		{
			throw new NotSupportedException ();
		}
	}
}
