/*
 * Supplies WPF cursors by name from a static cache that is filled on first use. Get calls
 * LoadResources while the cache is still null. LoadResources creates the dictionary and then calls
 * AddResource for each name, which builds a Cursor from embedded bytes. Every caller asking for a
 * name receives the same shared Cursor instance.
 */
using IXRARIX.Core.Utility;
using System.Collections.Generic;
using System.IO;
using System.Windows.Input;

namespace IXRARIX.VisualAnalysis
{
    public static class SmartCursors
    {
        // cache

        static Dictionary<string, Cursor> mCursors;

        public static Cursor Get(string cursorName)
        {
            Debugging.CheckCondition(!string.IsNullOrEmpty(cursorName));

            // load resources
            if (mCursors == null)
            {
                LoadResources();
            }
            Debugging.AssertCondition(mCursors.ContainsKey(cursorName), "cursor name is invalid or not in resources.");

            // Returns the cached instance, so repeated calls with one name yield one object
            // instead of rebuilding it from bytes.
            return mCursors[cursorName];
        }

        private static void LoadResources()
        {
            // The dictionary must exist before any AddResource call, because AddResource writes
            // straight into mCursors.
            mCursors = new Dictionary<string, Cursor>();
            AddResource("AreaCursor", Properties.Resources.AreaCursor);
            AddResource("CableCursor", Properties.Resources.CableCursor);
            AddResource("FloorCursor", Properties.Resources.NodeCursor);
            AddResource("FootingCursor", Properties.Resources.FootingCursor);
            AddResource("FrameCursor", Properties.Resources.FrameCursor);
            AddResource("GraphCursor", Properties.Resources.GraphCursor);
            AddResource("MemberCursor", Properties.Resources.MemberCursor);
            AddResource("MeshCursor", Properties.Resources.MeshCursor);
            AddResource("NodeCursor", Properties.Resources.NodeCursor);
            AddResource("PlateCursor", Properties.Resources.PlateCursor);
            AddResource("ReportCursor", Properties.Resources.ReportCursor);
            AddResource("RoofCursor", Properties.Resources.RoofCursor);
            AddResource("SpringCursor", Properties.Resources.SpringCursor);
            AddResource("TableCursor", Properties.Resources.TableCursor);
            AddResource("TrussCursor", Properties.Resources.TrussCursor);
            AddResource("WallCursor", Properties.Resources.WallCursor);
            AddResource("ZoomBoxCursor", Properties.Resources.ZoomBoxCursor);
            // Keys need not match resource names: this key is served by the DragNodeCursor bytes.
            AddResource("DraggingPointCursor", Properties.Resources.DragNodeCursor);
        }

        private static void AddResource(string name, byte[] resource)
        {
            Debugging.CheckCondition(resource != null);

            var cusor = new Cursor(new MemoryStream(resource));
            // Dictionary.Add throws ArgumentException if a name is registered twice, so each key
            // passed from LoadResources must be unique.
            mCursors.Add(name, cusor);
        }
    }
}
