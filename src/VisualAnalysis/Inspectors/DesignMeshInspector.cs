using System.Collections.Generic;
using System.Linq;
using IXRARIX.Data;
using IXRARIX.UI.Inspector;
using IXRARIX.VisualAnalysis.Data.Design;
using IXRARIX.VisualAnalysis.Management;

namespace IXRARIX.VisualAnalysis.Inspectors
{
    /// <summary>
    /// Shows and edits the selected design meshes: their names and plates, and their slab
    /// parameters beneath. Edits go to the controller as one Modify Design Parameters command.
    /// </summary>
    public class DesignMeshInspector : VABaseInspector<UIDesignMesh>
    {
        /// <summary>
        /// Null when no design mesh is selected.
        /// </summary>
        public static VABaseInspector TryConstruct()
        {
            var uiMeshes = GetUIMeshes();
            return uiMeshes.Any() ? new DesignMeshInspector(uiMeshes) : null;
        }

        private static List<UIDesignMesh> GetUIMeshes()
        {
            return VA.Controller.IsProjectOpen
                ? VA.Controller.Project.Design.DesignMeshes.Where(m => m.IsSelected).Select(m => new UIDesignMesh(m)).ToList()
                : new List<UIDesignMesh>();
        }

        public DesignMeshInspector(IEnumerable<UIDesignMesh> uiMeshes) : base(uiMeshes)
        {
        }

        protected override IEnumerable<UIDesignMesh> GetUIObjects() => GetUIMeshes();

        public override void OnObjectsModified()
        {
            // Only meshes holding a template (a rename or edited slab parameters) are modified.
            mObjects.ModifyObjects(GetPair, VA.Controller.ModifyDesignMeshes);
            mObjects.ForEach(m => m.ClearTemplate());
            base.OnObjectsModified();
        }

        private static ModificationPair<DesignMesh> GetPair(UIDesignMesh mesh)
            => mesh?.Template == null ? null : new ModificationPair<DesignMesh>(mesh.Original, mesh.Template);
    }
}
