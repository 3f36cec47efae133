/*
 * Keeps a DataGrid's sort order in step with the call-history settings. When the grid loads, the
 * stored column name and direction are read and applied. Each time the user sorts, the grid
 * scrolls to the top and the new column and direction are written back. Settings are resolved in a
 * fresh lifetime scope on each read and write, so nothing is cached in the behaviour.
 */
using Common.Concrete;
using Autofac;
using BLL.Abstract;
using BLL.Concrete;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Interactivity;

namespace GUI.Behaviours
{
    public class CallHistoryOrderBehavior : Behavior<DataGrid>
    {
        #region Override
        protected override void OnAttached()
        {
            AssociatedObject.Loaded += AssociatedObjectOnLoaded;
            AssociatedObject.Sorting += DataGrid_OnSorting;
        }

        private void AssociatedObjectOnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            using (var scope = IoC.Instance.BeginLifetimeScope())
            {
                var settingsHelper = scope.Resolve<ISettingsHelper>();

                // An empty or null stored name means no saved order, and the grid keeps its own
                // default. A null stored direction becomes Ascending, the enum's default value.
                if (!string.IsNullOrEmpty(settingsHelper.CallHistorySettings.DefaultSortColumnName))
                {
                    SetSorting(settingsHelper.CallHistorySettings.DefaultSortColumnName, settingsHelper.CallHistorySettings.Direction.GetValueOrDefault());
                }
            }
        }

        private void SetSorting(string columnName, ListSortDirection direction)
        {
            // The saved name is matched against SortMemberPath with case ignored, so "Date" finds
            // a column bound to "date". If no column matches, the grid is left untouched.
            DataGridColumn column = AssociatedObject.Columns.FirstOrDefault(x => string.Equals(columnName ,x.SortMemberPath, StringComparison.InvariantCultureIgnoreCase));

            if (column == null)
            {
                return;
            }

            // The sort descriptions are cleared first so that only one sort key is active.
            AssociatedObject.Items.SortDescriptions.Clear();
            AssociatedObject.Items.SortDescriptions.Add(new SortDescription(column.SortMemberPath, direction));

            // Every header's arrow is reset, so only the chosen column shows a direction.
            foreach (DataGridColumn col in AssociatedObject.Columns)
            {
                col.SortDirection = null;
            }

            column.SortDirection = direction;

            AssociatedObject.Items.Refresh();
        }

        protected override void OnDetaching()
        {
            AssociatedObject.Sorting -= DataGrid_OnSorting;
            AssociatedObject.Loaded -= AssociatedObjectOnLoaded;
        }
        #endregion Override

        #region Methods
        private static void DataGrid_OnSorting(object sender, DataGridSortingEventArgs e)
        {
            DataGrid dataGrid = sender as DataGrid;

            if (dataGrid == null)
            {
                return;
            }

            DataGrid_OnSorting(dataGrid, e);
        }

        private static void DataGrid_OnSorting(DataGrid dataGrid, DataGridSortingEventArgs e)
        {
            ScrollToTop(dataGrid);
            // The Sorting event is raised before the grid changes the column's direction, so
            // inverting the current direction gives the one being applied. Ascending becomes
            // Descending, and Descending becomes Ascending. A never-sorted column has null, which
            // Invert keeps as null, and GetValueOrDefault turns that into Ascending.
            SetOrderInSettings(e.Column.SortMemberPath, Invert(e.Column.SortDirection).GetValueOrDefault());
        }

        private static void SetOrderInSettings(string columnName, ListSortDirection direction)
        {
            using (var scope = IoC.Instance.BeginLifetimeScope())
            {
                var settingsHelper = scope.Resolve<ISettingsHelper>();

                settingsHelper.CallHistorySettings.DefaultSortColumnName = columnName;
                settingsHelper.CallHistorySettings.Direction = direction;
            }
        }

        /// <summary>
        /// This assumes the grid's first visual child is a Decorator that wraps a ScrollViewer. The
        /// null-conditional calls make it do nothing if the template differs.
        /// </summary>
        private static void ScrollToTop(DependencyObject dataGrid)
        {
            ((VisualTreeHelper.GetChild(dataGrid, 0) as Decorator)?.Child as ScrollViewer)?.ScrollToTop();
        }

        private static ListSortDirection? Invert(ListSortDirection? source)
        {
            if (source != null)
            {
                switch (source.Value)
                {
                    case ListSortDirection.Ascending:
                        return ListSortDirection.Descending;
                    case ListSortDirection.Descending:
                        return ListSortDirection.Ascending;
                    default:
                        // This is reached only for an integer cast to ListSortDirection that is
                        // neither of its two named values.
                        throw new ArgumentOutOfRangeException(nameof(source), source, null);
                }
            }
            return null;
        }
        #endregion Methods
    }
}
