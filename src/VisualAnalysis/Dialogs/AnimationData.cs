/*
 * Holds the animation settings edited in a property inspector: a delay between frames, a frame
 * count, and a choice between a user-set speed and real time. The constructor's two flags say
 * whether results carry real times and whether they are a time history. Together with the current
 * type, those flags decide through the Visible and IsPropertyReadOnly overrides which properties
 * appear and which can be edited.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using IXRARIX.Data;
using IXRARIX.Data.Management;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.VisualAnalysis.Dialogs
{
  public class AnimationData : UIObject
  {
    /// <summary>
    /// Starts at 5 frames, 250 ms between frames and a user-defined speed. The two result flags are
    /// set only here.
    /// </summary>
    public AnimationData(bool resultsHaveRealTimes, bool isTimeHistory)
    {
      mFrameCount = 5;
      mAnimationSpeed = 250;
      mHaveRealTimes = resultsHaveRealTimes;
      mIsTimeHistory = isTimeHistory;
      mType = AnimationType.UserSpeed;
    }

    [Category("Animation")]
    [Description("The speed in milliseconds between each frame of the animation.")]
    [DisplayName("Animation Speed")]
    [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
    public double AnimationSpeed
    {
      get { return mAnimationSpeed; }
      // The inspector supplies a double and the cast truncates it, so 250.9 is stored as 250.
      set { mAnimationSpeed = (int)value; }
    }

    [Category("Animation")]
    [Description("The number of frames to use in the animation.")]
    [DisplayName("Frame Count")]
    [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
    public double AnimationFrameCount
    {
      get { return mFrameCount; }
      // Truncated to a whole count the same way, so 5.7 frames is stored as 5.
      set { mFrameCount = (int)value; }
    }

    [Category("Animation")]
    [DisplayName("Type")]
    [Description("An incremental stiffness to add to all selected rotational springs.")]
    public AnimationType Type
    {
      get { return mType; }
      set { mType = value; }
    }

    /// <summary>
    /// Frame count is hidden for time-history results, and the speed only shows for a user-defined
    /// speed. The type selector only shows when results have real times; every other property falls
    /// back to the base rule.
    /// </summary>
    override public bool Visible(string propertyName, string categoryName)
    {
      if (propertyName == "AnimationFrameCount")
      {
        return !mIsTimeHistory;
      }
      else if (propertyName == "AnimationSpeed")
      {
        return mType == AnimationType.UserSpeed;
      }
      else if (propertyName == "Type")
      {
        return mHaveRealTimes;
      }

      return base.Visible(propertyName, categoryName);
    }

    override public IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
    {
      if (propertyName == "Type")
      {
        return mMap;
      }

      return base.EnumConverter(propertyName);
    }

    /// <summary>
    /// Frame count is locked for time-history results, and speed is locked when real time is
    /// chosen.
    /// </summary>
    override public bool IsPropertyReadOnly(string propertyName)
    {
      if (propertyName == "AnimationFrameCount")
      {
        return mIsTimeHistory;
      }
      else if (propertyName == "AnimationSpeed")
      {
        return mType == AnimationType.RealTime;
      }

      return base.IsPropertyReadOnly(propertyName);
    }

    public enum AnimationType
    {
      UserSpeed, RealTime
    }

    /// <summary>
    /// Maps the labels offered for the type selector to its enum values. EnumConverter returns it
    /// for the Type property only.
    /// </summary>
    public static Dictionary<string, Enum> mMap = new Dictionary<string, Enum>()
    {
      { "User Defined", AnimationType.UserSpeed }, { "Real Time", AnimationType.RealTime }
    };

    private int mAnimationSpeed;
    private int mFrameCount;
    private bool mIsTimeHistory;
    private bool mHaveRealTimes;
    private AnimationType mType;
  }
}
