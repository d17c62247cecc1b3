using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace IXRARIX.VisualAnalysis.Controls
{
    /// <summary>
    /// Lets the user reorder the items of a ListView by dragging them with the mouse. The ListView's
    /// ItemsSource must be an ObservableCollection of T. The manager hooks the list's Drop event when it
    /// is made, so handlers the owner adds later run after the item was moved and still see
    /// IsDragInProgress true.
    /// </summary>
    public class ListViewDragDropManager<T> where T : class
    {
        /// <summary>
        /// Starts managing the drags of a list.
        /// </summary>
        /// <param name="listView">The list whose items are dragged.</param>
        /// <param name="reorderOnDrop">Move the dragged item to where it is dropped.</param>
        /// <param name="autoScroll">Scroll the list while the mouse drags near its top or bottom edge.</param>
        public ListViewDragDropManager(ListView listView, bool reorderOnDrop, bool autoScroll = true)
        {
            mListView = listView;
            mReorderOnDrop = reorderOnDrop;
            mAutoScroll = autoScroll;

            mListView.AllowDrop = true;
            mListView.PreviewMouseLeftButtonDown += OnPreviewMouseLeftButtonDown;
            mListView.PreviewMouseMove += OnPreviewMouseMove;
            mListView.DragOver += OnDragOver;
            mListView.Drop += OnDrop;
        }

        /// <summary>
        /// True from the moment a drag of one of the list's items starts until the drop was handled.
        /// </summary>
        public bool IsDragInProgress { get; private set; }

        void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            mStartPoint = e.GetPosition(mListView);
            mDragIndex = IndexUnderPoint(mStartPoint);
        }

        void OnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (IsDragInProgress || e.LeftButton != MouseButtonState.Pressed || mDragIndex < 0)
                return;

            // a press on a check box or button inside the row is not a drag
            if (e.OriginalSource is DependencyObject d && FindAncestor<System.Windows.Controls.Primitives.ButtonBase>(d) != null)
                return;

            Point pt = e.GetPosition(mListView);
            if (Math.Abs(pt.X - mStartPoint.X) < SystemParameters.MinimumHorizontalDragDistance &&
                Math.Abs(pt.Y - mStartPoint.Y) < SystemParameters.MinimumVerticalDragDistance)
                return;

            var items = Items;
            if (items == null || mDragIndex >= items.Count)
                return;

            T item = items[mDragIndex];
            IsDragInProgress = true;
            try
            {
                // DoDragDrop returns after the drop (or cancel) was handled
                DragDrop.DoDragDrop(mListView, item, DragDropEffects.Move);
            }
            finally
            {
                IsDragInProgress = false;
                mDragIndex = -1;
            }
        }

        void OnDragOver(object sender, DragEventArgs e)
        {
            if (!IsDragInProgress)
                return;

            e.Effects = DragDropEffects.Move;

            if (mAutoScroll)
            {
                var sv = FindChild<ScrollViewer>(mListView);
                if (sv != null)
                {
                    Point pt = e.GetPosition(mListView);
                    const double edge = 10.0;
                    if (pt.Y < edge)
                        sv.LineUp();
                    else if (pt.Y > mListView.ActualHeight - edge)
                        sv.LineDown();
                }
            }
        }

        void OnDrop(object sender, DragEventArgs e)
        {
            if (!IsDragInProgress || !mReorderOnDrop)
                return;

            var items = Items;
            if (items == null || mDragIndex < 0 || mDragIndex >= items.Count)
            {
                e.Effects = DragDropEffects.None;
                return;
            }

            int target = IndexUnderPoint(e.GetPosition(mListView));
            if (target < 0)
                target = items.Count - 1; // dropped below the last item

            if (target != mDragIndex)
            {
                items.Move(mDragIndex, target);
                mListView.SelectedIndex = target;
            }

            e.Effects = DragDropEffects.Move;
        }

        ObservableCollection<T> Items
        {
            get { return mListView.ItemsSource as ObservableCollection<T>; }
        }

        /// <summary>
        /// The index of the item whose row holds the point (in list coordinates), or -1.
        /// </summary>
        int IndexUnderPoint(Point pt)
        {
            var hit = mListView.InputHitTest(pt) as DependencyObject;
            var container = hit == null ? null : FindAncestor<ListViewItem>(hit);
            if (container == null)
                return -1;
            return mListView.ItemContainerGenerator.IndexFromContainer(container);
        }

        static TAncestor FindAncestor<TAncestor>(DependencyObject d) where TAncestor : DependencyObject
        {
            while (d != null)
            {
                if (d is TAncestor a)
                    return a;
                d = d is Visual || d is System.Windows.Media.Media3D.Visual3D ? VisualTreeHelper.GetParent(d) : LogicalTreeHelper.GetParent(d);
            }
            return null;
        }

        static TChild FindChild<TChild>(DependencyObject d) where TChild : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(d); i++)
            {
                var child = VisualTreeHelper.GetChild(d, i);
                if (child is TChild c)
                    return c;
                var found = FindChild<TChild>(child);
                if (found != null)
                    return found;
            }
            return null;
        }

        ListView mListView;
        bool mReorderOnDrop;
        bool mAutoScroll;
        Point mStartPoint;
        int mDragIndex = -1;
    }
}
