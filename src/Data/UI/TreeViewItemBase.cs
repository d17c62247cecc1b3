using System.ComponentModel;

namespace IXRARIX.Data.UI
{
    /// <summary>
    /// Base of the data items shown in a tree view: it carries the node's expanded state, which the
    /// tree binds two-way, and tells the view when a property changes.
    /// </summary>
    public class TreeViewItemBase : INotifyPropertyChanged
    {
        /// <summary>
        /// Whether the node is open in the tree.
        /// </summary>
        public bool IsExpanded
        {
            get { return mIsExpanded; }
            set
            {
                if (value != mIsExpanded)
                {
                    mIsExpanded = value;
                    NotifyPropertyChanged(nameof(IsExpanded));
                }
            }
        }

        /// <summary>
        /// After the node's children were rebuilt, opens or closes it as asked, or with null gives the
        /// tree back the state the node had before (the rebuilt tree items start closed).
        /// </summary>
        public void RestoreExpandedState(bool? expand)
        {
            if (expand.HasValue)
                mIsExpanded = expand.Value;
            NotifyPropertyChanged(nameof(IsExpanded));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Tells the view that the named property changed.
        /// </summary>
        public void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        bool mIsExpanded;
    }
}
