using System;
using NLog;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Application.Core.Desktop.Behaviors;

namespace Application.Core.Desktop.Controls
{
	/// <summary>
	/// ListView that can pin the name of the topmost visible group in a Label above the list and
	/// restyle its scroll bar. Template parts and settings are read only when Loaded fires.
	/// </summary>
	public class ExtendedListView : ListView
    {

		public static readonly DependencyProperty UseStickyHeadersProperty =
			DependencyProperty.Register("UseStickyHeaders", typeof(bool), typeof(ExtendedListView), new PropertyMetadata(false));

	    public static readonly DependencyProperty UseDefaultScrollBarProperty =
		    DependencyProperty.Register("UseDefaultScrollBar", typeof(bool), typeof(ExtendedListView), new PropertyMetadata(false));

		public static readonly DependencyProperty UseScrollBarProperty =
			DependencyProperty.Register("UseScrollBar", typeof(bool), typeof(ExtendedListView), new PropertyMetadata(true));

		private double _listviewHeaderHeight;
        private double _listviewSideMargin;

		private double _stickyHeaderHeight;
		public ScrollBar Scroll { get; private set; }
        public ScrollViewer ScrollViewer { get; private set; }

        public Label StickyHeader { get; private set; }
        public bool UseStickyHeaders { get => (bool)GetValue(UseStickyHeadersProperty); set => SetValue(UseStickyHeadersProperty, value); }
		public bool UseDefaultScrollBar { get => (bool)GetValue(UseDefaultScrollBarProperty); set => SetValue(UseDefaultScrollBarProperty, value); }
		public bool UseScrollBar { get => (bool)GetValue(UseScrollBarProperty); set => SetValue(UseScrollBarProperty, value); }

		public ExtendedListView()
        {
			Loaded += OnLoaded;
		}

	    private void OnLoaded(object sender, RoutedEventArgs e)
	    {
		    // The header Label is searched for in the parent's subtree, not in this list's
		    // template, so it has to sit beside the list in the same container.
		    StickyHeader = this.Parent.VisualDownwardSearch<Label>();

		    if (UseScrollBar)
		    {
			    Scroll = this.VisualDownwardSearch<ScrollBar>();
			    ScrollViewer = this.VisualDownwardSearch<ScrollViewer>();

			    if (ScrollViewer != null)
			    {
				    ScrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
				    ScrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
				    // Both branches apply the same fixed negative margin, which pulls the scroll
				    // viewer slightly past the list's edges.
				    ScrollViewer.Margin = new Thickness(-1.0, -3.0, -1.75, -1.0);
				    ScrollViewer.ScrollChanged += ScrollViewer_ScrollChanged;
			    }

			    // FindResource throws when a key is missing, so whichever key UseDefaultScrollBar
			    // selects must exist in application resources.
			    var scrollBarStyle = System.Windows.Application.Current.FindResource(UseDefaultScrollBar ? "ScrollBarDefault" : "ScrollBarWithoutWidth") as Style;

			    if (scrollBarStyle != null && Scroll != null)
			    {
				    Scroll.Style = scrollBarStyle;
			    }
			}
		    else
		    {
			    ScrollViewer = this.VisualDownwardSearch<ScrollViewer>();

			    if (ScrollViewer != null)
			    {
				    ScrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
				    ScrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
				    ScrollViewer.Margin = new Thickness(-1.0, -3.0, -1.75, -1.0);
			    }
			}

            // Sticky headers need both the flag and a Label. Without them the list keeps its own
            // margin.
            if (!UseStickyHeaders || StickyHeader == null) return;

            GetListViewMargins(this);

            var stickyMargin = StickyHeader.Margin;

            stickyMargin.Top = _listviewHeaderHeight;
            stickyMargin.Right = _listviewSideMargin;
            stickyMargin.Left = _listviewSideMargin;

            StickyHeader.Margin = stickyMargin;

            // ActualHeight is still 0 if the Label hasn't been measured yet, and 25.3 is used in
            // that case. The list is pushed down by this height so the header doesn't cover the
            // first row.
            _stickyHeaderHeight = StickyHeader.ActualHeight == 0 ? 25.3 : StickyHeader.ActualHeight;

            var listMargin = Margin;

            listMargin.Top = _stickyHeaderHeight;
			 
            Margin = listMargin;

			// Fills the header once, without waiting for the first scroll.
			UpdateFrozenGroupHeader(0);
        }

		private void ScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
	        if (UseStickyHeaders)
	        {
		        UpdateFrozenGroupHeader(e.VerticalOffset);
			}
        }

		private void UpdateFrozenGroupHeader(double position)
        {
            if (StickyHeader == null)
            {
                return;
            }

            try
            {
                if (HasItems)
                {
	                var item = GetFirstVisibleGroupItem(this);

	                if (item != null)
	                {
		                object content = item.Content;
		                // Group objects must expose a public Name property. Without one,
		                // GetProperty returns null, the call throws, and the catch below hides the
		                // header.
		                object header = content.GetType().GetProperty("Name").GetValue(content, null);

		                StickyHeader.Content = header;
		                StickyHeader.Margin = new Thickness(_listviewSideMargin, _listviewHeaderHeight, _listviewSideMargin, StickyHeader.Margin.Bottom);
	                }
	                else
	                {
		                // Nothing grouped lies under the probe point, so the header moves up to
		                // the list's top edge.
		                StickyHeader.Margin = new Thickness(_listviewSideMargin, -2.0, _listviewSideMargin, 0);
	                }

	                StickyHeader.Visibility = Visibility.Visible;
                }
                else
                {
                    StickyHeader.Visibility = Visibility.Hidden;
                }
            }
            catch (Exception exception)
            {
	            LogManager.GetCurrentClassLogger().Error(exception);

                StickyHeader.Visibility = Visibility.Hidden;
			}
        }

        private void GetListViewMargins(ListView listview)
        {
            if (listview.HasItems)
            {
                // Only the first item's container is checked. If it hasn't been generated yet, the
                // offsets keep their previous values, which are 0 on first load.
                var firstItem = listview.Items[0];
                var viewitem = listview.ItemContainerGenerator.ContainerFromItem(firstItem) as ListViewItem;

				if (viewitem != null)
                {
                    // Requires grouped items. With no GroupItem above the container, headers is
                    // null.
                    var headers = FindUpVisualTree<GroupItem>(viewitem);
                    var point = headers.TranslatePoint(new Point(0, 0), listview);

                    // A group found at (4, 30), for example, gives a header top of 28 and side
                    // margins of 4.
                    _listviewHeaderHeight = point.Y - 2.0;
                    _listviewSideMargin = point.X;
                }
            }
        }

        private GroupItem GetFirstVisibleGroupItem(ListView listview)
        {
	        // Probes 5 pixels right of and below the header line, inside the first visible row,
	        // then climbs to its GroupItem. A miss returns null.
	        return FindUpVisualTree<GroupItem>(VisualTreeHelper.HitTest(listview, new Point(5, _listviewHeaderHeight + 5))?.VisualHit);
	    }

        private static T FindUpVisualTree<T>(DependencyObject initial)
            where T : DependencyObject
        {
			var current = initial;

			// Matches the exact type only, so a subclass of T is passed over. A null start returns
			// null.
			while (current != null && current.GetType() != typeof(T))
            {
                current = VisualTreeHelper.GetParent(current);
			}

            return current as T;
        }
    }
}
