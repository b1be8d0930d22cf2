/*
 * Registers the attached properties of the extended DataGrid layout and their get and set
 * accessors. Only DataGridLayout has a change callback, and it calls EnableExtendedLayout on the
 * grid. Enabled and ShrinkColumnsToFit are set on the DataGrid, and SharedSizeGroup is set on each
 * column; this class only stores and returns those three values.
 */
using System.Windows;
using System.Windows.Controls;
using BRADEZA.SolviMex.Controls.WPF.Extension;

namespace BRADEZA.SolviMex.Controls.WPF.Behavior
{
    /// <summary>
    /// Attached properties of the extended DataGrid layout: columns that share the width of their size group,
    /// optionally shrunk to their content first. Setting DataGridLayout to true in XAML installs the layout.
    /// </summary>
    public static class DataGridLayoutBehavior
    {
        /// <summary>
        /// Defaults to false, so a grid gets the extended layout only where XAML or code sets this
        /// to true. Setting true twice runs the callback once, because WPF calls it only when the
        /// value changes.
        /// </summary>
        public static readonly DependencyProperty DataGridLayoutProperty = DependencyProperty.RegisterAttached(
            "DataGridLayout", typeof(bool), typeof(DataGridLayoutBehavior), new PropertyMetadata(false, OnDataGridLayoutChanged));

        /// <summary>
        /// Defaults to true, unlike the other two flags.
        /// </summary>
        public static readonly DependencyProperty EnabledProperty = DependencyProperty.RegisterAttached(
            "Enabled", typeof(bool), typeof(DataGridLayoutBehavior), new PropertyMetadata(true));

        /// <summary>
        /// Defaults to false, so columns are not shrunk to their content unless this is set.
        /// </summary>
        public static readonly DependencyProperty ShrinkColumnsToFitProperty = DependencyProperty.RegisterAttached(
            "ShrinkColumnsToFit", typeof(bool), typeof(DataGridLayoutBehavior), new PropertyMetadata(false));

        /// <summary>
        /// Null by default, so a column belongs to no size group until one is named.
        /// </summary>
        public static readonly DependencyProperty SharedSizeGroupProperty = DependencyProperty.RegisterAttached(
            "SharedSizeGroup", typeof(string), typeof(DataGridLayoutBehavior), new PropertyMetadata(null));

        public static bool GetDataGridLayout(DataGrid dataGrid) => (bool)dataGrid.GetValue(DataGridLayoutProperty);

        public static void SetDataGridLayout(DataGrid dataGrid, bool value) => dataGrid.SetValue(DataGridLayoutProperty, value);

        public static bool GetEnabled(DataGrid dataGrid) => (bool)dataGrid.GetValue(EnabledProperty);

        public static void SetEnabled(DataGrid dataGrid, bool value) => dataGrid.SetValue(EnabledProperty, value);

        public static bool GetShrinkColumnsToFit(DataGrid dataGrid) => (bool)dataGrid.GetValue(ShrinkColumnsToFitProperty);

        public static void SetShrinkColumnsToFit(DataGrid dataGrid, bool value) => dataGrid.SetValue(ShrinkColumnsToFitProperty, value);

        /// <summary>
        /// Typed to DataGridColumn, so XAML sets it on a column element, for example a
        /// DataGridTextColumn, not on the grid.
        /// </summary>
        public static string GetSharedSizeGroup(DataGridColumn column) => (string)column.GetValue(SharedSizeGroupProperty);

        public static void SetSharedSizeGroup(DataGridColumn column, string value) => column.SetValue(SharedSizeGroupProperty, value);

        private static void OnDataGridLayoutChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Installs the layout only on a change to true while the grid is not yet loaded, as
            // when XAML sets it. A change to false, or to true after loading, does nothing here.
            if (d is DataGrid dataGrid && (bool)e.NewValue && !dataGrid.IsLoaded)
            {
                dataGrid.EnableExtendedLayout();
            }
        }
    }
}
