/*
 * Builds the inspector rows for the node results selected in the visible result case. TryConstruct
 * gives an inspector only when at least one such result exists, and GetUIObjects re-runs the same
 * query to refresh the selection. InspectorItems folds every selected result's displacement,
 * rotation and reaction data into summaries. It wraps them in one synthetic UINodeResult whose
 * properties become the rows, then adds a list of node names and, for exactly two nodes, their
 * displaced distance.
 */
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Data;
using IXRARIX.VisualAnalysis.Data.Results;
using IXRARIX.VisualAnalysis.Management;
using IXRARIX.VisualAnalysis.Management.ViewModels;
using IXRARIX.VisualAnalysis.Inspectors;

namespace IXRARIX.VisualAnalysis.Inspectors;

public class NodeResultInspector : ResultInspector<UINodeResult>
{
	private ReadOnlyPropertyInfo mNodeDistance;

	/// <summary>
	/// Returns null when nothing is selected, so callers must handle a missing inspector.
	/// </summary>
	public static NodeResultInspector TryConstruct()
    {
        IEnumerable<UINodeResult> uiNodeResults = GetUINodeResults();
        if (uiNodeResults.Any())
        {
            return new NodeResultInspector(uiNodeResults);
        }
        return null;
    }

    /// <summary>
    /// Gives an empty sequence when no project is open or no result case is visible. ToList
    /// materialises the query so Any() and later enumeration don't re-run it.
    /// </summary>
    private static IEnumerable<UINodeResult> GetUINodeResults()
    {
        ResultCase rc = VAResultFilter.Filter.VisibleResultCase;
        if (VA.Controller.IsProjectOpen && rc != null)
        {
            return (from d in rc.NodeResults
                    where d.IsSelected
                    select new UINodeResult(d, rc.ResultCaseType)).ToList();
        }
        return Enumerable.Empty<UINodeResult>();
    }

    public NodeResultInspector(IEnumerable<UINodeResult> uiNodeResults)
        : base(uiNodeResults)
    {
        // The placeholder value is always replaced through UpdateValue before this row is added to
        // the list.
        mNodeDistance = new ReadOnlyPropertyInfo("NodeDistance", "Distance", "Distance between the displaced location of the selected nodes", "Displacements", "error");
    }

    protected override IEnumerable<UINodeResult> GetUIObjects()
    {
        return GetUINodeResults();
    }

    protected override List<IXRARIXPropertyInfo> InspectorItems()
    {
        List<IXRARIXPropertyInfo> list = new List<IXRARIXPropertyInfo>();
        ResultCase visibleResultCase = VAResultFilter.Filter.VisibleResultCase;
        if (mObjects.Count > 0 && visibleResultCase != null)
        {
            // With one node its own name is shown; with several, the synthetic result is labelled
            // "envelope" instead.
            string nodeName = ((mObjects.Count == 1) ? mObjects[0].NodeName : "envelope");
            GlobalDisplacementSummary displacementResults = new GlobalDisplacementSummary(mObjects.Select((UINodeResult o) => o.Displacement.DisplacementResults));
            GlobalRotationSummary rotationResults = new GlobalRotationSummary(mObjects.Select((UINodeResult o) => o.Rotation.RotationResults));
            NodeReactionSummary reactionResults = new NodeReactionSummary(mObjects.Select((UINodeResult o) => o.Reaction.ReactionResults));

            // Plain assignment replaces any earlier handler, so rebuilding the items repeatedly
            // doesn't stack callbacks.
            foreach (UINodeResult nodeResult in mObjects)
            {
                nodeResult.CategoriesInvalid = OnCategoriesInvalid;
            }

            foreach (IXRARIXPropertyInfo item in new UINodeResult(displacementResults, rotationResults, reactionResults, nodeName, visibleResultCase.ResultCaseType).BrowsableProperties())
            {
                // The single NodeName row only makes sense for one node; a multi-node selection
                // gets the Nodes row instead.
                if (item.ID != "NodeName" || mObjects.Count == 1)
                {
                    list.Add(item);
                }
            }
            if (mObjects.Count > 1)
            {
                string nodeNames = "";
                // Joins names with ", " and no trailing separator, e.g. nodes A, B, C give "A, B,
                // C".
                for (int i = 0; i < mObjects.Count; i++)
                {
                    nodeNames += mObjects[i].NodeName;
                    if (i < mObjects.Count - 1)
                    {
                        nodeNames += ", ";
                    }
                }
                // Inserted at index 0 so the selection list sits above the summary rows.
                list.Insert(0, new ReadOnlyPropertyInfo("Nodes", "Nodes", "The currently selected results", "Selected", nodeNames));
            }
            string displacementDistance = NodeDistance();
            if (displacementDistance != null)
            {
                mNodeDistance.UpdateValue(displacementDistance);
                list.Add(mNodeDistance);
            }
        }
        return list;
    }

    /// <summary>
    /// Reads the selection straight from the visible result case rather than from mObjects. Any
    /// count other than two, such as one or three selected nodes, returns null, which hides the
    /// Distance row. The result is the distance between both displaced locations, formatted in the
    /// large length unit.
    /// </summary>
    private string NodeDistance()
    {
        if (!VA.Controller.IsProjectOpen)
        {
            return null;
        }
        ResultCase visibleResultCase = VAResultFilter.Filter.VisibleResultCase;
        if (visibleResultCase == null)
        {
            return null;
        }
        List<NodeResult> selectedResults = visibleResultCase.NodeResults.Where((NodeResult d) => d.IsSelected).ToList();
        if (selectedResults.Count != 2)
        {
            return null;
        }
        IPoint3D firstLocation = selectedResults[0]?.DisplacedLocation();
        if (firstLocation == null)
        {
            return null;
        }
        IPoint3D secondLocation = selectedResults[1]?.DisplacedLocation();
        if (secondLocation == null)
        {
            return null;
        }
        return Unit.show(ETUnit.LENGTH_LARGE_UNIT, firstLocation.DistanceTo(secondLocation));
    }
}
