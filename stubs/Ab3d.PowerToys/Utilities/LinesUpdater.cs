// Part of the stand-in for the outside 3D toolkit (Ab3d.PowerToys), written from its callers: keeps the line
// visuals' camera-facing quads in step with the camera.
using System;
using System.Collections.Generic;
using System.Windows.Media;
using Ab3d.Visuals;

namespace Ab3d.Utilities
{
    /// <summary>
    /// Knows every line visual and rebuilds their quads when the camera or viewport that shows them has changed
    /// (checked once a frame, or at once through Refresh).
    /// </summary>
    public sealed class LinesUpdater
    {
        private static LinesUpdater mInstance;
        private readonly List<WeakReference<LineVisual3DBase>> mLines = new List<WeakReference<LineVisual3DBase>>();
        private bool mHooked;

        public static LinesUpdater Instance => mInstance ?? (mInstance = new LinesUpdater());

        private LinesUpdater()
        {
        }

        internal void Register(LineVisual3DBase line)
        {
            mLines.Add(new WeakReference<LineVisual3DBase>(line));
            if (!mHooked)
            {
                mHooked = true;
                CompositionTarget.Rendering += (s, e) => Refresh(false);
            }
        }

        /// <summary>Rebuilds the lines whose view has changed (all of them when forceUpdate).</summary>
        public void Refresh(bool forceUpdate)
        {
            for (int i = mLines.Count - 1; i >= 0; i--)
            {
                if (mLines[i].TryGetTarget(out LineVisual3DBase line))
                {
                    line.UpdateLines(forceUpdate);
                }
                else
                {
                    mLines.RemoveAt(i);
                }
            }
        }

        /// <summary>Drops the lines that no longer exist and forgets the views of the rest, so all are rebuilt.</summary>
        public void Reset()
        {
            mLines.RemoveAll(w => !w.TryGetTarget(out _));
            foreach (var w in mLines)
            {
                if (w.TryGetTarget(out LineVisual3DBase line)) { line.ResetView(); }
            }
        }
    }
}
