// Stand-in for Silverlight's controls, its SDK's DataGrid and DataPager, the Toolkit's BusyIndicator and
// PagedCollectionView: they hold what the page sets on them, and the host shows it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;

namespace System.Windows.Controls
{
    /// <summary>
    /// Any source other than a PagedCollectionView throws here, and so does null. Silverlight's
    /// DataPager accepts any IEnumerable, and null too.
    /// </summary>
    public class ContentControl : FrameworkElement
    {
        public object Content { get; set; }
    }

    public class UserControl : ContentControl
    {
    }

    public class Label : ContentControl
    {
    }

    public class BusyIndicator : ContentControl
    {
        public bool IsBusy { get; set; }
    }

    public class Button : ContentControl
    {
        public event EventHandler<RoutedEventArgs> Click;

        public void OnClick()
        {
            this.Click?.Invoke(this, new RoutedEventArgs());
        }
    }

    public class Grid : FrameworkElement
    {
        public List<FrameworkElement> Children { get; } = new List<FrameworkElement>();
    }

    public class DataGrid : FrameworkElement
    {
        public List<DataGridTextColumn> Columns { get; } = new List<DataGridTextColumn>();

        public IEnumerable ItemsSource { get; set; }
    }

    public class DataGridTextColumn
    {
        public object Header { get; set; }

        public Binding Binding { get; set; }
    }

    public class DataPager : FrameworkElement
    {
        private PagedCollectionView source;

        public int PageSize { get; set; }

        /// <summary>
        /// The pager hands its page size to the view that it pages.
        /// </summary>
        public IEnumerable Source
        {
            get
            {
                return this.source;
            }
            set
            {
                this.source = (PagedCollectionView)value;
                this.source.PageSize = this.PageSize;
            }
        }

        public int PageIndex
        {
            get
            {
                return this.source.PageIndex;
            }
            set
            {
                this.source.MoveToPage(value);
            }
        }

        public int PageCount
        {
            get
            {
                return this.source.PageCount;
            }
        }
    }
}

namespace System.Windows.Data
{
    public class Binding
    {
        public Binding(string path)
        {
            this.Path = path;
        }

        public string Path { get; private set; }
    }

    /// <summary>
    /// Reads its source each time it is enumerated, so it follows a live collection as rows arrive.
    /// </summary>
    public sealed class PagedCollectionView : IEnumerable
    {
        private readonly IEnumerable source;

        public PagedCollectionView(IEnumerable source)
        {
            this.source = source;
        }

        public int PageSize { get; set; }

        public int PageIndex { get; private set; }

        public int PageCount
        {
            get
            {
                // A PageSize of 0 divides by zero here, and enumeration yields no rows. In
                // Silverlight's PagedCollectionView, a PageSize of 0 turns paging off.
                return Math.Max(1, (this.source.Cast<object>().Count() + this.PageSize - 1) / this.PageSize);
            }
        }

        public bool MoveToPage(int pageIndex)
        {
            if (pageIndex < 0 || pageIndex >= this.PageCount)
            {
                return false;
            }
            this.PageIndex = pageIndex;
            return true;
        }

        public IEnumerator GetEnumerator()
        {
            return this.source.Cast<object>().Skip(this.PageIndex * this.PageSize).Take(this.PageSize).GetEnumerator();
        }
    }
}
