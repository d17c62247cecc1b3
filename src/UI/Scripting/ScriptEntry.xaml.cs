/*
 * Represents one console line: either an editable prompt marked ">>" that passes its text to a
 * callback on Return, or a read-only result line. Freeze makes a prompt read-only and drops its
 * callback. SetText loads recalled history with the caret at the end.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IXRARIX.UI.Scripting
{
    /// <summary>
    /// Interaction logic for ScriptEntry.xaml
    /// </summary>
    public partial class ScriptEntry : UserControl
    {
        Action<string> mOnEnter;

        bool mHasLoaded;

        public ScriptEntry(Action<string> onEnter)
        {
            //This is necessary so that the scrollviewer it is embedded
            //within can determine where the bottom of this control is
            //for autoscrolling
            Loaded += ScriptEntry_Loaded;

            InitializeComponent();

            mOnEnter = onEnter;

            mMargin.Text = ">>";

            mText.KeyDown += MText_KeyDown;
        }
        public ScriptEntry(string text)
        {
            InitializeComponent();

            mOnEnter = null;

            mMargin.Text = "";

            mText.Text = text;
            mText.IsReadOnly = true;
            mText.Margin = new Thickness(0, 5, 0, 5);
        }

        public void Freeze()
        {
            mOnEnter = null;
            mText.IsReadOnly = true;
        }

        private void ScriptEntry_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again when the control re-enters the visual tree; this guard stops a
            // later load from wiping typed text.
            if (mHasLoaded) return;
            mHasLoaded = true;
            
            try
            {               
                // ContextIdle priority defers clearing and focusing until pending layout and input
                // work is done. Any exception from it is discarded.
                Dispatcher.Invoke(DoInDispatcher, System.Windows.Threading.DispatcherPriority.ContextIdle);
            }
            catch (Exception)
            {

            }
        }
        void DoInDispatcher()
        {
            mText.Text = "";
            mText.Select(0, 0);
            mText.Focus();
        }
        private void MText_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Frozen prompts and result lines have a null callback, so Return does nothing
                // there.
                if (mOnEnter != null) mOnEnter(mText.Text);
            }
        }

        public void SetText(string txt)
        {
            mText.Text = txt;
            mText.CaretIndex = mText.Text.Length;
        }
    }
}
