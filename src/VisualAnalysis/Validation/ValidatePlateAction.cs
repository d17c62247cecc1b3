/*
 * Implements the ValPlate and GetPlate commands, which read a plate analysis result or a design
 * check value and then compare or store it. The token count picks the form. Seven tokens give a
 * plate, result case, result type, location, plane and value. Five tokens give a plate or point,
 * unity check, intermediate value name and value. Four tokens give a plate or point, unity check
 * and value. The design forms first try token 1 as a plate name and otherwise parse it as a point.
 * Result type, location and plane tokens are looked up in maps built by GetMap.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Design.Plates.Results;
using IXRARIX.Design.Results;
using IXRARIX.UI.Validation;
using IXRARIX.VisualAnalysis.Data.Results;
using IXRARIX.VisualAnalysis.Data.Structure;
using VA = IXRARIX.VisualAnalysis.Management.VA;
using static IXRARIX.VisualAnalysis.Management.VA;
using static IXRARIX.Core.Utility.FunctionalExtensions;

namespace IXRARIX.VisualAnalysis.Validation
{
  public class ValidatePlateAction : BaseDesignAction
  {
    // General plate results
    private readonly ImmutableDictionary<string, PlateDisplacement> DisplacementOptionsMap
      = GetMap<PlateDisplacement>();

    /// <summary>
    /// These maps are instance fields, so each action object builds its own.
    /// GetSinglePlateResultValue tests them in declaration order.
    /// </summary>
    private readonly ImmutableDictionary<string, PlateLocalForce> LocalForceOptionsMap
      = GetMap<PlateLocalForce>();

    private readonly ImmutableDictionary<string, PlateLocalStress> LocalStressOptionsMap
      = GetMap<PlateLocalStress>();

    private readonly ImmutableDictionary<string, PlatePrincipalStress> PrincipalStressOptionsMap
      = GetMap<PlatePrincipalStress>();

    private readonly ImmutableDictionary<string, PlateGlobalForce> GlobalForceOptionsMap
      = GetMap<PlateGlobalForce>();

    private readonly ImmutableDictionary<string, PlateGlobalStress> GlobalStressOptionsMap
      = GetMap<PlateGlobalStress>();

    private readonly ImmutableDictionary<string, PlanarLocation> LocationOptionsMap
      = GetMap<PlanarLocation>();

    /// <summary>
    /// Static, and extended with the short aliases mid, top and bot. Add throws if GetMap already
    /// maps one of these keys to a different plane, and that would fail type initialization.
    /// </summary>
    private static readonly ImmutableDictionary<string, PlatePlane> PlaneOptionsMap
      = GetMap<PlatePlane>()
      .Add("mid", PlatePlane.MidPlane)
      .Add("top", PlatePlane.TopPlane)
      .Add("bot", PlatePlane.BottomPlane);

    /// <summary>
    /// False gives "ValPlate", which compares the value with the expected one; true gives
    /// "GetPlate", which stores it in a variable.
    /// </summary>
    public ValidatePlateAction(bool get)
      : base(get ? "GetPlate" : "ValPlate")
    {
    }

    protected override string Validate(IReadOnlyList<string> tokens)
    {
      // Dispatches on the token count alone. For example, a seven-token line goes to the analysis
      // form; any count other than 7, 5 or 4 fails.
      switch (tokens.Count)
      {
        case 7:
          return ValidateAnalysisResult(tokens);

        case 5:
          return ValidateDesignDetail(tokens);

        case 4:
          return ValidateDesign(tokens);

        default:
          return Fail("The Validate Plate Command could not recognize the input string.  Check the syntax.");
      }
    }

    private string ValidateAnalysisResult(IReadOnlyList<string> tokens)
    {
      // check #_1
      string fail = CheckNumberOfTokens(tokens, 7);
      if (!string.IsNullOrEmpty(fail))
      {
        return fail;
      }

      // check #_2
      bool? store = CheckTrueFalseInput(tokens[0], "ValPlate", "GetPlate");
      if (!store.HasValue)
      {
        return Fail("Unrecognized command in Validate Plate Command.");
      }

      // check #_3
      Plate plate = ObjectByName<Plate>(tokens[1]);
      if (plate == null)
      {
        return Fail("Unable to locate the plate '" + tokens[1] + "' in the project.");
      }

      // check #_4
      ResultCase resultCase = GetResultCase(tokens[2]);
      if (resultCase == null)
      {
        return Fail("Unable to locate the result case '" + tokens[2] + "' in the project.");
      }

      // check #_5
      fail = CheckSingleInputToken(tokens[3], PlateResultTypeOptions);
      if (!string.IsNullOrEmpty(fail))
      {
        return Fail(fail);
      }

      fail = CheckSingleInputToken(tokens[4], LocationOptionsMap.Keys);
      if (!string.IsNullOrEmpty(fail))
      {
        return Fail(fail);
      }

      fail = CheckSingleInputToken(tokens[5], PlaneOptionsMap.Keys);
      if (!string.IsNullOrEmpty(fail))
      {
        return Fail(fail);
      }

      // check #_6
      var location = LocationOptionsMap[tokens[4]];

      var plane = PlaneOptionsMap[tokens[5]];

      // GetResult may give null. GetSinglePlateResultValue then returns null, so a missing result
      // and an unmatched type end in the same failure message.
      PlateResult plateResult = GetResult<PlateResult>(resultCase, plate);
      double? result = GetSinglePlateResultValue(tokens[3], plateResult, location, plane);
      if (!result.HasValue)
      {
        return Fail("Could not find plate results for " + plate.Name + ", " + resultCase.FullName + ", and " + tokens[3] + ".");
      }
      return ValidateOrStore(tokens[6], store.Value, result.Value);
    }

    private string ValidateDesignDetail(IReadOnlyList<string> tokens)
    {
      string fail = CheckNumberOfTokens(tokens, 5);
      if (!string.IsNullOrEmpty(fail))
      {
        return fail;
      }
      // If token 1 names an existing plate, the plate path is taken; any other text is treated as
      // a point.
      return ObjectByName<Plate>(tokens[1]) == null
        ? ValidateDesignDetailWithPoint(tokens)
        : ValidateDesignDetailWithPlate(tokens);
    }

    private string ValidateDesignDetailWithPlate(IReadOnlyList<string> tokens)
    {
      bool? store = CheckTrueFalseInput(tokens[0], "ValPlate", "GetPlate");
      if (!store.HasValue)
      {
        return Fail("Unrecognized command in Validate Plate Command.");
      }

      Plate plate = ObjectByName<Plate>(tokens[1]);
      if (plate == null)
      {
        return Fail("Unable to locate the plate '" + tokens[1] + "' in the project.");
      }

      string fail = CheckUnityTokenForError(tokens[2]);
      if (!string.IsNullOrEmpty(fail))
      {
        return fail;
      }

      CheckResult checkResult = GetSingleCheckResult(plate, tokens[2]);
      double? intermediateValue = GetIntermediateValue(checkResult, tokens[3]);
      if (!intermediateValue.HasValue)
      {
        return Fail("Unable to located the intermediate value based on the given string token.");
      }

      return ValidateOrStore(tokens[4], store.Value, intermediateValue.Value);
    }

    private string ValidateDesignDetailWithPoint(IReadOnlyList<string> tokens)
    {
      bool? store = CheckTrueFalseInput(tokens[0], "ValPlate", "GetPlate");
      if (!store.HasValue)
      {
        return Fail("Unrecognized command in Validate Plate Command.");
      }

      string fail = CheckUnityTokenForError(tokens[2]);
      if (!string.IsNullOrEmpty(fail))
      {
        return fail;
      }

      // GetPoint reports a parse problem through fail instead of returning a null point.
      IPoint3D pt = GetPoint(tokens[1], out fail);
      if (!string.IsNullOrEmpty(fail))
      {
        return fail;
      }

      Plate plate;
      if (!GetSinglePlateFromPoint(pt, out plate))
      {
        return Fail("Unable to locate a single plate at that point.");
      }

      CheckResult checkResult = GetSingleCheckResult(plate, tokens[2]);
      double? intermediateValue = GetIntermediateValue(checkResult, tokens[3]);
      if (!intermediateValue.HasValue)
      {
        return Fail("Unable to located the intermediate value based on the given string token.");
      }
      return ValidateOrStore(tokens[4], store.Value, intermediateValue.Value);
    }

    private string ValidateDesign(IReadOnlyList<string> tokens)
    {
      string fail = CheckNumberOfTokens(tokens, 4);
      if (!string.IsNullOrEmpty(fail))
      {
        return fail;
      }

      return ObjectByName<Plate>(tokens[1]) == null
        ? ValidateDesignWithPoint(tokens)
        : ValidateDesignWithPlate(tokens);
    }

    private string ValidateDesignWithPlate(IReadOnlyList<string> tokens)
    {
      bool? store = CheckTrueFalseInput(tokens[0], "ValPlate", "GetPlate");
      if (!store.HasValue)
      {
        return Fail("Unrecognized command in Validate Plate Command.");
      }

      Plate plate = ObjectByName<Plate>(tokens[1]);
      if (plate == null)
      {
        return Fail("Unable to locate the plate '" + tokens[1] + "' in the project.");
      }

      string fail = CheckUnityTokenForError(tokens[2]);
      if (!string.IsNullOrEmpty(fail))
      {
        return fail;
      }

      // The null-conditional chain turns a missing plate check, worst check or unity into null,
      // and all three are reported as a single failure.
      double? unity = GetSingleCheckResult(plate, tokens[2])?.Unity?.Ratio;
      if (!unity.HasValue)
      {
        return Fail("Plate design checks are null.");
      }

      return ValidateOrStore(tokens[3], store.Value, unity.Value);
    }

    private string ValidateDesignWithPoint(IReadOnlyList<string> tokens)
    {
      bool? store = CheckTrueFalseInput(tokens[0], "ValPlate", "GetPlate");
      if (!store.HasValue)
      {
        return Fail("Unrecognized command in Validate Plate Command.");
      }

      string fail = CheckUnityTokenForError(tokens[2]);
      if (!string.IsNullOrEmpty(fail))
      {
        return fail;
      }

      IPoint3D pt = GetPoint(tokens[1], out fail);
      if (!string.IsNullOrEmpty(fail))
      {
        return fail;
      }

      Plate plate;
      if (!GetSinglePlateFromPoint(pt, out plate))
      {
        return Fail("Unable to locate a single plate at that point.");
      }

      double? unity = GetSingleCheckResult(plate, tokens[2])?.Unity?.Ratio;
      if (!unity.HasValue)
      {
        return Fail("Plate design checks are null.");
      }
      return ValidateOrStore(tokens[3], store.Value, unity.Value);
    }

    /// <summary>
    /// The first map that contains the token decides which accessor reads the value, so a key found
    /// in more than one map resolves to the earliest in the order tested. Displacement, force and
    /// bearing ignore the plane. Bearing is matched on the lowercased token, while the maps use
    /// their own key comparison.
    /// </summary>
    private double? GetSinglePlateResultValue(string token, PlateResult plateResult, PlanarLocation location = PlanarLocation.Centroid, PlatePlane plane = PlatePlane.MidPlane)
    {
      bool displacement = DisplacementOptionsMap.ContainsKey(token);
      bool localForce = LocalForceOptionsMap.ContainsKey(token);
      bool localStress = LocalStressOptionsMap.ContainsKey(token);
      bool principalStress = PrincipalStressOptionsMap.ContainsKey(token);
      bool globalForce = GlobalForceOptionsMap.ContainsKey(token);
      bool globalStress = GlobalStressOptionsMap.ContainsKey(token);
      bool bearingStress = BearingOptions.Contains(token.ToLower());

      // This is checked after the lookups, so a null result returns null whatever the token is.
      if (plateResult == null)
        return null;

      if (displacement)
        return plateResult.Displacement(DisplacementOptionsMap[token], location);

      if (localForce)
        return plateResult.Force(LocalForceOptionsMap[token], location);

      if (localStress)
        return plateResult.Stress(LocalStressOptionsMap[token], location, plane);

      if (principalStress)
        return plateResult.Stress(PrincipalStressOptionsMap[token], location, plane);

      if (globalForce)
        return plateResult.Force(GlobalForceOptionsMap[token], location);

      if (globalStress)
        return plateResult.Stress(GlobalStressOptionsMap[token], location, plane);

      if (bearingStress)
        return plateResult.BearingPressure(location);

      return null;
    }

    /// <summary>
    /// Only plates that have a design entry are searched, and each one is tested with
    /// IsPointContained.
    /// </summary>
    private static bool GetSinglePlateFromPoint(IPoint3D pt, out Plate plate)
    {
      return VA.Controller.Project.Design.DesignPlates
        .Select(p => p.Plate)
        .SingleOrFalse(p => p.IsPointContained(pt), out plate);
    }

    private CheckResult GetSingleCheckResult(Plate plate, string unityToken)
    {
      // After the Unity text is stripped, the bare word Unity, in any case, asks for the worst
      // check overall. Any other text is passed to WorstCheck to name the check.
      string token = StripUnityFromToken(unityToken);
      bool unity = string.Equals(token, "Unity", StringComparison.InvariantCultureIgnoreCase);

      return unity
        ? GetPlateCheck(plate)?.WorstCheck()
        : GetPlateCheck(plate)?.WorstCheck(token);
    }

    private static PlateCheck GetPlateCheck(Plate plate)
    {
      // Null when the plate has no design entry. The callers' null-conditional chains carry that
      // null through.
      return VA.Controller.Project.Design.DesignPlates
        .FirstOrDefault(p => p.Plate == plate)?.Check;
    }

    /// <summary>
    /// Rebuilt on every access. It is used only to check token 3 of the analysis form.
    /// </summary>
    private ImmutableList<string> PlateResultTypeOptions => ImmutableList<string>.Empty
      .AddRange(DisplacementOptionsMap.Keys)
      .AddRange(LocalForceOptionsMap.Keys)
      .AddRange(LocalStressOptionsMap.Keys)
      .AddRange(PrincipalStressOptionsMap.Keys)
      .AddRange(GlobalForceOptionsMap.Keys)
      .AddRange(GlobalStressOptionsMap.Keys)
      .AddRange(BearingOptions);

    /// <summary>
    /// Returns a new one-item list on each access.
    /// </summary>
    private static List<string> BearingOptions
    {
      get { return new List<string> {"bearing"}; }
    }
  }
}
