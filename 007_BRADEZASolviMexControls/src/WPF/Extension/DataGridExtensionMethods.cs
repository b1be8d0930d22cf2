/*
 * Makes a WPF DataGrid resize its columns whenever its row containers change, once it has loaded
 * and gone idle. It can first shrink every column to its content, then widen the columns that
 * share a named size group to the widest among them. EnableExtendedLayout must be called before
 * the grid loads. Each Loaded event schedules InstallExtendedLayoutHandler, which hooks the layout
 * handler to ItemsChanged, runs it once and unhooks it on Unloaded. The handler reads attached
 * properties from DataGridLayoutBehavior and does nothing unless both the layout and enabled flags
 * are true.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

using BRADEZA.SolviMex.Controls.WPF.Behavior;

namespace BRADEZA.SolviMex.Controls.WPF.Extension
{
    public static class DataGridExtensionMethods
    {
        /// <summary>
        /// Depth-first search that tests each child before its subtree and returns the first match
        /// of the requested type, or null if there is none.
        /// </summary>
        private static childItem FindVisualChild<childItem>(DependencyObject obj) where childItem : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                if (child != null && child is childItem)
                {
                    return (childItem)child;
                }
                else
                {
                    childItem childOfChild = FindVisualChild<childItem>(child);
                    if (childOfChild != null)
                    {
                        return childOfChild;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Forcing every column to one pixel and running layout before switching back to Auto lets
        /// each column re-measure from a minimal width, so it can end narrower than before.
        /// </summary>
        private static void ShrinkColumnsToFit(DataGrid dataGrid)
        {
            for (int i=0; i<dataGrid.Columns.Count; ++i)
				dataGrid.Columns[i].Width = new DataGridLength(1.0);
			dataGrid.UpdateLayout();
			for (int i=0; i<dataGrid.Columns.Count; ++i)
                dataGrid.Columns[i].Width = new DataGridLength(1.0, DataGridLengthUnitType.Auto);
            dataGrid.UpdateLayout();
        }

        private static void InstallExtendedLayoutHandler(this DataGrid dataGrid)
        {
            EventHandler handler = (object sender, EventArgs e) =>
            {
                if (DataGridLayoutBehavior.GetDataGridLayout(dataGrid) != true)
                    return;
                if (DataGridLayoutBehavior.GetEnabled(dataGrid) != true)
                    return;

                if (DataGridLayoutBehavior.GetShrinkColumnsToFit(dataGrid) == true)
                    ShrinkColumnsToFit(dataGrid);

                // columnWidths holds each column's ActualWidth by column index, and each group
                // name maps to the indices of its columns in column order.
                List<double> columnWidths = new List<double>();
                Dictionary<string, List<int>> columnSharedSizeGroups = new Dictionary<string, List<int>>();

                for (int i = 0; i < dataGrid.Columns.Count; ++i)
                {
                    string group = DataGridLayoutBehavior.GetSharedSizeGroup(dataGrid.Columns[i]);
                    if (!String.IsNullOrEmpty(group))
                    {
                        if (!columnSharedSizeGroups.ContainsKey(group))
                            columnSharedSizeGroups[group] = new List<int>();
                        columnSharedSizeGroups[group].Add(i);
                    }
                    columnWidths.Add(dataGrid.Columns[i].ActualWidth);
                }

                if (columnSharedSizeGroups.Count > 0)
                {
                    // Only rows whose containers exist are visited, since ContainerFromItem
                    // returns null for items without a generated row.
                    foreach (var item in dataGrid.Items)
                    {
                        if (dataGrid.ItemContainerGenerator.ContainerFromItem(item) is DataGridRow row)
                        {
                            var presenter = DataGridExtensionMethods.FindVisualChild<DataGridCellsPresenter>(row);
                            if (presenter != null)
                            {
                                for (int i = 0; i < dataGrid.Columns.Count; ++i)
                                {
                                    if (presenter.ItemContainerGenerator.ContainerFromIndex(i) is DataGridCell cell)
                                    {
                                        if (columnWidths[i] < cell.Column.ActualWidth)
                                            columnWidths[i] = cell.Column.ActualWidth;
                                    }
                                }
                            }
                        }
                    }
                    foreach (var pair in columnSharedSizeGroups)
                    {
                        double maxWidth = 0;
                        // Groups with a single column are left alone. For example, group A with
                        // columns 0 and 2 at 80 and 120 sets both columns to 120.
                        if (pair.Value.Count > 1)
                        {
                            foreach (int i in pair.Value)
                                maxWidth = Math.Max(maxWidth, columnWidths[i]);
                            foreach (int i in pair.Value)
                                dataGrid.Columns[i].Width = maxWidth;
                        }
                    }
                }
                dataGrid.UpdateLayout();
            };
            // Wraps the same handler so it matches the ItemsChanged signature.
            ItemsChangedEventHandler itemsChanged = new ItemsChangedEventHandler(handler);
            dataGrid.ItemContainerGenerator.ItemsChanged += itemsChanged;
            // Detached on unload; the next Loaded installs it again.
            RoutedEventHandler unloaded = null;
            unloaded = (object s, RoutedEventArgs args) =>
            {
                dataGrid.ItemContainerGenerator.ItemsChanged -= itemsChanged;
                dataGrid.Unloaded -= unloaded;
            };
            dataGrid.Unloaded += unloaded;
            // Runs the layout once right away, passing null event arguments, which the handler
            // never reads.
            handler(dataGrid, null);
        }

        public static void EnableExtendedLayout(this DataGrid dataGrid)
        {
            // Subscribing after the grid has loaded would miss the current Loaded event, so the
            // assert fails in that case.
            Trace.Assert(!dataGrid.IsLoaded);

            dataGrid.Loaded += delegate
            {
                // ContextIdle delays the install until pending layout and rendering are done, so
                // the columns already have real ActualWidth values.
                dataGrid.Dispatcher.BeginInvoke(new Action(() =>
                {
                    InstallExtendedLayoutHandler(dataGrid);
                }), DispatcherPriority.ContextIdle);
            };
        }
    }
}
