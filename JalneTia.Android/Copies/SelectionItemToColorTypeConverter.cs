/*
 * One-way binding converter that turns a selected flag into the highlight colour of one fixed
 * ISelectionItem, or null when not selected.
 */
using System;
using Android.Graphics.Drawables;
using Android.Runtime;

namespace JalneTia
{
  public class SelectionItemToColorTypeConverter : ITypeConverter
  {
    private ISelectionItem _selectionItem;

    public SelectionItemToColorTypeConverter(ISelectionItem selectionItem)
    {
      this._selectionItem = selectionItem;
    }

    public object Convert(object value)
    {
      // False or null gives null, meaning no highlight, because System.Convert.ToBoolean treats
      // null as false.
      if (!System.Convert.ToBoolean(value))
      {
        return null;
      }

      return ColorHelper.FromColorAsInt(this._selectionItem.HighlightColour);
    }

    public object ConvertBack(object value)
    {
      // Reverse conversion is not supported, so the binding must be one way.
      throw new NotSupportedException();
    }
  }
}
