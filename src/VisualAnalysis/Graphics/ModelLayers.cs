/*
 * Keeps the model's drawing layers in one place and passes filter changes, mesh drawing and load
 * drawing on to them. The fixed sub-layers hold nodes, supports, members, plates, areas, springs,
 * cables and foundations. Load-case layers are kept in the mServiceCaseLayers cache and attached
 * with AddChildLayer as needed. Lookups check the attached layers in mAllChildLayers first, then
 * the cache, and only then create and cache a new layer. Each SetServiceCaseLayer overload ends
 * with UpdateVisibilityOfAllLayers, which adds or removes load-case layers from Children to match
 * their Visible flag. The Create*Visual helpers bind each model object or load to a new visual on
 * the right layer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Media.Media3D;
using Ab3d.Cameras;
using IXRARIX.Data.Load;
using IXRARIX.Design.Members;
using IXRARIX.UI.Graphics;
using IXRARIX.VisualAnalysis.Data.Design;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Data.Results;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.VisualAnalysis.Management;

namespace IXRARIX.VisualAnalysis.Graphics;

public class ModelLayers : GraphicObjectLayer
{
	private readonly NodeLayer mNodeLayer;

	private readonly SupportLayer mSupportLayer;

	private readonly MemberLayer mMemberLayer;

	private readonly PlateLayer mPlateLayer;

	private readonly AreaLayer mAreaLayer;

	private readonly SpringLayer mSpringLayer;

	private readonly CableLayer mCableLayer;

	private readonly FoundationLayer mFoundationLayer;

	private readonly GraphicObjectLayer MeshPlatesGroup;

	/// <summary>
	/// Holds every ServiceCaseLayer built here, attached or not, so lookups by LoadCaseID can reuse
	/// a layer instead of building a second one.
	/// </summary>
	private List<ServiceCaseLayer> mServiceCaseLayers;

	private readonly MeshedPlateVisuals mPlateVisuals;

	public FoundationLayer FoundationLayer => mFoundationLayer;

	protected override void visiblePropertyChanged(object sender, PropertyChangedEventArgs e)
	{
		// A change of the shown service case swaps in that case's layer; when no case is shown,
		// this branch and the next are skipped.
		if (e.PropertyName == "VisibleServiceCase" && VAModelFilter.Filter.VisibleServiceCase != null)
		{
			SetServiceCaseLayer(VAModelFilter.Filter.VisibleServiceCase);
		}
		else if (VAModelFilter.LoadFilters.Contains(e.PropertyName) && VAModelFilter.Filter.VisibleServiceCase != null)
		{
			// Load filter changes refresh only the attached layer of the shown case; if that layer
			// is not attached, nothing is updated.
			GraphicObjectLayer visibleCaseLayer = mAllChildLayers.FirstOrDefault((GraphicObjectLayer l) => l is ServiceCaseLayer && ((ServiceCaseLayer)l).LoadCaseID == VAModelFilter.Filter.VisibleServiceCase.ID);
			if (visibleCaseLayer != null)
			{
				visibleCaseLayer.UpdateChildVisibility(e.PropertyName);
			}
		}
		else
		{
			switch (e.PropertyName)
			{
			case "ShowMemberShrink":
			{
				// Shrink changes member geometry, so every MemberVisual in the member layer is
				// rebuilt.
				foreach (Visual3D visual in mMemberLayer.Children.Where((Visual3D v) => v is MemberVisual))
				{
					((MemberVisual)visual).Update();
				}
				break;
			}
			case "ShowPlateShrink":
			case "ShowPlateBoundaries":
			{
				foreach (PlateVisual plateVisual in mPlateLayer.Children.Where((Visual3D v) => v is PlateVisual))
				{
					// Both plate toggles take this path: ResetNodes runs before Update on each
					// PlateVisual.
					plateVisual.ResetNodes();
					plateVisual.Update();
				}
				break;
			}
			case "NodeNameFilter":
			{
				// Name filters touch only loads of the matching kind whose parent is the shown
				// service case; the area filter below covers both AreaLoad and AreaSideLoad.
				foreach (Load load in VA.Controller.Project.LoadManager.Loads.Where((Load ld) => ld is NodeLoad && ld.Parent == VAModelFilter.Filter.VisibleServiceCase))
				{
					(load.Visual as BaseVisual3D).UpdateFilterVisibility();
				}
				break;
			}
			case "MemberNameFilter":
			{
				foreach (Load load in VA.Controller.Project.LoadManager.Loads.Where((Load ld) => ld is MemberLoad && ld.Parent == VAModelFilter.Filter.VisibleServiceCase))
				{
					(load.Visual as BaseVisual3D).UpdateFilterVisibility();
				}
				break;
			}
			case "PlateNameFilter":
			{
				foreach (Load load in VA.Controller.Project.LoadManager.Loads.Where((Load ld) => ld is PlateLoad && ld.Parent == VAModelFilter.Filter.VisibleServiceCase))
				{
					(load.Visual as BaseVisual3D).UpdateFilterVisibility();
				}
				break;
			}
			case "AreaNameFilter":
			{
				foreach (Load load in VA.Controller.Project.LoadManager.Loads.Where((Load ld) => (ld is AreaLoad || ld is AreaSideLoad) && ld.Parent == VAModelFilter.Filter.VisibleServiceCase))
				{
					(load.Visual as BaseVisual3D).UpdateFilterVisibility();
				}
				break;
			}
			default:
				// Any property name not handled above falls back to the base layer's handling.
				base.visiblePropertyChanged(sender, e);
				break;
			}
		}
	}

	public void DrawMeshedMembers()
	{
		mMemberLayer.DrawMeshedMembers();
		// After members are meshed, only nodes flagged IsScissor are redrawn.
		foreach (Visual3D visual in mNodeLayer.Children.Where((Visual3D nv) => nv is NodeVisual && ((NodeVisual)nv).Node.IsScissor))
		{
			((NodeVisual)visual).Update();
		}
	}

	public void DrawGeneratedLoads()
	{
		foreach (ServiceCaseLayer layer in QueryServiceCaseLayers())
		{
			if (layer != null)
			{
				layer.DrawGeneratedLoads();
			}
		}
	}

	public void DeleteGeneratedLoads()
	{
		foreach (ServiceCaseLayer layer in QueryServiceCaseLayers())
		{
			if (layer != null)
			{
				layer.DeleteGeneratedLoads();
			}
		}
	}

	/// <summary>
	/// Yields only the ServiceCaseLayers in mAllChildLayers, so cached layers that were never
	/// attached get no generated-load calls; a null list gives an empty sequence.
	/// </summary>
	private IEnumerable<ServiceCaseLayer> QueryServiceCaseLayers()
	{
		if (mAllChildLayers == null)
		{
			return Enumerable.Empty<ServiceCaseLayer>();
		}
		return mAllChildLayers.Select((GraphicObjectLayer l) => l as ServiceCaseLayer).Where((ServiceCaseLayer l) => l != null);
	}

	public void SetServiceCaseLayer(LoadCase sc)
	{
		// Until the viewport has loaded, nothing is attached and no visibility sync runs.
		if (!GraphicsViewport.HasLoaded)
		{
			return;
		}
		GraphicObjectLayer caseLayer = mAllChildLayers.FirstOrDefault((GraphicObjectLayer l) => l is ServiceCaseLayer && ((ServiceCaseLayer)l).LoadCaseID == sc.ID);
		// The case is rebuilt when its layer is not attached, or is attached but shows no visual
		// objects; an attached layer with visible objects goes straight to the visibility sync.
		if (caseLayer == null || caseLayer.VisibleVisualObjects().Count() == 0)
		{
			caseLayer = mServiceCaseLayers.FirstOrDefault((ServiceCaseLayer lay) => lay.LoadCaseID == sc.ID);
			if (caseLayer == null)
			{
				caseLayer = new ServiceCaseLayer(sc, this);
				mServiceCaseLayers.Add((ServiceCaseLayer)caseLayer);
			}
			AddChildLayer(caseLayer);
			if (sc is MovingLoadCase)
			{
				(sc.Visual as BaseVisual3D).Update();
			}
			else
			{
				// Loads are first filtered to the shown service case and then to sc, so their
				// visuals are updated only when sc is the shown case.
				foreach (Load load in VA.Controller.Project.LoadManager.Loads.Where((Load ld) => ld.Parent == VAModelFilter.Filter.VisibleServiceCase))
				{
					if (sc == load.Parent)
					{
						(load.Visual as BaseVisual3D).Update();
					}
				}
			}
		}
		UpdateVisibilityOfAllLayers();
	}

	/// <summary>
	/// Returns the first attached layer whose LoadCaseID matches the shown case, or null;
	/// VisibleServiceCase must be non-null, since its ID is read directly.
	/// </summary>
	private ServiceCaseLayer VisibleServiceCaseLayer
	{
		get
		{
			foreach (Visual3D layer in mAllChildLayers)
			{
				if (layer is ServiceCaseLayer)
				{
					ServiceCaseLayer serviceCaseLayer = layer as ServiceCaseLayer;
					if (serviceCaseLayer.LoadCaseID == VAModelFilter.Filter.VisibleServiceCase.ID)
					{
						return serviceCaseLayer;
					}
				}
			}
			return null;
		}
	}

	public void SetServiceCaseLayer(ResultCase resultCase)
	{
		// The layer flagged IsResultLoads is dropped before a new one may be built. If
		// ShowUnDisplaced is off or the result has no loads, only the visibility sync runs.
		DeleteResultLoads();
		if (VAResultFilter.Filter.ShowUnDisplaced && resultCase?.Loads != null)
		{
			ServiceCaseLayer serviceCaseLayer = new ServiceCaseLayer(resultCase.Loads, this);
			mServiceCaseLayers.Add(serviceCaseLayer);
			AddChildLayer(serviceCaseLayer);
			foreach (Load load in resultCase.Loads.Loads)
			{
				if (load.Visual is BaseVisual3D baseVisual3D)
				{
					// Each load visual is redrawn and then given SetMaterial(false).
					baseVisual3D.Update();
					baseVisual3D.SetMaterial(false);
				}
			}
		}
		UpdateVisibilityOfAllLayers();
	}

	public void DeleteResultLoads()
	{
		ServiceCaseLayer serviceCaseLayer = mServiceCaseLayers.FirstOrDefault((ServiceCaseLayer l) => l.IsResultLoads);
		if (serviceCaseLayer != null)
		{
			// The layer is emptied and then taken out of the cache, Children and mAllChildLayers,
			// so no later lookup finds it.
			serviceCaseLayer.RemoveAllVisuals();
			mServiceCaseLayers.Remove(serviceCaseLayer);
			Children.Remove(serviceCaseLayer);
			mAllChildLayers.Remove(serviceCaseLayer);
		}
	}

	public void UpdatePlateSupports()
	{
		if (mPlateVisuals != null)
		{
			mPlateVisuals.UpdateSupports();
		}
	}

	/// <summary>
	/// Shows every service case that a design check depends on. The first pass records the cases
	/// whose layers are already attached. The second pass walks all loads, attaches a layer for
	/// each other design-relevant case, and applies SetMaterial(false) to those loads' visuals.
	/// </summary>
	public void SetServiceCaseLayer()
	{
		List<ServiceCase> shownCases = new List<ServiceCase>();
		List<LoadCase> addedCases;
		foreach (Visual3D layer in mAllChildLayers)
		{
			if (layer is ServiceCaseLayer)
			{
				ServiceCaseLayer l = layer as ServiceCaseLayer;
				ServiceCase serviceCase = VA.Controller.Project.LoadManager.ServiceCases.FirstOrDefault((ServiceCase c) => c.ID == l.LoadCaseID);
				if (serviceCase != null && DesignDependsOn(serviceCase))
				{
					shownCases.Add(serviceCase);
				}
			}
		}
		addedCases = new List<LoadCase>();
		foreach (Load load in VA.Controller.Project.LoadManager.Loads)
		{
			// Each load's Parent must be a ServiceCase here, or the explicit cast throws
			// InvalidCastException.
			if (!DesignDependsOn((ServiceCase)load.Parent) || shownCases.Contains(load.Parent))
			{
				continue;
			}
			BaseVisual3D baseVisual3D;
			// addedCases limits the layer lookup and attach step to the first load of each case;
			// later loads of that case only get the material change.
			if (!addedCases.Any((LoadCase lay) => lay == load.Parent))
			{
				addedCases.Add(load.Parent);
				GraphicObjectLayer caseLayer = mServiceCaseLayers.FirstOrDefault((ServiceCaseLayer lay) => lay.LoadCaseID == load.Parent.ID);
				if (caseLayer == null)
				{
					caseLayer = new ServiceCaseLayer(load.Parent, this);
					mServiceCaseLayers.Add((ServiceCaseLayer)caseLayer);
				}
				// The Contains check keeps a cached layer from being attached twice.
				if (!mAllChildLayers.Contains(caseLayer))
				{
					AddChildLayer(caseLayer);
				}
			}
			baseVisual3D = load.Visual as BaseVisual3D;
			if (baseVisual3D != null)
			{
				baseVisual3D.SetMaterial(false);
			}
		}
		UpdateVisibilityOfAllLayers();
	}

	public void UpdateText(TargetPositionCamera camera)
	{
		// Local axis text is refreshed only for member, plate and cable layers that are visible,
		// and not at all while this layer is hidden.
		if (Visible)
		{
			if (mMemberLayer.Visible)
			{
				mMemberLayer.UpdateLocalAxisText(camera);
			}
			if (mPlateLayer.Visible)
			{
				mPlateLayer.UpdateLocalAxisText(camera);
			}
			if (mCableLayer.Visible)
			{
				mCableLayer.UpdateLocalAxisText(camera);
			}
		}
	}

	/// <summary>
	/// Returns true as soon as a factored combination that contains sc either matches the spec
	/// level of some design group or is a Strength combination while design meshes exist. For
	/// example, a case used only in an Allowable combination, with every group at Strength and no
	/// meshes, gives false.
	/// </summary>
	public static bool DesignDependsOn(IXRARIX.VisualAnalysis.Data.Loads.ServiceCase sc)
	{
		IReadOnlyDesignProject design = VA.Controller.Project.Design;
		foreach (FactoredCombination factoredCombination in VA.Controller.Project.LoadManager.FactoredCombinations)
		{
			if (factoredCombination.ContainsServiceCase(sc))
			{
				if (design.DesignGroups.Any((DesignGroup dg) => SpecMatchesCombinationType(dg.Parameters.SpecLevel, factoredCombination.CombinationType)))
				{
					return true;
				}
				if (design.DesignMeshes.Any() && factoredCombination.CombinationType == CombinationType.Strength)
				{
					return true;
				}
			}
		}
		return false;
	}

	private static bool SpecMatchesCombinationType(SpecificationLevel level, CombinationType type)
	{
		// Both Allowable and AllowableAndDeflections combinations match the Allowable level; any
		// other combination type never matches.
		return type switch
		{
			CombinationType.Strength => level == SpecificationLevel.Strength, 
			CombinationType.Allowable => level == SpecificationLevel.Allowable, 
			CombinationType.AllowableAndDeflections => level == SpecificationLevel.Allowable, 
			_ => false, 
		};
	}

	/// <summary>
	/// Only layers in mAllChildLayers are checked. A visible layer missing from Children is
	/// re-added and has its materials refreshed; a hidden one is removed from Children.
	/// </summary>
	private void UpdateVisibilityOfAllLayers()
	{
		foreach (GraphicObjectLayer layer in mAllChildLayers)
		{
			if (layer is ServiceCaseLayer)
			{
				ServiceCaseLayer serviceCaseLayer = layer as ServiceCaseLayer;
				if (serviceCaseLayer.Visible && !Children.Contains(serviceCaseLayer))
				{
					AddChildLayer(serviceCaseLayer);
					serviceCaseLayer.UpdateMaterials();
				}
				else if (!serviceCaseLayer.Visible && Children.Contains(serviceCaseLayer))
				{
					Children.Remove(serviceCaseLayer);
				}
			}
		}
	}

	public void RemoveLoadCase(LoadCase loadCase)
	{
		// Only mAllChildLayers is changed; the cache and Children keep any matching layer.
		mAllChildLayers.RemoveAll((GraphicObjectLayer child) => child is ServiceCaseLayer && ((ServiceCaseLayer)child).LoadCaseID == loadCase.ID);
	}

	public GraphicObjectLayer GetLoadLayer(Load p)
	{
		// The layer is looked up in mAllChildLayers first, then in the cache; only if both miss is
		// a new layer built.
		ServiceCaseLayer serviceCaseLayer = (ServiceCaseLayer)mAllChildLayers.FirstOrDefault((GraphicObjectLayer lay) => lay is ServiceCaseLayer && ((ServiceCaseLayer)lay).LoadCaseID == p.Parent.ID);
		if (serviceCaseLayer != null)
		{
			return serviceCaseLayer.GetLoadLayer(p);
		}
		serviceCaseLayer = mServiceCaseLayers.FirstOrDefault((ServiceCaseLayer lay) => lay.LoadCaseID == p.Parent.ID);
		if (serviceCaseLayer == null)
		{
			serviceCaseLayer = new ServiceCaseLayer(p.Parent, this);
			mServiceCaseLayers.Add(serviceCaseLayer);
			// A new layer is attached only while no ServiceCaseLayer is a child yet. For example,
			// when case A's layer is already a child, a load of new case B gets a cached but
			// unattached layer.
			if (!Children.Any((Visual3D lay) => lay is ServiceCaseLayer))
			{
				AddChildLayer(serviceCaseLayer);
			}
		}
		return serviceCaseLayer.GetLoadLayer(p);
	}

	private GraphicObjectLayer GetMovingCaseLayer(LoadCase c)
	{
		ServiceCaseLayer serviceCaseLayer = (ServiceCaseLayer)mAllChildLayers.FirstOrDefault((GraphicObjectLayer lay) => lay is ServiceCaseLayer && ((ServiceCaseLayer)lay).LoadCaseID == c.ID);
		if (serviceCaseLayer != null)
		{
			return serviceCaseLayer.MovingLoadLayer;
		}
		serviceCaseLayer = mServiceCaseLayers.FirstOrDefault((ServiceCaseLayer lay) => lay.LoadCaseID == c.ID);
		if (serviceCaseLayer == null)
		{
			serviceCaseLayer = new ServiceCaseLayer(c, this);
			mServiceCaseLayers.Add(serviceCaseLayer);
		}
		// Unlike GetLoadLayer, the layer is always attached here, and its MovingLoadLayer is
		// returned.
		AddChildLayer(serviceCaseLayer);
		return serviceCaseLayer.MovingLoadLayer;
	}

	public void DrawMeshedPlates()
	{
		mPlateVisuals.DrawMeshedPlates();
	}

	public void DeleteMesh()
	{
		if (mPlateVisuals != null)
		{
			mPlateVisuals.DeleteMesh();
		}
	}

	private void CreateNodeVisual(Node n)
	{
		// Node visuals get the support layer as well, so supports are drawn with their node.
		n.SetVisual(new NodeVisual(n, mNodeLayer, mSupportLayer));
	}

	private void CreateMemberVisual(Member m)
	{
		m.SetVisual(new MemberVisual(m, BaseVisual3D.VisualObjectType.MODEL_OBJECT, mMemberLayer));
	}

	private void CreatePlateVisual(Plate p)
	{
		p.SetVisual(new PlateVisual(p, BaseVisual3D.VisualObjectType.MODEL_OBJECT, mPlateLayer));
	}

	private void CreateAreaVisual(Area a)
	{
		a.SetVisual(new AreaVisual(a, mAreaLayer));
	}

	private void CreateSpringVisual(Spring s)
	{
		s.SetVisual(new SpringVisual(s, BaseVisual3D.VisualObjectType.MODEL_OBJECT, mSpringLayer));
	}

	private void CreateCableVisual(Cable c)
	{
		c.SetVisual(new CableVisual(c, BaseVisual3D.VisualObjectType.MODEL_OBJECT, mCableLayer));
	}

	private void CreateFoundationVisual(Foundation f)
	{
		f.SetVisual(new FoundationVisual(f, BaseVisual3D.VisualObjectType.MODEL_OBJECT, mFoundationLayer));
	}

	private void CreateNodeLoadVisual(NodeLoad nl)
	{
		// GetLoadLayer may build and cache the load case's layer as a side effect of creating this
		// visual.
		nl.SetVisual(new NodalLoadVisual(nl, GetLoadLayer(nl)));
	}

	private void CreatePlateLoadVisual(PlateLoad pl)
	{
		pl.SetVisual(new PlateLoadVisual(pl, GetLoadLayer(pl)));
	}

	private void CreateMemberLoadVisual(MemberLoad ml)
	{
		ml.SetVisual(new MemberLoadVisual(ml, GetLoadLayer(ml)));
	}

	private void CreateAreaSideLoadVisual(AreaSideLoad nl)
	{
		nl.SetVisual(new AreaSideLoadVisual(nl, GetLoadLayer(nl)));
	}

	private void CreateAreaLoadVisual(AreaLoad nl)
	{
		nl.SetVisual(new AreaLoadVisual(nl, GetLoadLayer(nl)));
	}

	private void CreateMovingLoadVisual(MovingLoadCase mv)
	{
		// Moving load visuals go on the MovingLoadLayer of their case layer, which
		// GetMovingCaseLayer always attaches.
		mv.SetVisual(new MovingLoadVisual(mv, GetMovingCaseLayer(mv)));
	}

}
