/*
 * Gives validation runs a messenger with no user interface. Change messages go to MessageEvent
 * subscribers; status, busy and stream calls do nothing; key queries report false. Any call that
 * would need an answer from a user throws instead.
 */
using System;
using System.IO;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.Data.Management;
using IXRARIX.Data.Preferences;
using IXRARIX.VisualAnalysis.Data;

namespace IXRARIX.VisualAnalysis.Validation
{
  public class VAValidationUI : IMessageBroadcaster<Change>, IMessenger
  {
    /// <summary>
    /// Holds the single instance; the private constructor keeps callers from creating others.
    /// </summary>
    public static VAValidationUI Instance { get; } = new VAValidationUI();

    public event EventHandler<Change> MessageEvent;

    private VAValidationUI()
    {
    }

    public void BroadcastChangeMessage(Change change)
    {
      // The null-conditional call makes a broadcast with no subscribers do nothing.
      MessageEvent?.Invoke(this,change);
    }

    public void BroadcastFailure(string message)
    {
    }

    public void BroadcastMessage(string format, params object[] args)
    {
    }

    public void BroadcastBusy(bool expectBusy)
    {
    }

    public void BroadcastReady()
    {
    }

    /// <summary>
    /// Reports no modifier key, so code that checks keys always takes the unmodified path here.
    /// </summary>
    public bool IsControlKeyDown => false;

    public bool IsShiftKeyDown => false;

    public void ReadUI(BinaryReader stream)
    {
    }

    public void WriteUI(BinaryWriter stream)
    {
    }

    public void ShowPreferencesUI(UserPreferences prefs, UserPreferences settings)
    {
      // Throwing stops the script at this point, because no user is present to answer.
      throw new IXRARIXException(Msg("ShowPreferencesUI"));
    }

    public bool AskQuestion(string format, params object[] args)
    {
      throw new IXRARIXException(Msg("AskQuestion"));
    }

    public int? AskMultipleChoice(string question, string[] options)
    {
      throw new IXRARIXException(Msg("AskMultipleChoice"));
    }

    public bool IsVisibleForDelete(BaseData dataItem)
    {
      throw new IXRARIXException(Msg("IsVisibleForDelete"));
    }

    private string Msg(string funcName)
    {
      // For example, Msg("AskQuestion") gives "Shouldn't call AskQuestion during validation."
      return $"Shouldn't call {funcName} during validation.";
    }
  }
}
