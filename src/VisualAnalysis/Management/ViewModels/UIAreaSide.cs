/*
 * Presents an area side for property editing. Name and override edits are staged on a copy of the
 * side, while support edits live in a support view model. Once a copy exists, later edits go to it
 * directly. Template merges pending support DOFs into the copy and returns null when nothing was
 * staged. ClearTemplates discards both the copy and the support template.
 */
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.VisualAnalysis.Data.Structure;
using System.ComponentModel;
using System.Linq;

namespace IXRARIX.VisualAnalysis.Management.ViewModels
{
	[DisplayName("Area Side")]
	public class UIAreaSide : UIObject
	{
		private AreaSide mOriginal;
		private AreaSide mTemplate;
		private UISupportState mUISupport;

		public UIAreaSide(AreaSide side)
		{
			Debugging.AssertObject(side, "side sent to UIAreaSide");

			mOriginal = side;
			mTemplate = null;

			mUISupport = new UISupportState(side.Support);
		}

		[Description("The name used for this side.")]
		[DisplayName("Side Name")]
		[Category("Misc.")]
		public string SideName
		{
			get
			{
				return mOriginal.Name;
			}
			set
			{
				// Once a copy is staged, every later edit goes to it, even one back to the
				// original value, because the getter keeps reading the original.
				if (mTemplate != null)
					mTemplate.Name = value;
				else if (value != SideName)
				{
					mTemplate = new AreaSide(mOriginal);
					mTemplate.Name = value;
				}
			}
		}
		[Description("The parent area containing this side.")]
		[Category("Misc.")]
		[DisplayName("Belongs To")]
		public string ConnectedAreas
		{
			get
			{
				var areas = mOriginal.Areas;
				// Only the first two areas are named: with areas A, B and C the result is "A, B".
				// No areas, or null, gives "None!".
				if (areas == null || areas.Count() == 0)
					return "None!";
				string value = areas.ToList()[0].Name;
				if (areas.Count() > 1)
				{
					value += ", ";
					value += areas.ToList()[1].Name;
				}
				return value;
			}
		}
		[Category("Misc.")]
		[Description("The direction vector for this side.")]
		[DisplayName("Direction")]
		public string Direction
		{
			get
			{
				return ((IVector3D)mOriginal).PrintVector(-1);
			}
		}
		[Description("The length of this side.")]
		[Category("Misc.")]
		[DisplayName("Length")]
		public string Length
		{
			get
			{
				return Unit.ShowWithUnit(mOriginal.Length, ETUnit.LENGTH_LARGE_UNIT);
			}
		}

		public UISupportState SupportState
		{
			get { return mUISupport; }
		}
		[DisplayName("User Node Override")]
		[Description("Yes means manually created nodal supports are overridden by an area side's support status.")]
		[BooleanText("Yes", "No")]
		[Category("Support")]
		public bool OverrideUserSupport
		{
			get
			{
				return mOriginal.OverrideUserNodeSupports;
			}
			set
			{
				// Same staging rule as SideName: a copy is made only for a differing value, then
				// reused for later edits.
				if (mTemplate != null)
					mTemplate.OverrideUserNodeSupports = value;
				else if (value != mOriginal.OverrideUserNodeSupports)
				{
					mTemplate = new AreaSide(mOriginal);
					mTemplate.OverrideUserNodeSupports = value;
				}
			}
		}

		[Browsable(false)]
		public AreaSide WrappedSide
		{
			get
			{
				return mOriginal;
			}
		}
		[Browsable(false)]
		public AreaSide Template
		{
			get
			{
				// Support edits are held by the support view model; pending DOFs are applied to the
				// staged copy, which is built when no other edit was staged.
				if (mUISupport.Template != null)
				{
					if (mTemplate == null)
						mTemplate = new AreaSide(mOriginal);
					mTemplate.Support.DOFs = mUISupport.Template.DOFs;
				}
				return mTemplate;
			}
		}

		public void ClearTemplates()
		{
			// Both must be cleared together, or Template would rebuild a copy from the leftover
			// support template.
			mTemplate = null;
			mUISupport.Template = null;
		}
	}
}
