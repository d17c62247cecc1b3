/*
 * Presents a DesignMesh in a property grid. Name, plate list and concrete strength are read from
 * the wrapped original mesh, and per-plate values are summarised as one shared value, "Varies" or
 * "Empty". Edits never touch the original: a copy is built from it with the slab parameters'
 * template values applied, and a name change also builds such a copy. ClearTemplate discards the
 * copy and resets the parameters from the original's.
 */
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.Data.Materials;
using IXRARIX.Design.Plates;
using IXRARIX.Core;
using IXRARIX.Core.Units;
using IXRARIX.Design.Plates.Concrete;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace IXRARIX.VisualAnalysis.Data.Design;

public class UIDesignMesh : UIObject
{
    private readonly DesignMesh mOriginal;
    /// <summary>
    /// Cached edited copy of the original. It stays null until Template or a name change builds it,
    /// and is reset whenever the name is set or the template is cleared.
    /// </summary>
    private DesignMesh mTemplate;
    private UISlabParameters tdo;

    public UIDesignMesh(DesignMesh mesh)
	{
		IXRARIX.Core.Utility.Debugging.AssertObject(mesh, "mesh sent to UIDesignMesh");
		this.mOriginal = mesh;
		// Thickness comes from the first plate only; an empty mesh gives 0.
		this.Parameters = new UISlabParameters(this.mOriginal.Parameters,
			First(p => p.Thickness));
		this.mTemplate = null;
    }

    [Browsable(false)]
    public DesignMesh Original => this.mOriginal;

    [Browsable(false)]
    public DesignMesh Template
	{
		get
		{
			// The copy is built only when the parameters hold template values, so without them
			// Template stays null.
			if (this.mTemplate == null && this.Parameters.Template != null)
			{
				this.mTemplate = new DesignMesh(this.mOriginal);
				this.mTemplate.AssignParameterValues(this.Parameters.Template);
			}
			return this.mTemplate;
		}
	}

	[DisplayName("Mesh Name")]
	[Category("Concrete")]
	[Description("The name for the Design Mesh.  This will appear on all design reports to help you sort results.")]
	public string MeshName
	{
		get
		{
			return this.mOriginal.Name;
		}
		set
		{
			// The cached copy is dropped first, so setting the same name leaves no copy from this
			// setter.
			this.mTemplate = null;
			if (this.MeshName != value)
			{
				this.mTemplate = new DesignMesh(this.mOriginal);
				if (this.Parameters.Template != null)
					this.mTemplate.AssignParameterValues(this.Parameters.Template);
				this.mTemplate.Name = value;
			}
		}
	}

	[Description("The plates in the selected design mesh.  All grouped plates are given the same final design\r\nparameters according to the most critically stressed plate in the mesh.  You may add or remove\r\nplates graphically in a Design View by selecting them and using the ribbon or context menu.")]
	[Category("Concrete")]
	[DisplayName("Plates")]
	public string Plates =>
		!IsEmpty
			? $"{mOriginal.Count} Plates: {String.Join(", ", mOriginal.Select(p => p.Name))}"
			: "Empty";

    [DisplayName("f'c")]
	[Description("The 28-day concrete compressive strength.")]
	[Category("Concrete")]
	public string ConcreteFc => MeshProperty(p => (p.Material as IXRARIX.Data.Materials.Concrete)?.Fc, ETUnit.STRESS_UNIT);

    private string MeshProperty(
		Func<DesignPlate, double?> transform,
		ETUnit unit)
	{
		if (IsEmpty)
			return "Empty";
		// A plate whose material is not concrete gives null. When the values do not vary, the
		// first one is shown, with null shown as 0.
		if (Constant(transform))
			return Show(First(transform), unit);
		return "Varies";
	}

	private bool IsEmpty => !this.mOriginal.Any<DesignPlate>();

	private bool Constant<T>(Func<DesignPlate, T> transform) =>
        !Enumerable.Select(mOriginal, transform).Varies();

	private string Show(double value, ETUnit unit) =>
        Unit.show(unit, value, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);

	private double First(Func<DesignPlate, double?> transform) =>
		this.mOriginal.Select<DesignPlate, double?>(transform).FirstOrDefault().GetValueOrDefault();

	public UISlabParameters Parameters
	{
		get => tdo;
		private set => tdo = value;
	}

	public bool ClearTemplate()
	{
		this.mTemplate?.Clear();
		this.mTemplate = null;
		return this.Parameters.ClearTemplate(this.mOriginal.Parameters);
	}

	/// <summary>
	/// If the parameters' heading is X, this gives "X Mesh" or "X Meshes".
	/// </summary>
	public override string Heading(bool plural) => string.Concat(this.Parameters.Heading(false),
		" Mesh", plural ? "es" : "");

	public override bool CategoryStartsExpanded(string categoryName) =>
        Parameters.CategoryStartsExpanded(categoryName);
}
