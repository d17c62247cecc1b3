/*
 * Wraps a vertex for editing, using two stagers. A UILocation handles the position, and this class
 * stages a name edit in its own template. A rename clones the location's pending template when one
 * exists, so one object carries both changes. Template falls back to the location's template when
 * no rename is pending. ClearTemplates resets both stagers together.
 */
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.VisualAnalysis.Data.Structure;
using System.ComponentModel;

namespace IXRARIX.VisualAnalysis.Management.ViewModels
{
	[DisplayName("Vertex")]
	public class UIVertex : UIObject
	{
		private Vertex mWrappedVertex;
		private Vertex mTemplate;
		/// <summary>
		/// Created once in the constructor and bound to the same vertex under the "Vertex" heading.
		/// </summary>
		private UILocation mLocation;

		public UIVertex(Vertex v)
		{
			mWrappedVertex = v;
			mTemplate = null;
			mLocation = new UILocation(v, "Vertex");
		}

		[Category("General")]
		public new string Name
		{
			get { return mWrappedVertex.Name; }
			set
			{
				mTemplate = null;
				if (value != Name)
				{
					// A rename starts from the location's pending template when there is one, so
					// an unsaved move is kept in the renamed copy.
					Vertex source = mLocation.Template as Vertex;
					mTemplate = (source ?? mWrappedVertex).Clone();
					mTemplate.Name = value;
				}
			}
		}

		public UILocation Location
		{
			get { return mLocation; }
		}

		#region Mechanism
		[Browsable(false)]
		public Vertex WrappedVertex
		{
			get { return mWrappedVertex; }
		}

		[Browsable(false)]
		public new Vertex Template
		{
			get
			{
				// With no name edit pending, the location editor's template is used instead. It is
				// cached here, and later Name edits are staged on a clone of it.
				if (mTemplate == null && mLocation.Template != null)
				{
					mTemplate = mLocation.Template as Vertex;
				}
				return mTemplate;
			}
		}

		/// <summary>
		/// Clears both stagers, so neither stale edit can reappear through the Template getter.
		/// </summary>
		public void ClearTemplates()
		{
			mTemplate = null;
			mLocation.Template = null;
		}

		public override string Heading(bool plural)
		{
			return plural ? "Vertices" : "Vertex";
		}
		#endregion
	}
}
