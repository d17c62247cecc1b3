/*
 * Exposes an area embed to a property editor and stages edits instead of applying them. A type
 * change is made on a copy held as the template, while mesh edits stay in a mesh-settings view
 * model until Template is read and copies them onto that copy. Getters report the wrapped embed,
 * so a staged type does not show until the caller commits Template. ClearTemplates drops the
 * staged copy and resets the mesh view model to the wrapped mesh.
 */
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.VisualAnalysis.Data.Structure;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace IXRARIX.VisualAnalysis.Management.ViewModels
{
	[DisplayName("Area Embed")]
	public class UIAreaEmbed : UIObject
	{
		private AreaEmbed mWrappedEmbed;
		private AreaEmbed mTemplate;
		private readonly UIMeshSettings mUIMesh;
		/// <summary>
		/// Maps display labels to enum values for Type; it is filled once in the static constructor
		/// and shared by every instance.
		/// </summary>
		private static Dictionary<string, Enum> mEmbedTypeMap;

		public UIAreaEmbed(AreaEmbed embed)
		{
			Debugging.AssertObject(embed, "embed sent to UIAreaEmbed");
			mWrappedEmbed = embed;
			mUIMesh = new UIMeshSettings(mWrappedEmbed.Mesh);
			mTemplate = null;
		}

		public AreaEmbedType Type
		{
			get
			{
				return mWrappedEmbed.Type;
			}
			set
			{
				// Clearing first means choosing the current type again discards a staged type
				// change. Mesh edits are not lost, because Template reapplies them from mUIMesh.
				mTemplate = null;
				if (value != Type)
				{
					mTemplate = new AreaEmbed(mWrappedEmbed);
					mTemplate.Type = value;
				}
			}
		}
		[Units(ETUnit.AREA_LARGE_UNIT, ETUnitRange.POSITIVE_VALUE)]
		[Category("Misc.")]
		[DisplayName("Belongs To:")]
		[Description("The parent area containing this embedded shape.")]
		public string BelongsTo
		{
			get
			{
				IXRARIX.VisualAnalysis.Data.Structure.Area area = mWrappedEmbed.Parent;
				if (area != null)
					return area.Name;
				return "Invalid Area";
			}
		}
		[Units(ETUnit.AREA_LARGE_UNIT, ETUnitRange.POSITIVE_VALUE)]
		[Description("Represents the cross-sectional area of the embedded shape.")]
		[Category("Misc.")]
		[DisplayName("Area")]
		public double Area
		{
			get
			{
				return mWrappedEmbed.Area;
			}
		}

		public UIMeshSettings MeshSettings
		{
			get
			{
				return mUIMesh;
			}
		}
		[Browsable(false)]
		public AreaEmbed WrappedEmbed
		{
			get
			{
				return mWrappedEmbed;
			}
		}
		[Browsable(false)]
		public AreaEmbed Template
		{
			get
			{
				// Mesh edits are found by comparing against the wrapped mesh. When neither the
				// mesh nor the type changed, the result is null.
				if (!mWrappedEmbed.Mesh.Equals(mUIMesh.Settings))
				{
					// changed...
					if (mTemplate == null)
						mTemplate = new AreaEmbed(mWrappedEmbed);
					mTemplate.Mesh = mUIMesh.Settings;
				}
				return mTemplate;
			}
		}
		public void ClearTemplates()
		{
			mTemplate = null;
			mUIMesh.Settings = mWrappedEmbed.Mesh;
		}

		public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
		{
			if (propertyName == "Type")
				return mEmbedTypeMap;
			return null;
		}
		public override bool Visible(string propertyName, string categoryName)
		{
			// Checks the wrapped type, so a staged type change does not alter this until it is
			// committed.
			if (propertyName == "MeshSettings")
				return Type == AreaEmbedType.LoadAndMesh || Type == AreaEmbedType.Mesh;
			return base.Visible(propertyName, categoryName);
		}

		static UIAreaEmbed()
		{
			mEmbedTypeMap = new Dictionary<string, Enum>()
			{
				{"Hole", AreaEmbedType.Hole},
				{"Corridor", AreaEmbedType.Load},
				{"Meshed Area", AreaEmbedType.Mesh},
				{"Both", AreaEmbedType.LoadAndMesh},
			};
		}
	}
}
