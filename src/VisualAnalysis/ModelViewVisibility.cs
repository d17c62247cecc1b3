using System.Linq;
using IXRARIX.Data;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.VisualAnalysis.Graphics;
using IXRARIX.VisualAnalysis.Management;

namespace IXRARIX.VisualAnalysis
{
    /// <summary>
    /// What the main window asks of model objects about the views: whether an object is shown by
    /// the active graphic view's filter, whether a selected object is shown in the model view, and
    /// whether a node is connected to anything. The answers depend on the views, so they live here
    /// rather than on the model objects.
    /// </summary>
    public static class ModelViewVisibility
    {
        extension(BaseData data)
        {
            /// <summary>
            /// True when the active graphic view (model, results or design) shows the object: it
            /// passes that view's name filters and cut planes. False when no graphic view is active.
            /// </summary>
            public bool IsGraphicsVisible => GraphicsViewport.ActiveGraphicFilter?.Visible(data) ?? false;
        }

        extension(StructureObject item)
        {
            /// <summary>
            /// True when the object is selected and the model view's filter shows it, i.e. it is one
            /// of the objects the model view's commands act on.
            /// </summary>
            public bool VisibleForModelView => item.IsSelected && VAModelFilter.Filter.Visible(item);
        }

        extension(Member member)
        {
            /// <summary>
            /// True when the model view's filter shows the member, selected or not.
            /// </summary>
            public bool IsAnyMemberVisible => VAModelFilter.Filter.Visible(member);
        }

        extension(Node node)
        {
            /// <summary>
            /// True when no member, cable, plate or spring of the open project uses the node.
            /// </summary>
            public bool Orphan
            {
                get
                {
                    if (!VA.Controller.IsProjectOpen)
                        return true;
                    VAModel model = VA.Controller.Project.Model;
                    return !model.Members.Any(m => m.Node1 == node || m.Node2 == node)
                        && !model.Cables.Any(c => c.Node1 == node || c.Node2 == node)
                        && !model.Plates.Any(p => p.Nodes.Contains(node))
                        && !model.Springs.Any(s => s.Node == node);
                }
            }
        }
    }
}
