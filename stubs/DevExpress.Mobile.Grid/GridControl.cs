// Stand-in for DevExpress.Mobile.Grid.v18.2 (DevExpress.Mobile.DataGrid), which NuGet does not serve:
// only the members that the app's pages use. GridControl draws, in a Xamarin.Forms Grid of Labels, a
// header of the columns' captions and one row per item of ItemsSource, each cell formatted by its
// column's DisplayFormat. The other members are kept as values.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Data;
using Xamarin.Forms;

namespace DevExpress.Mobile.DataGrid
{
    [ContentProperty(nameof(Columns))]
    public class GridControl : ContentView
    {
        object itemsSource;

        public GridControl()
        {
            Columns.CollectionChanged += (sender, e) => Fill();
        }

        public ObservableCollection<GridColumn> Columns { get; } = new ObservableCollection<GridColumn>();
        public object ItemsSource { get { return itemsSource; } set { itemsSource = value; Fill(); } }
        /// <summary>
        /// AllowSort through ColumnHeadersHeight are only stored here and change nothing drawn,
        /// whereas the DevExpress grid applies them to sorting, the column menu, widths, editing
        /// and heights.
        /// </summary>
        public bool AllowSort { get; set; }
        public bool IsColumnMenuEnabled { get; set; }
        public bool ColumnsAutoWidth { get; set; }
        public bool IsReadOnly { get; set; }
        public int RowHeight { get; set; }
        public int ColumnHeadersHeight { get; set; }

        void Fill()
        {
            var grid = new Grid();
            for (int c = 0; c < Columns.Count; c++)
                grid.Children.Add(new Label { Text = Columns[c].Caption }, c, 0);
            int row = 1;
            foreach (object item in (itemsSource as DataTable)?.Rows ?? itemsSource as IEnumerable ?? new object[0])
            {
                for (int c = 0; c < Columns.Count; c++)
                    grid.Children.Add(new Label { Text = Columns[c].Format(item) }, c, row);
                row++;
            }
            Content = grid;
        }
    }

    public abstract class GridColumn
    {
        public string FieldName { get; set; }
        public string Caption { get; set; }
        public string DisplayFormat { get; set; }
        public TextAlignment ContentAlignment { get; set; }
        public double Width { get; set; }

        internal string Format(object item)
        {
            object value = item is DataRow row ? row[FieldName] : item.GetType().GetProperty(FieldName)?.GetValue(item);
            return value is IFormattable formattable && !string.IsNullOrEmpty(DisplayFormat)
                ? formattable.ToString(DisplayFormat, null)
                : value?.ToString();
        }
    }

    public class TextColumn : GridColumn { }
    public class NumberColumn : GridColumn { }
    public class DateColumn : GridColumn { }

    public class XpfDarkGrayThemeKey<T>
    {
        public string DarkGrayTheme { get; set; }
    }
}

namespace DevExpress.Mobile.DataGrid.Theme
{
    public static class ThemeManager
    {
        /// <summary>
        /// Setting ThemeName only stores the text here; the DevExpress ThemeManager switches the
        /// grids' theme with it.
        /// </summary>
        public static string ThemeName { get; set; }
    }

    public class XpfDarkGrayThemeKeyExtension { }
}
