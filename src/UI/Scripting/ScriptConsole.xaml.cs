/*
 * Runs an interactive script console as a vertical stack of ScriptEntry controls in mPanel, where
 * the last entry is the editable prompt. A submitted line is recorded in history and either
 * handled here ("clear", "browse") or awaited through the script's Evaluate. After evaluation the
 * result is shown, every entry is frozen and a fresh prompt is appended. Up and Down recall
 * history into the prompt, Escape calls the script's Quit, and OnError and OnChange pass straight
 * to the script.
 */
using IXRARIX.Core.Utility;
using IXRARIX.Data.Management;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IXRARIX.UI.Scripting
{
    /// <summary>
    /// Interaction logic for ScriptConsole.xaml
    /// </summary>
    public partial class ScriptConsole : UserControl
    {
        readonly IScript mScript;

        readonly List<string> mHistory;

        /// <summary>
        /// After each command this is -1, meaning no history entry is shown. Index 0 is the newest
        /// entry, because commands are inserted at the front.
        /// </summary>
        int mHistoryIndex;

        public ScriptConsole(IScript script)
        {
            InitializeComponent();

            AddPrompt();            
            mScript = script;    
            
            KeyDown += ScriptConsole_KeyDown;
            PreviewKeyDown += ScriptConsole_PreviewKeyDown;            

            mHistory = new List<string>();
            mHistoryIndex = 0;            
        }

        public void OnError()
        {
            mScript.OnError();
        }
        public void OnChange(IChange change)
        {
            mScript.OnChange(change);
        }

        async void OnEnter(string newText)
        {
            // Blank input is ignored, and the prompt stays editable.
            if (string.IsNullOrWhiteSpace(newText)) return;           

            mHistory.Insert(0, newText);
            mHistoryIndex = -1;

            // Case-insensitive whole-string match: "Clear" matches, but " clear" does not because
            // the text is not trimmed.
            if (EquString(newText, "clear"))
            {
                mScript.Clear();
                mPanel.Children.Clear();
                mHistory.Clear();
                AddPrompt();
            }
            else
            {
                if (EquString(newText, "browse"))
                {
                    OpenFileDialog ofd = new OpenFileDialog();
                    ofd.Filter = "Script Files|*.csx;*.txt";
                    // A chosen file's path replaces the command text, so Evaluate receives the
                    // path. Cancelling returns with the current prompt still active, since nothing
                    // froze it.
                    if (ofd.ShowDialog() == true)
                    {
                        newText = ofd.FileName;
                        AddResult("Loaded: " + newText);
                    }
                    else return;
                }

                string text = await mScript.Evaluate(newText);
                Write(text);                
            }            
        }
        private void Write(string text)
        {
            if (!string.IsNullOrWhiteSpace(text))
            {
                AddResult(text);
            }

            FreezePrevious();
            AddPrompt();
        }
        private void AddResult(string text)
        {
            Add(new ScriptEntry(text));
        }
        private void AddPrompt()
        {
            Add(new ScriptEntry(OnEnter));
        }
        private void Add(ScriptEntry e)
        {
            mPanel.Children.Add(e);
        }
        private void FreezePrevious()
        {
            mPanel.Children.
                OfType<ScriptEntry>().
                TeeSequence(x => x.Freeze()).
               Execute();          
        }
        private void ScriptConsole_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                    {
                        mScript.Quit();
                    }
                    break;                
            }
        }
        /// <summary>
        /// The tunnelling PreviewKeyDown sees the arrows before the prompt's TextBox does; marking
        /// them handled keeps the caret from moving.
        /// </summary>
        private void ScriptConsole_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Up)
            {
                MoveThrough(+1, e);
            }
            else
            if (e.Key == Key.Down)
            {
                MoveThrough(-1, e);
            }
        }
        /// <summary>
        /// With history ["c","b","a"] and index -1, Up shows "c", a second Up shows "b", and Down
        /// returns to "c". Steps outside the list are ignored. The text goes into the last panel
        /// child, which is the current prompt.
        /// </summary>
        void MoveThrough(int delta, KeyEventArgs e)
        {
            int newIndex = mHistoryIndex + delta;

            if ((newIndex >= 0) & (newIndex < mHistory.Count))
            {
                mHistoryIndex = newIndex;

                ScriptEntry entry = mPanel.Children[mPanel.Children.Count - 1] as ScriptEntry;

                if (entry != null)
                {
                    entry.SetText(mHistory[mHistoryIndex]);
                    e.Handled = true;
                }
            }
        }
     
        private static bool EquString(string a, string b)
        {
            return string.Equals(a, b, StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
