// Stand-in for CommunityToolkit.Maui.Markup's grid helpers: Rows/Columns.Define build real
// RowDefinitions/ColumnDefinitions, and Row/Column/RowSpan/ColumnSpan set Grid's attached values.
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace CommunityToolkit.Maui.Markup
{
    public static class GridRowsColumns
    {
        public static GridLength Auto => GridLength.Auto;
        public static GridLength Star => GridLength.Star;
        public static GridLength Stars(double value) => new GridLength(value, GridUnitType.Star);

        public static class Rows
        {
            public static RowDefinitionCollection Define(params GridLength[] heights)
            {
                var rows = new RowDefinitionCollection();
                foreach (var height in heights)
                    rows.Add(new RowDefinition { Height = height });
                return rows;
            }

            /// <summary>Rows named by an enum: each row goes at the index its enum value gives.</summary>
            public static RowDefinitionCollection Define(params (Enum name, GridLength height)[] rows)
                => Define(rows.OrderBy(row => System.Convert.ToInt32(row.name)).Select(row => row.height).ToArray());
        }

        public static class Columns
        {
            public static ColumnDefinitionCollection Define(params GridLength[] widths)
            {
                var columns = new ColumnDefinitionCollection();
                foreach (var width in widths)
                    columns.Add(new ColumnDefinition { Width = width });
                return columns;
            }

            /// <summary>
            /// This stub only sorts the enum values: with values 0 and 2, the widths land at
            /// indices 0 and 1. The toolkit throws ArgumentException unless the values, in the
            /// order given, run 0, 1, 2 and so on; the row overload above works the same way.
            /// </summary>
            public static ColumnDefinitionCollection Define(params (Enum name, GridLength width)[] columns)
                => Define(columns.OrderBy(column => System.Convert.ToInt32(column.name)).Select(column => column.width).ToArray());
        }
    }

    public static class ViewInGridExtensions
    {
        public static TBindable Row<TBindable>(this TBindable bindable, int row) where TBindable : BindableObject
        {
            bindable.SetValue(Grid.RowProperty, row);
            return bindable;
        }

        public static TBindable Row<TBindable>(this TBindable bindable, int row, int span) where TBindable : BindableObject
            => bindable.Row(row).RowSpan(span);

        public static TBindable Row<TBindable, TEnum>(this TBindable bindable, TEnum row) where TBindable : BindableObject where TEnum : Enum
            => bindable.Row(System.Convert.ToInt32(row));

        public static TBindable RowSpan<TBindable>(this TBindable bindable, int span) where TBindable : BindableObject
        {
            bindable.SetValue(Grid.RowSpanProperty, span);
            return bindable;
        }

        public static TBindable Column<TBindable>(this TBindable bindable, int column) where TBindable : BindableObject
        {
            bindable.SetValue(Grid.ColumnProperty, column);
            return bindable;
        }

        public static TBindable Column<TBindable>(this TBindable bindable, int column, int span) where TBindable : BindableObject
            => bindable.Column(column).ColumnSpan(span);

        public static TBindable Column<TBindable, TEnum>(this TBindable bindable, TEnum column) where TBindable : BindableObject where TEnum : Enum
            => bindable.Column(System.Convert.ToInt32(column));

        public static TBindable ColumnSpan<TBindable>(this TBindable bindable, int span) where TBindable : BindableObject
        {
            bindable.SetValue(Grid.ColumnSpanProperty, span);
            return bindable;
        }
    }
}
