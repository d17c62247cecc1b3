/*
 * Supplies the tree nodes for a cut-plane list. UICutPlaneCategory groups planes either as custom
 * volumes or by the axis they cut along, and UICutPlaneItem wraps one plane with its checked
 * state. Add refreshes each plane's name, sorts the items by name with NaturalComparer and
 * replaces the category's contents.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using IXRARIX.VisualAnalysis.Management;
using IXRARIX.VisualAnalysis.Graphics;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.Data;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Interfaces;
using IXRARIX.Data.UI;

using static IXRARIX.Core.Utility.StringHelpers;

namespace IXRARIX.VisualAnalysis.Controls
{
    public class UICutPlaneCategory : TreeViewItemBase
    {
        public UICutPlaneCategory(string name, bool isCustom, Cartesian direction, bool expand = true)
        {
            mItems = new System.Collections.ObjectModel.ObservableCollection<UICutPlaneItem>();
            mName = name;
            mIsCustom = isCustom;
            mDirection = direction;
            IsExpanded = expand;
        }

        public void Reset()
        {
            mItems.Clear();
        }

        public string Name
        {
            get { return mName; }
        }

        public bool IsCustom { get { return mIsCustom; } }

        public Cartesian Direction { get { return mDirection; } }

        public string Image
        {
            get
            {
                if (mIsCustom)
                    return "/VisualAnalysis;component/Resources/cut-volume.png";

                // Each axis maps to the icon of the plane normal to it: X shows the YZ plane, Y
                // the ZX plane and Z the XY plane, and any other value uses the YZ icon. Custom
                // categories always show the volume icon.
                switch (mDirection)
                {   case Cartesian.X:   return "/VisualAnalysis;component/Resources/cut-plane-yz.png";
                    case Cartesian.Y:   return "/VisualAnalysis;component/Resources/cut-plane-zx.png";
                    case Cartesian.Z:   return "/VisualAnalysis;component/Resources/cut-plane-xy.png";
                    default:            return "/VisualAnalysis;component/Resources/cut-plane-yz.png";
                }
            }
        }

        public System.Collections.ObjectModel.ObservableCollection<UICutPlaneItem> CutPlaneItems { get { return mItems; } }

        /// <summary>
        /// Each tuple pairs a plane with its initial checked state. Names are refreshed before the
        /// items are built, so the sort uses current names.
        /// </summary>
        public void Add(IReadOnlyList<Tuple<ICutPlane, bool>> cutPlanes)
        {
            List<UICutPlaneItem> items = new List<UICutPlaneItem>();

            foreach (var cutPlane in cutPlanes)
            {
                cutPlane.Item1.UpdateName();

                UICutPlaneItem item = new UICutPlaneItem(cutPlane.Item1, this, cutPlane.Item2);
                items.Add(item);
            }

            // The names are sorted on their own and the items are then looked up by name, which
            // orders the items without needing a comparer for the item type.
            NaturalComparer comparer = new NaturalComparer();
            List<string> names = items.Select(c => c.Name).ToList();
            names.Sort(comparer);

            // The previous contents are discarded, so Add replaces the list instead of appending
            // to it.
            mItems.Clear();
            foreach (string s in names)
            {
                // Items are matched back to names by the first equal name not yet added, so planes
                // that share a name each appear once.
                int index = items.FindIndex(it => it.Name == s);
                mItems.Add(items[index]);
                items.RemoveAt(index);
            }
        }

        string mName;
        bool mIsCustom;
        Cartesian mDirection;
        System.Collections.ObjectModel.ObservableCollection<UICutPlaneItem> mItems;
    }

    /// <summary>
    /// Takes its icon from the parent category and shows a delete control only under a custom
    /// category.
    /// </summary>
    public class UICutPlaneItem : TreeViewItemBase
    {
        public UICutPlaneItem(ICutPlane cutPlane, UICutPlaneCategory parent, bool isIncluded)
        {
            mCutPlane = cutPlane;
            mParent = parent;
            mIsIncluded = isIncluded;
        }

        public string Name => mCutPlane.Name;

        public string Image => mParent.Image;

        public Visibility DeleteVisibility => mParent.IsCustom ? Visibility.Visible : Visibility.Collapsed;

        /// <summary>
        /// Setting IsChecked changes only this item's flag; the wrapped plane is not touched here.
        /// </summary>
        public bool IsChecked { get { return mIsIncluded; } set { mIsIncluded = value; } }

        public ICutPlane CutPlane { get { return mCutPlane; } }

        ICutPlane mCutPlane;
        UICutPlaneCategory mParent;
        bool mIsIncluded;    
    }
}
