// Stand-in for the outside docking library (ActiproSoftware.Windows.Controls.Docking), written from its callers:
// a tool window beside the documents.
using System;
using System.Windows;
using System.Windows.Controls;

namespace ActiproSoftware.Windows.Controls.Docking
{
    /// <summary>
    /// A tool window: docked it shows its content at its docked width; auto-hidden it folds to its
    /// header strip. Opening the fold (by its button or <see cref="Dock"/>) docks it again and
    /// raises <see cref="MadeVisible"/>.
    /// </summary>
    public class ToolWindow : DockingWindow
    {
        double mDockedWidth = double.NaN;
        bool mChanging;

        public ToolWindow()
        {
            IsExpanded = true;
            ExpandDirection = ExpandDirection.Left;
        }

        /// <summary>
        /// Raised when the window goes from hidden to shown.
        /// </summary>
        public event EventHandler MadeVisible;

        /// <summary>
        /// The width the window has while docked (its Width before it was last auto-hidden).
        /// </summary>
        public double DockedWidth
        {
            get => State == DockingWindowState.Docked ? Width : mDockedWidth;
            set
            {
                if (State == DockingWindowState.Docked)
                    Width = value;
                else
                    mDockedWidth = value;
            }
        }

        /// <summary>
        /// Docks the window: it opens at its docked width. Raises MadeVisible when it was hidden.
        /// </summary>
        public void Dock()
        {
            SetState(DockingWindowState.Docked);
        }

        /// <summary>
        /// Auto-hides the window: it folds to its header strip.
        /// </summary>
        public void AutoHide()
        {
            SetState(DockingWindowState.AutoHide);
        }

        /// <summary>
        /// Moves the window to a state and opens or folds it to match.
        /// </summary>
        internal void SetState(DockingWindowState state)
        {
            if (state == State && IsExpanded == (state == DockingWindowState.Docked))
                return;
            bool wasHidden = State != DockingWindowState.Docked;
            mChanging = true;
            try
            {
                if (state == DockingWindowState.Docked)
                {
                    State = state;
                    Width = mDockedWidth;
                    IsExpanded = true;
                }
                else
                {
                    if (State == DockingWindowState.Docked)
                        mDockedWidth = Width;
                    State = state;
                    Width = double.NaN;
                    IsExpanded = false;
                }
            }
            finally
            {
                mChanging = false;
            }
            if (wasHidden && state == DockingWindowState.Docked)
                MadeVisible?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The fold button docks the window.
        /// </summary>
        protected override void OnExpanded()
        {
            base.OnExpanded();
            if (!mChanging)
                SetState(DockingWindowState.Docked);
        }

        /// <summary>
        /// The fold button auto-hides the window.
        /// </summary>
        protected override void OnCollapsed()
        {
            base.OnCollapsed();
            if (!mChanging)
                SetState(DockingWindowState.AutoHide);
        }
    }
}
