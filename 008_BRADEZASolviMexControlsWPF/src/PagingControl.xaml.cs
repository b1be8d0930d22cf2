/*
 * Splits a bound collection into pages inside a WPF user control. Source replacement, changes in
 * an observable source, page-size selection, the navigation buttons and edits to the page box all
 * end in Navigate. Navigate copies the source into the `items` list and recomputes TotalItems and
 * TotalPages from the selected page size. It then chooses and clamps the page number and refills
 * ItemsResults with that page's slice through GetRecordsBy. Navigation from a source change waits
 * until the control is loaded. On Loaded, SetDefaultValues replaces ItemsResults and selects a
 * page size, which produces the first page.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace BRADEZA.SolviMex.Controls.WPF
{
    public partial class PagingControl : UserControl
    {
        /// <summary>
        /// The default ObservableCollection in this metadata is one instance shared by every
        /// PagingControl until a control assigns its own, which SetDefaultValues does on Loaded.
        /// </summary>
        public static readonly DependencyProperty ItemsResultProperty = DependencyProperty.Register(nameof(ItemsResults), typeof(ObservableCollection<Object>), typeof(PagingControl), new PropertyMetadata(new ObservableCollection<Object>()));
        public static readonly DependencyProperty PageProperty = DependencyProperty.Register(nameof(Page), typeof(uint), typeof(PagingControl), new PropertyMetadata((uint)0));
        public static readonly DependencyProperty TotalPagesProperty = DependencyProperty.Register(nameof(TotalPages), typeof(uint), typeof(PagingControl));
        private static readonly DependencyProperty TotalItemsProperty = DependencyProperty.Register(nameof(TotalItems), typeof(uint), typeof(PagingControl));
        public static readonly DependencyProperty PageSizesProperty = DependencyProperty.Register(nameof(PageSizes), typeof(ObservableCollection<UInt32>), typeof(PagingControl), new PropertyMetadata(new ObservableCollection<UInt32>()));
        public static readonly DependencyProperty FilterTagProperty = DependencyProperty.Register(nameof(FilterTag), typeof(Object), typeof(PagingControl));
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(nameof(ItemsSource), typeof(IEnumerable), typeof(PagingControl), new PropertyMetadata(new PropertyChangedCallback(OnItemsSourcePropertyChanged)));
        ObservableCollection<object> t = new ObservableCollection<object>();
        List<Object> items = new List<object>();
        public PagingControl()
        {


            InitializeComponent();
            // Each control gets its own page sizes instead of the list shared by the default value.
            SetValue(PageSizesProperty, new ObservableCollection<UInt32>());
            (Content as FrameworkElement).DataContext = this;
            // The root content's bindings resolve against this control's own properties rather
            // than an inherited data context.
            this.Loaded += PaggingControl_Loaded;

        }

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        private static void OnItemsSourcePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender is PagingControl)
            {
                ((PagingControl)sender).OnItemsSourceChanged((IEnumerable)e.OldValue, (IEnumerable)e.NewValue);
            }
        }

        /// <summary>
        /// Moves the CollectionChanged subscription from the old source to the new one, so only the
        /// current source triggers re-paging. Sources that don't implement INotifyCollectionChanged
        /// are paged only when Navigate runs for another reason.
        /// </summary>
        private void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            var oldValueINotifyCollectionChanged = oldValue as INotifyCollectionChanged;
            if (null != oldValueINotifyCollectionChanged)
            {
                oldValueINotifyCollectionChanged.CollectionChanged -= newValueINotifyCollectionChanged_CollectionChanged;
            }
            var newValueINotifyCollectionChanged = newValue as INotifyCollectionChanged;
            if (null != newValueINotifyCollectionChanged)
            {
                newValueINotifyCollectionChanged.CollectionChanged += newValueINotifyCollectionChanged_CollectionChanged;
            }
            // Before load, the combo box has no page size selected yet, and SetDefaultValues
            // performs the first navigation.
            if (IsLoaded)
            {
                Navigate(PageChanges.Current);
            }
        }

        private void newValueINotifyCollectionChanged_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Navigate(PageChanges.Current);
        }

        public Object FilterTag
        {
            get { return GetValue(FilterTagProperty); }
            set { SetValue(FilterTagProperty, value); }
        }

        public ObservableCollection<Object> ItemsResults
        {
            get
            {
                return GetValue(ItemsResultProperty) as ObservableCollection<Object>;
            }
            set
            {
                SetValue(ItemsResultProperty, value);
            }
        }

     
        public UInt32 Page
        {
            get { return (UInt32)GetValue(PageProperty); }
            set
            {
                SetValue(PageProperty, value);
            }
        }

        public ObservableCollection<UInt32> PageSizes
        {
            get
            {
                return GetValue(PageSizesProperty) as ObservableCollection<UInt32>;
            }
        }

        public UInt32 TotalPages
        {
            get { return (UInt32)GetValue(TotalPagesProperty); }
            protected set
            {
                SetValue(TotalPagesProperty, value);
            }
        }

        ~PagingControl()
        {
            UnregisterEvents();
        }

        private void BtnFirstPage_Click(object sender, RoutedEventArgs e)
        {
            Navigate(PageChanges.First);
        }

        private void BtnLastPage_Click(object sender, RoutedEventArgs e)
        {
            Navigate(PageChanges.Last);
        }

        private void btnNextPage_Click(object sender, RoutedEventArgs e)
        {
            Navigate(PageChanges.Next);
        }

        private void btnPreviousPage_Click(object sender, RoutedEventArgs e)
        {
            Navigate(PageChanges.Previous);
        }
        private void cmbPageSizes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Navigate(PageChanges.Current);
        }
        private void PaggingControl_Loaded(object sender, RoutedEventArgs e)
        {
            SetDefaultValues();
        }

        private void txtPage_LostFocus(object sender, RoutedEventArgs e)
        {
            Navigate(PageChanges.Current);
        }
        private void Navigate(PageChanges change)
        {
            var matchingRecords = 0u;
            var pageSize = 0u;
            if (ItemsSource != null)
            {
                // Takes a list copy so pages can be sliced by index; GetRecordsBy reads this copy,
                // not ItemsSource.
                items = ItemsSource.Cast<object>().ToList();
            }

            matchingRecords = (uint)items.Count;

            TotalItems = matchingRecords;
            var ps = 0u;
            // The page size comes from the selected item's text. If nothing is selected or the
            // text isn't a whole number, pageSize stays 0 and is replaced below by the item count,
            // giving a single page that holds every item.
            if (cbPageSize.SelectedItem != null && UInt32.TryParse(cbPageSize.SelectedItem.ToString(), out ps))
            {
                pageSize = ps;
            }
            if (pageSize == 0)
            {
                pageSize = matchingRecords;
            }

            // With no items, the result is cleared and both counters are set to 1. The ceiling
            // division is skipped here, so a page size of 0 never reaches it.
            if (matchingRecords == 0)
            {

                ItemsResults.Clear();
                TotalPages = 1;
                Page = 1;
            }
            else
            {

                // Ceiling division: 23 items with page size 10 gives 2 + 1 = 3 pages; 20 items
                // gives exactly 2.
                TotalPages = ((uint)matchingRecords / pageSize) + (uint)(matchingRecords % pageSize == 0 ? 0 : 1);

            }

            uint newCurPageNum = 1;

            switch (change)
            {
                case PageChanges.First:
                    // Already on page 1: returns early, so ItemsResults is not rebuilt even when
                    // the item count or page size just changed.
                    if (Page == 1)
                        return;
                    else
                    {
                        newCurPageNum = 1;
                    }
                    break;
                case PageChanges.Previous:
                    // Clamps the previous page into 1..TotalPages: from page 3 of 5 this gives 2,
                    // and from page 1 the result stays 1.
                    newCurPageNum = Page - 1 > TotalPages ? TotalPages : (Page - 1 < 1 ? 1 : Page - 1);
                    break;
                case PageChanges.Current:
                    // Re-applies the current page within range, for example after the source
                    // shrinks: page 4 with only 2 pages left becomes 2, and page 0 becomes 1.
                    newCurPageNum = Page > TotalPages ? TotalPages : (Page < 1 ? 1 : Page);
                    break;
                case PageChanges.Next:
                    // Stops at the last page: from page 5 of 5 this stays 5.
                    newCurPageNum = Page + 1 > TotalPages ? TotalPages : (Page + 1);
                    break;
                case PageChanges.Last:
                    // Like First, returns early without refreshing the results when already on the
                    // last page.
                    if (Page == TotalPages)
                        return;
                    else
                        newCurPageNum = TotalPages;
                    break;
            }
            // Zero-based offset of the page: page 3 with size 10 starts at index 20, and
            // GetRecordsBy then returns items 20 onward, up to 10 of them.
            var startingIndex = ((newCurPageNum - 1) * pageSize);
            Page = newCurPageNum;
            ItemsResults.Clear();
            // Clearing and re-adding in place keeps the same collection instance, so bindings to
            // ItemsResults see the changes through collection notifications.
            foreach (var item in GetRecordsBy(startingIndex, pageSize, FilterTag))
            {
                ItemsResults.Add(item);
            }

        }

        public ICollection<object> GetRecordsBy(uint StartingIndex, uint NumberOfRecords, object FilterTag)
        {
            // Returns an empty list when the offset is at or past the end. Otherwise it copies at
            // most NumberOfRecords items, stopping early on a short last page: with 23 items,
            // offset 20 and size 10, it returns 3.
            if (StartingIndex >= items.Count) return new List<object>();
            List<object> lt = new List<object>();
            for (int i = (int)StartingIndex; i < items.Count && i< StartingIndex + NumberOfRecords; i++)
            {
                lt.Add(items[i]);
            }
            return lt;
        }

        public UInt32 TotalItems
        {
            get
            {
                return (uint)GetValue(TotalItemsProperty);
            }
            set
            {
                SetValue(TotalItemsProperty, value);
            }
        }

        private void SetDefaultValues()
        {
            // Gives this control its own results collection instead of the one shared through the
            // property's default metadata.
            ItemsResults = new ObservableCollection<object>();
            this.cbPageSize.IsEditable = false;
            // Choosing index 1 when it is already selected raises no SelectionChanged event, so
            // Navigate is called directly. In the other branch, the index change is expected to
            // reach cmbPageSizes_SelectionChanged, which performs the navigation.
            if (cbPageSize.SelectedIndex == 1)
                Navigate(PageChanges.Current);
            else
                cbPageSize.SelectedIndex = 1;
        }

        private void UnregisterEvents()
        {
           btnFirst.Click -= BtnFirstPage_Click;
           btnPrevious.Click -= btnPreviousPage_Click;
           btnNext.Click -= btnNextPage_Click;
           btnLast.Click -= BtnLastPage_Click;
           lPagina.KeyDown -= lPagina_KeyDown;
           cbPageSize.SelectionChanged -= cmbPageSizes_SelectionChanged;
        }

        private void lPagina_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                var textBox = sender as TextBox;
                UInt32 pageNumber = Page;
                // Text that doesn't parse leaves Page as it was. Navigate then clamps whatever was
                // typed, so entering 9 with 5 pages lands on page 5 and entering 0 lands on page
                // 1.
                if(UInt32.TryParse(textBox.Text, out pageNumber))
                {
                    this.Page = pageNumber;
                }
                
                Navigate(PageChanges.Current);
                // Selecting the text lets the next page number be typed straight over the current
                // one.
                textBox.SelectAll();
            }
        }
    }
}
