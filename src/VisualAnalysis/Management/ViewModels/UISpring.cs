/*
 * Lets a spring be edited through a property grid without changing the spring itself. Getters
 * always read the original. Each setter first discards any pending template. If the new value
 * differs, it copies the original into a fresh Spring and applies only that one change, so at most
 * one edit is staged at a time. Template exposes that staged copy. The enum maps give display
 * labels for the Type, Direction and Action properties. Visible shows only the stiffness property
 * that matches the spring type, and StringDropDownOptions lists the names of the nodes in the open
 * project.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Engineering;
using IXRARIX.Data;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;


namespace IXRARIX.VisualAnalysis.Management.ViewModels
{
	[DisplayName("Spring")]
	public class UISpring : UIObject
	{
		/// <summary>
		/// The live spring. Setters here never write to it; they only read it to build templates.
		/// </summary>
		private VisualAnalysis.Data.Structure.Spring mOriginal;
		/// <summary>
		/// Null means no edit is pending. Otherwise it holds a copy of mOriginal with exactly one
		/// property changed.
		/// </summary>
		private VisualAnalysis.Data.Structure.Spring mTemplate;
		/// <summary>
		/// The label-to-enum maps are static and shared by every instance; EnumConverter hands them
		/// out by property name.
		/// </summary>
		private static Dictionary<string, Enum> mSpringTypeMap = new Dictionary<string, Enum>()
		{
			{"Displacement", DOFType.Translation},
			{"Rotational", DOFType.Rotation}
		};
		private static Dictionary<string, Enum> mSpringDirectionMap = new Dictionary<string, Enum>()
		{
			{"+X", VectorDirection.PlusX},
			{"-X", VectorDirection.MinusX},
			{"+Y", VectorDirection.PlusY},
			{"-Y", VectorDirection.MinusY},
			{"+Z", VectorDirection.PlusZ},
			{"-Z", VectorDirection.MinusZ},
			{"Other", VectorDirection.Skewed}
		};
		private static Dictionary<string, Enum> mSpringActionMap = new Dictionary<string, Enum>()
		{
			{"Normal (2-way)", OneWayAction.Normal},
			{"Tension Only", OneWayAction.TensionOnly},
			{"Compression Only", OneWayAction.CompressionOnly}
		};
		#region Construction
		public UISpring(VisualAnalysis.Data.Structure.Spring s)
		{
			Debugging.AssertObject(s, "spring sent to UISpring");
			mOriginal = s;
			mTemplate = null;
		}
		#endregion
		#region General Properties
		[Description("Enter a descriptive name for the spring element.  Good names help you locate and sort results and filter graphic views.")]
		[Category("General")]
		public new string Name
		{
			get { return mOriginal.Name; }
			set
			{
				// Example: setting Name to its current value leaves the template null. A new name
				// creates a copy carrying that name, and a later Action change throws the renamed
				// copy away and stages only the Action.
				mTemplate = null;
				if (value != Name)
				{
					mTemplate = new VisualAnalysis.Data.Structure.Spring(mOriginal);
					mTemplate.Name = value;
				}
			}
		}

		[Category("General")]
		[Description("Changes the node to which the spring element is attached.")]
		[StringComboBox()]
		[DisplayName("At Node")]
		public string Node
		{
			get { return mOriginal.Node.Name; }
			set
			{
				mTemplate = null;
				// The node lookup runs only while a project is open. An unknown node name stages
				// nothing, and if several nodes share a name, FirstOrDefault picks the first one.
				if (Node != value && VA.Controller.IsProjectOpen)
				{
					var node = VA.Controller.Project.Model.Nodes.FirstOrDefault(n => n.Name == value);
					if (node != null)
					{
						mTemplate = new VisualAnalysis.Data.Structure.Spring(mOriginal);
						mTemplate.Node = node;
					}
				}
			}
		}

		[Description("Selects from rotational or displacement springs")]
		[Category("Stiffness")]
		public DOFType Type
		{
			get { return mOriginal.SpringType; }
			set
			{
				mTemplate = null;
				if (value != Type)
				{
					mTemplate = new VisualAnalysis.Data.Structure.Spring(mOriginal);
					mTemplate.SpringType = value;
				}
			}
		}

		[Description("Chooses from a  linear (two-way), compression-only, or tension-only spring behavior.  One-way behavior will increase analysis time.")]
		[Category("Stiffness")]
		public OneWayAction Action
		{
			get { return mOriginal.Action; }
			set
			{
				mTemplate = null;
				if (value != Action)
				{
					mTemplate = new VisualAnalysis.Data.Structure.Spring(mOriginal);
					mTemplate.Action = value;
				}
			}
		}

		[Description("Makes the spring element a rigid link.  This is useful for modeling an inclined, but fixed support.")]
		[Category("Stiffness")]
		[DisplayName("Is Infinite")]
		public bool IsInfinite
		{
			get { return mOriginal.InfinitelyStiff; }
			set
			{
				mTemplate = null;
				if (value != IsInfinite)
				{
					mTemplate = new VisualAnalysis.Data.Structure.Spring(mOriginal);
					mTemplate.InfinitelyStiff = value;
				}
			}
		}
		#endregion
		#region Stiffness Properties
		[Category("Stiffness")]
		[Description("Enter the force/deflection ratio for the elastic support.")]
		[DisplayName("Stiffness")]
		[Units(ETUnit.LINEAR_FORCE_UNIT, ETUnitRange.POSITIVE_VALUE)]
		public double TransStiffness
		{
			get
			{
				// TransStiffness and RotStiffness both read and write the same Stiffness field.
				// Visible shows at most one of them, so they are two unit-labelled views of one
				// number.
				return mOriginal.Stiffness;
			}
			set
			{
				mTemplate = null;
				if (!DoubleUtility.Equals(value, TransStiffness))
				{
					mTemplate = new VisualAnalysis.Data.Structure.Spring(mOriginal);
					mTemplate.Stiffness = value;
				}
			}
		}

		[Description("Enter the moment/rotation ratio for the elastic support.")]
		[DisplayName("Stiffness")]
		[Category("Stiffness")]
		[Units(ETUnit.ROTATIONAL_STIFFNESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
		public double RotStiffness
		{
			get
			{
				return mOriginal.Stiffness;
			}
			set
			{
				mTemplate = null;
				if (!DoubleUtility.Equals(value, RotStiffness))
				{
					mTemplate = new VisualAnalysis.Data.Structure.Spring(mOriginal);
					mTemplate.Stiffness = value;
				}
			}
		}
		#endregion
		#region Directional Properties
		[Description("Defines the relative importance for this coordinate in orienting the spring element.  \r\nLook at these numbers when selecting from the standard directions list to get an idea \r\nof how they work.  You may edit these when 'Other' is chosen from the list above.")]
		[Category("Direction")]
		public VectorDirection Direction
		{
			get { return mOriginal.SpringDirection; }
			set
			{
				mTemplate = null;
				if (value != Direction)
				{
					mTemplate = new VisualAnalysis.Data.Structure.Spring(mOriginal);
					mTemplate.SpringDirection = value;
				}
			}
		}

		/// <summary>
		/// X, Y and Z edit the spring's direction components one at a time, each staged like the
		/// other edits.
		/// </summary>
		[Category("Direction")]
		[DisplayName("  X")]
		[Units(ETUnit.UNITLESS_UNIT)]
		public double X
		{
			get
			{
				return mOriginal.DirectionX;
			}
			set
			{
				mTemplate = null;
				if (!DoubleUtility.Equals(value, X))
				{
					mTemplate = new VisualAnalysis.Data.Structure.Spring(mOriginal);
					mTemplate.DirectionX = value;
				}
			}
		}

		[Units(ETUnit.UNITLESS_UNIT)]
		[Category("Direction")]
		[DisplayName("  Y")]
		public double Y
		{
			get
			{
				return mOriginal.DirectionY;
			}
			set
			{
				mTemplate = null;
				if (!DoubleUtility.Equals(value, Y))
				{
					mTemplate = new VisualAnalysis.Data.Structure.Spring(mOriginal);
					mTemplate.DirectionY = value;
				}
			}
		}

		[Category("Direction")]
		[DisplayName("  Z")]
		[Units(ETUnit.UNITLESS_UNIT)]
		public double Z
		{
			get
			{
				return mOriginal.DirectionZ;
			}
			set
			{
				mTemplate = null;
				if (!DoubleUtility.Equals(value, Z))
				{
					mTemplate = new VisualAnalysis.Data.Structure.Spring(mOriginal);
					mTemplate.DirectionZ = value;
				}
			}
		}
		#endregion
		#region Mechanism
		[Browsable(false)]
		public VisualAnalysis.Data.Structure.Spring WrappedSpring
		{
			get { return mOriginal; }
			// Swapping the wrapped spring drops any pending template, because that template was
			// copied from the previous spring.
			set
			{
				Debugging.AssertObject(value, "null passed to UISpring.WrappedSpring.Set");
				mOriginal = value;
				mTemplate = null;
			}
		}

		[Browsable(false)]
		public VisualAnalysis.Data.Structure.Spring Template
		{
			get { return mTemplate; }
		}

		/// <summary>
		/// Returns a label map only for Type, Direction and Action; every other property gets null.
		/// </summary>
		public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
		{
			if (propertyName == "Type")
			{
				return mSpringTypeMap;
			}
			else if (propertyName == "Direction")
			{
				return mSpringDirectionMap;
			}
			else if (propertyName == "Action")
			{
				return mSpringActionMap;
			}
			return null;
		}
		/// <summary>
		/// Visibility follows mOriginal, so a type change still pending in the template does not
		/// switch the stiffness row. Example: an infinitely stiff rotational spring hides both
		/// stiffness rows, while every property not named here stays visible.
		/// </summary>
		public override bool Visible(string propertyName, string categoryName)
		{
			if (propertyName == "TransStiffness")
			{
				return !mOriginal.InfinitelyStiff && mOriginal.SpringType == DOFType.Translation;
			}
			return propertyName != "RotStiffness" || (!mOriginal.InfinitelyStiff && mOriginal.SpringType == DOFType.Rotation);
		}

		public override IReadOnlyList<string> StringDropDownOptions(string propertyName)
		{
			if (propertyName == "Node" && VA.Controller.IsProjectOpen)
			{
				// The list is rebuilt from the model's nodes on each call, in model order, and
				// supplies the choices for the Node combo box.
				return VA.Controller.Project.Model.Nodes.Select(n => n.Name).ToList();
			}

			return base.StringDropDownOptions(propertyName);
		}
		#endregion
	}
}
