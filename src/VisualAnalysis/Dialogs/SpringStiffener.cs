/*
 * Holds a stiffness change for a set of springs: a multiplier, a linear increment for
 * translational springs, and a rotational increment for rotational springs. These are edited in a
 * property inspector. Visible hides an increment when no spring of its kind is in the set. IsValid
 * rejects a zero factor paired with a zero increment for any kind present. The spring list is kept
 * by reference and only read in this class.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using IXRARIX.Data;
using IXRARIX.Data.Management;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;
using IXRARIX.Core.Engineering;

namespace IXRARIX.VisualAnalysis.Dialogs
{
  public class SpringStiffener : UIObject
  {
    /// <summary>
    /// Starts as a no-change adjustment: factor 1 and both increments 0.
    /// </summary>
    public SpringStiffener(List<Spring> springs)
    {
      Debugging.AssertObject(springs, "Springs passed to SpringStiffener");

      mSprings = springs;

      mFactor = 1.0;
      mAxialIncrement = 0.0;
      mRotationalIncrement = 0.0;
    }

    /// <summary>
    /// Hidden from the inspector; the dialog reads it to pass the springs on to the controller.
    /// </summary>
    [Browsable(false)]
    public IEnumerable<Spring> Springs
    {
      get { return mSprings; }
    }

    [Category("Adjust Stiffness")]
    [Description("The factor to multiply the spring stiffness by.")]
    [DisplayName("Multiply by:")]
    [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
    public double Factor
    {
      get { return mFactor; }
      set
      {
        if (mFactor != value)
        {
          mFactor = value;
        }
      }
    }

    [Category("Adjust Stiffness")]
    [Description("An incremental stiffness to add to all selected linear springs.")]
    [DisplayName("Axial increase/decrease:")]
    [Units(ETUnit.LINEAR_FORCE_UNIT)]
    public double AxialIncrement
    {
      get { return mAxialIncrement; }
      set
      {
        if (mAxialIncrement != value)
        {
          mAxialIncrement = value;
        }
      }
    }

    [Category("Adjust Stiffness")]
    [Description("An incremental stiffness to add to all selected rotational springs.")]
    [DisplayName("Rotational increase/decrease:")]
    [Units(ETUnit.ROTATIONAL_STIFFNESS_UNIT)]
    public double RotationalIncrement
    {
      get { return mRotationalIncrement; }
      set
      {
        if (mRotationalIncrement != value)
        {
          mRotationalIncrement = value;
        }
      }
    }

    /// <summary>
    /// Each increment shows only if at least one spring of the matching degree of freedom is in the
    /// set.
    /// </summary>
    override public bool Visible(string propertyName, string categoryName)
    {
      if (propertyName == "AxialIncrement")
      {
        return mSprings.Any(s => s.SpringType == DOFType.Translation);
      }

      if (propertyName == "RotationalIncrement")
      {
        return mSprings.Any(s => s.SpringType == DOFType.Rotation);
      }

      return base.Visible(propertyName, categoryName);
    }

    /// <summary>
    /// Returns the first error message, or null when the settings are valid. For example, factor 0
    /// with axial increment 0 fails if any translational spring is present. The same values pass
    /// when every spring is rotational and the rotational increment is 5. A zero factor with a
    /// non-zero increment is accepted.
    /// </summary>
    public string IsValid()
    {
      if (DoubleUtility.IsZero(Factor) && DoubleUtility.IsZero(AxialIncrement))
      {
        if (mSprings.Any(s => s.SpringType == DOFType.Translation))
        {
          return "Linear spring factor and increment values cannot both be zero";
        }
      }

      if (DoubleUtility.IsZero(Factor) && DoubleUtility.IsZero(RotationalIncrement))
      {
        if (mSprings.Any(s => s.SpringType == DOFType.Rotation))
        {
          return "Rotational spring factor and increment values cannot both be zero";
        }
      }

      return null;
    }

    private double mFactor;
    private double mAxialIncrement;
    private double mRotationalIncrement;
    private List<Spring> mSprings;
  }
}
