using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace IXRARIX.UI.Dialogs
{
    /// <summary>
    /// Base class makes type checking easier with some
    /// generic methods.
    /// </summary>
    public abstract partial class DatabaseTree : UserControl, INotifyPropertyChanged
    {
        protected DatabaseTree()
        {
            // DataContext is set before InitializeComponent so the TreeCategories binding resolves
            // against this control.
            DataContext = this;
            InitializeComponent();
            // Keeps the selection highlighted in light sky blue when the tree loses focus.
            Resources.Add(SystemColors.InactiveSelectionHighlightBrushKey, Brushes.LightSkyBlue);
        }

        private void TreeViewSelectedItemChanged(object sender, RoutedEventArgs e)
        {
            var tvi = sender as TreeViewItem;
            if (tvi != null)
            {
                tvi.BringIntoView();
                // Selected bubbles to ancestor TreeViewItems. Marking it handled stops each parent
                // from also scrolling itself into view.
                e.Handled = true;
            }
        }

        protected abstract void SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e);


        /// <summary>
        /// Interface
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string info)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(info));
        }
    }
    /// <summary>
    /// A generic tree that accepts objects that have ICategory as a base.
    /// The subclass does the work of associating the tree structure and subclassing
    /// any other classes we need required to specialize nodes 
    /// (e.g. DescriptiveMaterial needs a Color for the tree node).
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public abstract class DatabaseTree<T> : DatabaseTree where T : class, ICategory
    {
        /// <summary>
        /// Allow a derived class set behavior of selection change.
        /// </summary>
        protected Action<T> mOnCategoryChanged = s => { };
            
        
        /// <summary>
        /// Enumerable of nodes for top level in tree.
        /// </summary>
        public IEnumerable<T> TreeCategories { get; protected set; }

        /// <summary>
        /// Current selected category.
        /// </summary>
        public T SelectedCategory { get; protected set; }


        protected DatabaseTree(IEnumerable<T> treeCategories)
        {
            TreeCategories = treeCategories;
            // The base constructor has already bound ItemsSource, so this notification makes the
            // tree pick up the categories.
            OnPropertyChanged("TreeCategories");
        }

        public void SetChangeDelegate(Action<T> onCategoryChanged)
        {
            // onCategoryChanged must not be null, because SelectedItemChanged calls it without a
            // check.
            mOnCategoryChanged = onCategoryChanged;
        }

        /// <summary>
        /// React to the tree selection change.
        /// </summary>
        protected override void SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // The reference check keeps the callback from firing again for an item that is already
            // selected.
            if (!ReferenceEquals(SelectedCategory, Tree.SelectedItem))
            {
                // An item that is not a T yields null, and the callback then receives null.
                SelectedCategory = Tree.SelectedItem as T;
                mOnCategoryChanged(SelectedCategory);
            }
        }
    }
}
