/*
 * Builds a property-inspector view of the member results selected in the visible result case,
 * skipping mode-shape and influence-line cases. TryConstruct and the refresh override gather
 * wrappers through the same static query. InspectorItems merges every selected member into one
 * combined displacement, force and stress summary and lists its properties. It adds an
 * offset-query section only when exactly one member is selected.
 */
using System.Collections.Generic;
using System.Linq;

using IXRARIX.Core.Engineering.Results;
using IXRARIX.VisualAnalysis.Data.Results;
using IXRARIX.VisualAnalysis.Management;
using IXRARIX.VisualAnalysis.Management.ViewModels;

namespace IXRARIX.VisualAnalysis.Inspectors
{
  public class MemberResultInspector : ResultInspector<UIMemberResult>
  {
    public static MemberResultInspector TryConstruct()
    {
      var uiMemberResults = GetUIMemberResults();
      // Returns null rather than an empty inspector, so callers must check the result before using
      // it.
      return uiMemberResults.Any() ? new MemberResultInspector(uiMemberResults) : null;
    }

    private static IEnumerable<UIMemberResult> GetUIMemberResults()
    {
      var resultCase = VAResultFilter.Filter.VisibleResultCase;
      return VA.Controller.IsProjectOpen && resultCase != null && resultCase.ResultCaseType != FEA.ResultCaseType.ModeShape && resultCase.ResultCaseType != FEA.ResultCaseType.InfluenceLine
        ? resultCase.MemberResults.Where(d => d.IsSelected).Select(d => new UIMemberResult(d)).ToList()
        : Enumerable.Empty<UIMemberResult>();
    }

    public MemberResultInspector(UIMemberResult uiMemberResult) : base(uiMemberResult) { }

    public MemberResultInspector(IEnumerable<UIMemberResult> uiMemberResults) : base(uiMemberResults) { }

    protected override IEnumerable<UIMemberResult> GetUIObjects() { return GetUIMemberResults(); }

    protected override System.Collections.Generic.List<IXRARIX.Data.IXRARIXPropertyInfo> InspectorItems()
    {
      var items = new List<IXRARIX.Data.IXRARIXPropertyInfo>();
      if (mObjects.Count > 0)
      {
        foreach (var uiMemberResult in mObjects)
        {
          // Each wrapper gets this inspector's category-invalidation callback, so it can signal
          // when its categories need rebuilding.
          uiMemberResult.CategoriesInvalid = OnCategoriesInvalid;
        }

        var combinedResult = new UIMemberResult(new MemberDisplacementSummary(mObjects.Select(o => o.Displacement.DisplacementResults)),
          new MemberForceSummary(mObjects.Select(o => o.Force.Results)), new MemberStressSummary(mObjects.Select(o => o.Stress.Results)),
          mObjects.Count == 1 ? mObjects[0].MemberName : string.Join(", ", mObjects.Select(o => o.MemberName)));
        foreach (var info in combinedResult.BrowsableProperties())
          items.Add(info);

        if (mObjects.Count == 1)
        {
          // Its callback passes the chosen value to Refresh; it is built only for a single
          // selection.
          var resultAtOffset = new ResultAtOffset(x => Refresh(x));
          items.AddRange(resultAtOffset.BrowsableProperties());
        }
      }
      return items;
    }
  }
}
