/*
 * Provides property-grid view models for a node load and for its ASCE 7 helper settings, and
 * leaves the wrapped load itself untouched. UINewNodeLoad puts type changes into a copied template
 * and keeps each magnitude in its own fields. It owns a UIUserLoadHelper, and its Template falls
 * back to a copy that carries the helper's template when no type change is pending.
 * UIUserLoadHelper stages helper edits as new UserLoadHelper values. When the user picks the tool
 * entry it only raises a flag, and a later static Handle call runs the external tool and assigns
 * the user load it creates.
 */
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.Data.Load;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Data.Structure;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ASCE7 = IXRARIX.Data.Load.ASCE7;


namespace IXRARIX.VisualAnalysis.Management.ViewModels {
    [DisplayName("New Node Load")]
    public class UINewNodeLoad : UIObject {

        private NodeLoad mOriginal;
        private NodeLoad mTemplate;
        public UINewNodeLoad(NodeLoad load) {
            Debugging.AssertObject(load, "load sent to UINewNodeLoad");
            mOriginal = load;
            mTemplate = null;
            // Both the width and height rows are enabled; the helper reads the load's user-load
            // helper and service case at construction.
            UILoadHelper = new UIUserLoadHelper(mOriginal, true, true);
        }
        #region INTERFACE

        /// <summary>
        /// The first four values are the kinds used by plain loads. ForceX, ForceY and ForceZ serve
        /// user loads, where a value's distance from ForceX is cast to and from NodeLoadType.
        /// </summary>
        public enum NodeLoadBaseType { Force, Moment, Settlement, Rotation, ForceX, ForceY, ForceZ }
        [Category("Nodal Load")]
        public NodeLoadBaseType Type { 
            get {
                // Normalizes the cached mType to the load's kind before returning it. A user load
                // still holding one of the first four values gets ForceX plus its NodeLoadType's
                // integer value; for example, 2 gives ForceZ. A plain load holding an axis value
                // falls back to Force.
                if (mOriginal.IsUserLoad && mType < NodeLoadBaseType.ForceX) mType = NodeLoadBaseType.ForceX + (int)mOriginal.Type;
                else if (!mOriginal.IsUserLoad && mType >= NodeLoadBaseType.ForceX) mType = NodeLoadBaseType.Force;

                return mType; 
            }
            set {
                if (mType != value) {
                    // A fresh copy of the original is made on each change, so any earlier pending
                    // edit is replaced.
                    mTemplate = null;
                    mTemplate = new NodeLoad(mOriginal);
                    mType = value;

                    // For a user load, the axis is recovered from the offset: ForceZ - ForceX is
                    // 2, which is cast to NodeLoadType.
                    if( mOriginal.IsUserLoad)
                        mTemplate.Type = (NodeLoadType)(mType - NodeLoadBaseType.ForceX);
                    else {
                        // A plain load gets a default axis for the chosen kind: X for force and
                        // settlement, Z for moment and rotation.
                        if (mType == NodeLoadBaseType.Force)
                            mTemplate.Type = NodeLoadType.ForceX;
                        else if (mType == NodeLoadBaseType.Moment)
                            mTemplate.Type = NodeLoadType.MomentZ;
                        else if (mType == NodeLoadBaseType.Settlement)
                            mTemplate.Type = NodeLoadType.SettlementX;
                        else if (mType == NodeLoadBaseType.Rotation)
                            mTemplate.Type = NodeLoadType.RotationZ;
                    }
                }
            } 
        }

        [Description(@"Applied load in X or -X, sign controls the direction.")]
        [Category("Magnitude")]
        [Units(ETUnit.FORCE_UNIT, ETUnitRange.NOT_ZERO_VALUE)]
        public double MagnitudeX {
            // A user load reports the wrapped load's own magnitude, which is locked in the grid;
            // otherwise the value typed into this view model is returned.
            get { if (mOriginal.IsUserLoad) return mOriginal.Magnitude; return mMagnitudeX; }
            set { mMagnitudeX = value; }
        }

        [Description(@"Applied load in Y or -Y, sign controls the direction.")]
        [Category("Magnitude")]
        [Units(ETUnit.FORCE_UNIT, ETUnitRange.NOT_ZERO_VALUE)]
        public double MagnitudeY {
            get { return mMagnitudeY; }
            set { mMagnitudeY = value; }
        }

        [Description(@"Applied load in Z or -Z, sign controls the direction.")]
        [Category("Magnitude")]
        [Units(ETUnit.FORCE_UNIT, ETUnitRange.NOT_ZERO_VALUE)]
        public double MagnitudeZ {
            get { return mMagnitudeZ; }
            set { mMagnitudeZ = value; }
        }

        [DisplayName("On Node")]
        [Category("Placement")]
        public string Node {
            get { return mOriginal.NodeName; }
        }

        public UIUserLoadHelper UILoadHelper { get; private set; }

        [Browsable(false)]
        public NodeLoad Template {
            get {
                // Built lazily only when no type edit is pending and the helper holds a change; a
                // pending type edit takes precedence, and the helper's template is not merged into
                // it.
                if (mTemplate == null && UILoadHelper.Template != null) {
                    mTemplate = new NodeLoad(mOriginal);
                    mTemplate.AssignUserLoad(UILoadHelper.Template);
                }
                return mTemplate;
            }
        }

        /// <summary>
        /// Resets the pending edits of both this object and the helper, and rebinds the helper to
        /// the current mOriginal.
        /// </summary>
        public void ClearTemplate() {
            mTemplate = null;
            UILoadHelper.ClearTemplate(mOriginal);
        }

        /// <summary>
        /// Only acts on user loads: the wrapped load moves to parentCase and gets a helper built on
        /// ASCE7.UserLoad.None. Parent is set before ClearTemplate so that the helper picks up the
        /// new case's service case and load source.
        /// </summary>
        public void UpdateLoadCase(LoadCase parentCase) {
            if (mOriginal.IsUserLoad && UILoadHelper != null) {
                mOriginal.Parent = parentCase;
                UserLoadHelper helper = new UserLoadHelper(ASCE7.UserLoad.None, 0d, 0d, false);
                mOriginal.AssignUserLoad(helper);
                ClearTemplate();
            }
        }

        [Browsable(false)]
        public NodeLoad WrappedLoad {
            get {
                return mOriginal;
            }
            // Swapping the wrapped load drops pending edits and rebinds the helper to the new
            // load's helper and case.
            set {
                Debugging.AssertObject(value, @"null passed to NodeLoad.WrappedLoad.Set");
                mOriginal = value;
                mTemplate = null;
                UILoadHelper.ClearTemplate(mOriginal);
            }
        }

        #endregion

        #region UIOBJECT

        /// <summary>
        /// Labels offered for a plain load's Type; EnumConverter hands the grid one of these maps.
        /// </summary>
        static readonly Dictionary<string, Enum> mTypeMap = 
            new Dictionary<string, Enum>( ) { 
                { @"Force" , NodeLoadBaseType.Force },
                { @"Moment" , NodeLoadBaseType.Moment },
                { @"Settlement" , NodeLoadBaseType.Settlement },
                { @"Rotation" , NodeLoadBaseType.Rotation }
            };

        static readonly Dictionary<string, Enum> mTypeMapForUserLoad = 
            new Dictionary<string, Enum>( ) { 
                { @"Force X" , NodeLoadBaseType.ForceX },
                { @"Force Y" , NodeLoadBaseType.ForceY },
                { @"Force Z" , NodeLoadBaseType.ForceZ },
            };

        /// <summary>
        /// Plane structures get no Z force choice.
        /// </summary>
        static readonly Dictionary<string, Enum> mTypeMapForUserLoadPlaneFrame =
            new Dictionary<string, Enum>( ) {
                { @"Force X" , NodeLoadBaseType.ForceX },
                { @"Force Y" , NodeLoadBaseType.ForceY },
            };

        /// <summary>
        /// Picks a map by load kind and, for user loads, by whether the project criteria mark a
        /// plane structure; any other property gets null.
        /// </summary>
        public override IReadOnlyDictionary<string, Enum> EnumConverter( string propertyName ) {
            if (propertyName == @"Type") {
                if (!mOriginal.IsUserLoad) return mTypeMap;

                if (!VA.Controller.Project.Criteria.IsPlaneStructure) {
                    return mTypeMapForUserLoad;
                }
                else
                    return mTypeMapForUserLoadPlaneFrame;
            }

            return null;
        }

        public override bool IsPropertyReadOnly( string propertyName ) {
            // A user load's magnitude comes from its helper, so every Magnitude row is locked.
            if (mOriginal.IsUserLoad && propertyName.Contains( @"Magnitude" ))
                return true;

            return base.IsPropertyReadOnly( propertyName );
        }

        public override bool Visible( string propertyName, string categoryName ) {
            // A user load shows only MagnitudeX, which DisplayName labels Force.
            if (mOriginal.IsUserLoad) {
                if (propertyName == @"MagnitudeY" ||
                    propertyName == @"MagnitudeZ")
                    return false;
            }

            // In a plane structure, forces and settlements keep only the X and Y rows, and moments
            // and rotations keep only Z. The axis values used by user loads match neither rule.
            if (VA.Controller.Project.Criteria.IsPlaneStructure) {
                if ((Type == NodeLoadBaseType.Force || Type == NodeLoadBaseType.Settlement) &&
                   propertyName == @"MagnitudeZ")
                    return false;

                if ((Type == NodeLoadBaseType.Moment || Type == NodeLoadBaseType.Rotation) &&
                    (propertyName == @"MagnitudeX" || propertyName == @"MagnitudeY"))
                    return false;
            }

            return base.Visible( propertyName, categoryName );
        }

        public override UnitsAttribute UnitsAttribute( string propertyName ) {
            if (propertyName == @"MagnitudeX" ||
                propertyName == @"MagnitudeY" ||
                propertyName == @"MagnitudeZ") {

                if (mOriginal.IsUserLoad)
                    return new UnitsAttribute( ETUnit.FORCE_UNIT );

                // Reads the field rather than Type, so it sees the value as last normalized or
                // set; the unit follows the kind.
                switch (mType) {
                    case NodeLoadBaseType.Force:
                        return new UnitsAttribute( ETUnit.FORCE_UNIT );
                    case NodeLoadBaseType.Moment:
                        return new UnitsAttribute( ETUnit.MOMENT_UNIT );
                    case NodeLoadBaseType.Rotation:
                        return new UnitsAttribute( ETUnit.ANGLE_UNIT );
                    case NodeLoadBaseType.Settlement:
                        return new UnitsAttribute( ETUnit.LENGTH_SMALL_UNIT );
                }
            }

            return base.UnitsAttribute( propertyName );
        }

        public override string DisplayName( string propertyName ) {
            if (propertyName.Contains( @"Magnitude" )) {
                if (mOriginal.IsUserLoad) return "Force";

                switch (mType) {
                    case NodeLoadBaseType.Force:
                        // The axis letter is the property name's last character; for example,
                        // MagnitudeY with Moment gives "Moment Y".
                        return @"Force " + propertyName.Last();
                    case NodeLoadBaseType.Moment:
                        return @"Moment " + propertyName.Last();
                    case NodeLoadBaseType.Rotation:
                        return @"Rotation " + propertyName.Last();
                    case NodeLoadBaseType.Settlement:
                        return @"Settlement " + propertyName.Last();
                }
            }
            return base.DisplayName( propertyName );
        }

        #endregion

        #region FIELDS

        /// <summary>
        /// Cached kind; it starts as Force, the first enum value, until the Type getter normalizes
        /// it or a set changes it.
        /// </summary>
        NodeLoadBaseType mType;
        /// <summary>
        /// Magnitudes typed for plain loads, kept in this view model's fields.
        /// </summary>
        double mMagnitudeX;
        double mMagnitudeY;
        double mMagnitudeZ;

        #endregion
    }

    [DisplayName( @"Load Helper" )]
    public class UIUserLoadHelper : UIObject {

        /// <summary>
        /// Extra combo entry that requests the external load-helper tool instead of naming a stored
        /// load.
        /// </summary>
        static string ToolString = @"<Create ASCE 7 Load...>";

        public UIUserLoadHelper( Load load, bool useWidth, bool useHeight ) { 
            mParentLoad = load;
            // Null when the parent's case is not a ServiceCase, which hides every row in Visible
            // and skips the lookups that need a load source.
            mServiceCase = mParentLoad.Parent as ServiceCase;
            mOriginal = load.UserLoadHelper;
            mUseWidth = useWidth;
            mUseHeight = useHeight;
            mNeedHelper = false;
        }

        #region INTERFACE

        [Browsable(false)]
        public bool NeedLoadHelper { get { return mNeedHelper; } }

        [Browsable(false)]
        public UserLoadHelper Template { get { return mTemplate; } }

        /// <summary>
        /// Rebinds to load, which may differ from the constructor's, and drops any pending choice
        /// or tool request.
        /// </summary>
        public void ClearTemplate(Load load) {
            mTemplate = null;
            mParentLoad = load;
            mServiceCase = mParentLoad.Parent as ServiceCase;
            mOriginal = load.UserLoadHelper;
            mNeedHelper = false;
        }

        #endregion

        #region FIELDS

        Load mParentLoad;
        ServiceCase mServiceCase;
        /// <summary>
        /// The helper currently on the parent load; getters read it, and the With methods build new
        /// helpers from it.
        /// </summary>
        UserLoadHelper mOriginal;
        UserLoadHelper mTemplate;
        bool mUseWidth;
        bool mUseHeight;
        bool mNeedHelper;

        #endregion

        #region UIOBJECT

        [DisplayName( @"ASCE 7 Load" )]
        [Description( @"Select from one of the predefined ASCE 7 loads to use." )]
        [Category( @"Magnitude" )]
        [StringComboBox]
        public string LoadHelperName {
            get { return mOriginal.Name; }
            set {
                // Cleared first, so any later choice cancels an earlier tool request.
                mNeedHelper = false;

                if (value == ASCE7.UserLoad.None.Name) {
                    mTemplate = UserLoadHelper.DummyHelper;
                    return;
                }

                // The tool entry makes no template; it sets the flag and calls
                // InvalidateCategories, and the tool itself runs later through Handle.
                if (value == ToolString) {
                    mNeedHelper = true;

                    InvalidateCategories();
                    return;
                }

                // Other names are looked up in the service case's load source; an unknown name, or
                // no service case, leaves the template as it was.
                if (mServiceCase != null) {
                    ASCE7.UserLoad found = ASCE7.UserLoadDatabase.DB.FindLoadByName( mServiceCase.LoadSource, value );
                    if (found != null)
                        mTemplate = mOriginal.WithUserLoad( found );
                }
            }
        }

        [DisplayName( @"Defined Pressure" )]
        [Description( @"Pre-defined load pressure, specified in the load helper tool." )]
        [Category( @"Magnitude" )]
        [Units( ETUnit.PRESSURE_UNIT )]
        public double UserLoadMagnitude { get { return mOriginal.PressureMagnitude; } }

        [DisplayName( @"Reverse Load Sign" )]
        [Category( @"Magnitude" )]
        [Description( @"Should this load's direction be reversed? (A negative sign is interpreted as the opposite direction.)" )]
        [BooleanText("Yes", "No")]
        public bool Reverse {
            get { return mOriginal.ReverseSign; }
            set {
                // Only a differing value makes a template; setting the current value leaves any
                // earlier template in place.
                if (mOriginal.ReverseSign != value)
                    mTemplate = mOriginal.WithReverse( value );
            }
        }

        [Description( @"What rectangular width does this distributed load act over?" )]
        [DisplayName( @"Tributary Width" )]
        [Category( @"Magnitude" )]
        [Units( ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.POSITIVE_VALUE )]
        public double TributaryWidth {
            get { return mOriginal.Width; }
            set {
                // Zero and negative widths are ignored, as is a value equal to the current width.
                if (!DoubleUtility.Equals( mOriginal.Width, value ) && value > 0)
                    mTemplate = mOriginal.WithWidth( value );
            }
        }

        [DisplayName( @"Tributary Height" )]
        [Description( @"What rectangular height does this distributed load act over?" )]
        [Category( @"Magnitude" )]
        [Units( ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.POSITIVE_VALUE )]
        public double TributaryHeight {
            get { return mOriginal.Height; }
            set {
                if (!DoubleUtility.Equals( mOriginal.Height, value ) && value > 0)
                    mTemplate = mOriginal.WithHeight( value);
            }
        }

        public override bool Visible( string propertyName, string categoryName ) {
            // The checks run in order, and any failure hides the row: a current helper, the tool
            // installed, a parent that can be a user load, a service case and a known load source.
            if (mOriginal == null || !LoadHelper.IsInstalled)
                return false;

            if (mParentLoad == null || !mParentLoad.CanBeUserLoad)
                return false;

            if (mServiceCase == null)
                return false;

            if (!LoadHelper.HasLoadSource(mServiceCase.LoadSource))
                return false;

            // Checked before IsUserLoad so that a plain load can pick a helper load; because of
            // the earlier IsInstalled check, this returns true whenever it is reached.
            if (propertyName == @"LoadHelperName") {
                var match = ASCE7.UserLoadDatabase.DB.LoadsBySource( mServiceCase.LoadSource );
                return (match.Any() || LoadHelper.IsInstalled);
            }

            if (!mParentLoad.IsUserLoad)
                return false;

            // The read-only pressure shows only when the owner enabled width or height.
            if (propertyName == @"UserLoadMagnitude")
                return (mUseWidth || mUseHeight);

            if (propertyName == @"TributaryWidth")
                return (mUseWidth);

            if (propertyName == @"TributaryHeight")
                return (mUseHeight);

            return base.Visible( propertyName, categoryName );
        }

        public override bool IsPropertyReadOnly( string propertyName ) {
            if (propertyName == @"UserLoadMagnitude")
                return true;

            return base.IsPropertyReadOnly( propertyName );
        }

        public override IReadOnlyList<string> StringDropDownOptions( string propertyName ) {
            // Offers the source's stored loads, then the tool entry if it is installed, then the
            // current name if it is not yet listed. For example, stored A and B with current C
            // give A, B, the tool entry, C.
            if (propertyName == @"LoadHelperName" && mServiceCase != null) {
                var collection = ASCE7.UserLoadDatabase.DB.LoadsBySource( mServiceCase.LoadSource );
                var list = collection.Select( l => l.Name ).ToList();

                if (LoadHelper.IsInstalled) list.Add( ToolString );
                if (!list.Contains( mOriginal.Name )) list.Add( mOriginal.Name );

                return list;
            }

            return base.StringDropDownOptions( propertyName );
        }

        #endregion
        
        #region METHODS

        public static void Handle<T>( IEnumerable<UIUserLoadHelper> objects ) where T : Load, new() {
            // Takes only helpers that asked for the tool and whose parent load is a T; other kinds
            // wait for a call with their own T.
            List<T> toModify =
                objects.Where( l => l.NeedLoadHelper ).Select( l => l.mParentLoad ).OfType<T>().ToList();

            if (toModify.Count > 0)
                HandleLoadHelperDialog( toModify );
        }

        /// <summary>
        /// Runs the load-helper tool once for the helpers that asked for it, whatever the kind of
        /// their parent loads (node, member, plate, area or area-side loads), and gives each of
        /// those loads the user load the tool made.
        /// </summary>
        public static void Handle( IEnumerable<UIUserLoadHelper> objects ) {
            List<Load> toModify = objects.Where( l => l.NeedLoadHelper ).Select( l => l.mParentLoad ).ToList();
            if (toModify.Count == 0)
                return;

            // As for one kind, the first load's case fixes the load source for all.
            LoadSource loadSource = ( ( ServiceCase )toModify[0].Parent ).LoadSource;
            // Snapshot taken before the tool runs, so that the load it creates can be found by
            // difference; if several appear, the first is used.
            var loadsBeforeTool = ASCE7.UserLoadDatabase.DB.LoadsBySource( loadSource ).ToList();
            if (!VA.Controller.RunLoadHelper())
                return;

            var newUserLoad = ASCE7.UserLoadDatabase.DB.LoadsBySource( loadSource ).Except( loadsBeforeTool ).FirstOrDefault();
            if (newUserLoad == null)
                return;

            // Each kind gets its own modification set, so up to five ModifyLoads calls are made; a
            // parent of any other type is skipped.
            AssignUserLoad( toModify.OfType<NodeLoad>(), newUserLoad );
            AssignUserLoad( toModify.OfType<MemberLoad>(), newUserLoad );
            AssignUserLoad( toModify.OfType<PlateLoad>(), newUserLoad );
            AssignUserLoad( toModify.OfType<AreaLoad>(), newUserLoad );
            AssignUserLoad( toModify.OfType<AreaSideLoad>(), newUserLoad );
        }

        /// <summary>
        /// Gives the loads the user load: those in the project (positive ID) through one ModifyLoads
        /// command, the others in place.
        /// </summary>
        private static void AssignUserLoad<T>( IEnumerable<T> loads, ASCE7.UserLoad userLoad ) where T : Load, new() {
            ModificationSet<T> modifications = new ModificationSet<T>();
            foreach (T toMod in loads) {
                UserLoadHelper newHelper = toMod.UserLoadHelper.WithUserLoad( userLoad );
                if (toMod.ID > 0) {
                    T rightHandLoad = toMod.Clone() as T;
                    rightHandLoad.AssignUserLoad( newHelper );
                    modifications.Add( new ModificationPair<T>( toMod, rightHandLoad ) );
                }
                else {
                    toMod.AssignUserLoad( newHelper );
                }
            }

            // No command is sent when every load was updated in place.
            if (modifications.Count() > 0)
                VA.Controller.ModifyLoads( modifications );
        }

        private static void HandleLoadHelperDialog<T>( List<T> toModify ) where T : Load, new() {
            // The first load's case supplies the load source for the whole batch; its parent must
            // be a ServiceCase, or the cast throws.
            LoadSource loadSource = ( ( ServiceCase )toModify[0].Parent ).LoadSource;
            var loadsBeforeTool = ASCE7.UserLoadDatabase.DB.LoadsBySource( loadSource ).ToList();

            // Nothing changes if the tool returns false or adds no load.
            if (VA.Controller.RunLoadHelper()) {
                var newUserLoad =
                    ASCE7.UserLoadDatabase.DB.LoadsBySource( loadSource ).Except( loadsBeforeTool ).FirstOrDefault();
                if (newUserLoad != null) {
                    ModificationSet<T> modifications = new ModificationSet<T>();
                    foreach (T toMod in toModify) {
                        UserLoadHelper newHelper = toMod.UserLoadHelper.WithUserLoad( newUserLoad );

                        // A project load is changed through a clone paired with the original, so
                        // that one ModifyLoads call applies the whole batch; other loads are
                        // updated directly.
                        if (toMod.ID > 0) {
                            T rightHandLoad = toMod.Clone() as T;
                            rightHandLoad.AssignUserLoad( newHelper );

                            ModificationPair<T> pair = new ModificationPair<T>( toMod, rightHandLoad );
                            modifications.Add( pair );
                        }
                        else {
                            toMod.AssignUserLoad( newHelper );
                        }
                    }

                    if (modifications.Count() > 0)
                        VA.Controller.ModifyLoads( modifications );
                }
            }
        }

        #endregion
    }
}
