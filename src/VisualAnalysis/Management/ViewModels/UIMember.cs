/*
 * Wraps one structural member for a property grid, letting edits be staged without the setters
 * here ever writing to that member. Getters read the wrapped Member. Each setter first drops any
 * pending member edit; if the value really differs, it builds a new Member from the original that
 * carries the change, and a caller reads it through Template and resets it with ClearTemplates.
 * Section choices do not go into that member copy: they become a cloned section or a flag asking
 * for the custom blob dialog or ShapeBuilder. Taper and semi-rigid edits live in child
 * view-models, which Template consults after the member edit. Offsets are shown either in local
 * axes or as if beta were zero, under one static setting, and the overrides at the end supply enum
 * labels, the Source list, and which entries are hidden, expanded or locked.
 */
namespace IXRARIX.VisualAnalysis.Management.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using IXRARIX.Core;
    using IXRARIX.Core.Engineering;
    using IXRARIX.Core.Geometry;
    using IXRARIX.Core.Interfaces;
    using IXRARIX.Core.Units;
    using IXRARIX.Core.Utility;
    using IXRARIX.Core.Utility.Reflection;
    using IXRARIX.Data;
    using IXRARIX.Data.Materials;
    using IXRARIX.Data.Shapes;
    using IXRARIX.VisualAnalysis.Data.Structure;
    using Node = Data.Structure.Node;

    /// <summary>
    /// A caller reads Template, SectionTemplate, NeedBlobDialog and NeedShapeBuilder after an edit
    /// and calls ClearTemplates once it has applied them. Most setters only reset mTemplate, so a
    /// section clone from an earlier Source edit stays pending until ClearTemplates or another
    /// Source assignment removes it.
    /// </summary>
    [DisplayName("Member")]
    public class UIMember : UIObject
    {
        /// <summary>
        /// The member being edited; every getter and every "did it change" comparison reads from
        /// it, and each pending edit is built from it.
        /// </summary>
        protected readonly Member mOriginal;
        /// <summary>
        /// Pending member edit: null when the last setter changed nothing, otherwise a new Member
        /// from mOriginal with that edit applied. Setters null it first, so only the most recent
        /// edit survives.
        /// </summary>
        protected Member mTemplate;
        /// <summary>
        /// Child view-models built from the same member that hold their own pending edits; Template
        /// falls back to them, semi-rigid first, when mTemplate is null.
        /// </summary>
        private UITaper mTaper;
        private UISemiRigidEnd mSemiRigid;
        /// <summary>
        /// Clone of the base shape picked through Source, or null; only the Source setter and
        /// ClearTemplates reset it.
        /// </summary>
        private ISection mSectionTemplate;
        /// <summary>
        /// Set when Source picks "&lt;Add Custom Blob...&gt;" or "&lt;ShapeBuilder...&gt;". No
        /// section object exists for these entries, so opening the matching dialog is left to the
        /// caller.
        /// </summary>
        private bool mNeedBlobDialog;
        private bool mNeedShapeBuilder;
        /// <summary>
        /// Offsets are typed and shown either in the member's local axes or in those axes rotated
        /// back as if beta were zero.
        /// </summary>
        public enum OffsetSystemEnum { LocalCoordinates, BetaZeroCoordinates };
        /// <summary>
        /// Static, so one choice applies to every UIMember and survives between selections;
        /// switching it changes how every instance displays and interprets offsets.
        /// </summary>
        private static OffsetSystemEnum mOffsetSystem = OffsetSystemEnum.LocalCoordinates;
        /// <summary>
        /// Grid labels for the connection types, handed out by EnumConverter; keys are the text the
        /// grid shows and values are the enum members stored, with "&lt;See Releases&gt;" labelling
        /// Other.
        /// </summary>
        private static Dictionary<string, Enum> mConnectionTypeMap = new Dictionary<string, Enum>
        {
            { "Rigid Connect", Member.ConnectionType.RigidConnect },
            { "Simple Connect", Member.ConnectionType.SimpleConnect },
            { "Simple-Rigid", Member.ConnectionType.Simple_Rigid },
            { "Rigid-Simple", Member.ConnectionType.Rigid_Simple },
            { "<See Releases>", Member.ConnectionType.Other }
        };
        /// <summary>
        /// The action, framing and end-zone maps follow the same scheme: label text to the enum
        /// value the matching property stores.
        /// </summary>
        private static Dictionary<string, Enum> mActionMap = new Dictionary<string, Enum>
        {
            { "Normal (2-way)", OneWayAction.Normal },
            { "Tension only", OneWayAction.TensionOnly },
            { "Compression only", OneWayAction.CompressionOnly }
        };
        private static Dictionary<string, Enum> mFramingMap = new Dictionary<string, Enum>
        {
            { "Beam", Framing.Beam },
            { "Column", Framing.Column },
            { "Bracing", Framing.Bracing }
        };
        private static Dictionary<string, Enum> mEndZoneTypeMap = new Dictionary<string, Enum>
        {
            { "None", EndZoneType.None },
            { "Rigid", EndZoneType.Rigid },
            { "Flexible", EndZoneType.Flexible }
        };
        /// <summary>
        /// Labels for the offset system; unlike the others its values come from this class's own
        /// enum, not a model type.
        /// </summary>
        private static Dictionary<string, Enum> mOffsetTypeMap = new Dictionary<string, Enum>
        {
            { "Local Coordinates", OffsetSystemEnum.LocalCoordinates },
            { "Beta Zero Coordinates", OffsetSystemEnum.BetaZeroCoordinates }
        };

        #region Initialization

        /// <summary>
        /// Starts with nothing pending: no member edit, no section, no dialog requests.
        /// </summary>
        public UIMember(Member m)
        {
            // Checked first because the child view-models below dereference the member
            // immediately.
            Debugging.AssertObject(m, "member sent to UIMember");
            mOriginal = m;
            // The taper wrapper receives the whole member, while the semi-rigid wrapper receives
            // only its SemiRigidEnds; ClearTemplates later passes it the same source again.
            mTaper = new UITaper(mOriginal);
            mSemiRigid = new UISemiRigidEnd(mOriginal.SemiRigidEnds);
            mTemplate = null;
            mSectionTemplate = null;
            mNeedBlobDialog = false;
            mNeedShapeBuilder = false;
        }

        #endregion
        #region Description/Category

        /// <summary>
        /// Most editable properties below follow this setter: clear mTemplate, compare the incoming
        /// value with the one read from mOriginal, and only on a difference build a new Member from
        /// the original with that value. Assigning the current value leaves Template to fall
        /// through to the semi-rigid or taper edits.
        /// </summary>
        [Category("General")]
        [Description("Enter a descriptive name for the member.  Good names help you locate and sort results and filter graphic views.")]
        public string Name
        {
            get { return mOriginal.Name; }
            set
            {
                // Cleared before the comparison, so an unchanged edit cannot leave an older
                // pending member behind.
                mTemplate = null;
                if (value != Name)
                {
                    mTemplate = new Member(mOriginal);
                    mTemplate.Name = value;
                }
            }
        }

        #endregion
        #region Shape

        /// <summary>
        /// The getter returns a custom blob's own section name, which is how blobs appear in the
        /// drop-down; every other source returns that source's display name.
        /// </summary>
        [Category("Shape")]
        [DisplayName("Source")]
        [Description("Selects the source to use for the member cross-section. Rigid links \r\n" +
                     "are short, stiff member elements used to connect two nodes at some \r\n" +
                     "offset.  They are used to control the transfer of forces between \r\n" +
                     "elements framing into these nodes. By changing a member to a rigid \r\n" +
                     "link, you let VisualAnalysis worry about the stiffness of the member.")]
        [StringComboBox]
        public string Source
        {
            get
            {
                ShapeSource source = mOriginal.Section.Source;
                if (source == ShapeSource.CustomBlob)
                    return mOriginal.Section.SectionName;
                return source.Name();
            }
            set
            {
                string newSectionName = value;
                // All section-related pending state is reset, so each edit ends in exactly one
                // outcome: a section clone, one dialog flag, or nothing.
                mTemplate = null;
                mSectionTemplate = null;
                mNeedBlobDialog = false;
                mNeedShapeBuilder = false;
                // Picking the entry already shown does nothing, which also keeps an existing blob
                // from being re-resolved by name.
                if (Source != newSectionName)
                {
                    // The text is first tried as a ShapeSource name. A match selects a source
                    // type, and a miss means either a special "<...>" entry or the name of an
                    // existing section.
                    ShapeSource? source = newSectionName
                        .Parse<ShapeSource>();
                    if (source != null)
                    {
                        // Reuses the first section in the model with that source; for example,
                        // picking the rigid-link source again takes the model's existing
                        // rigid-link section rather than a fresh default.
                        var section
                            = VA.Controller.Project.Model.MemberSections.FirstOrDefault(
                                sec => sec.Source == source);
                        if (section == null)
                        {
                            // No section of this source exists yet, so a default one is created.
                            section = MemberSection.CreateDefault((ShapeSource) source);
                            // A default cannot stand in for a custom blob; the drop-down offers
                            // "<Add Custom Blob...>" in place of that source's name, so a blob is
                            // not expected to come through this branch.
                            Debugging.CheckCondition(source != ShapeSource.CustomBlob);
                        }
                        // What becomes pending is a clone of the section's base shape, not the
                        // model's section object itself.
                        mSectionTemplate = section
                                .CloneOfBaseShape();
                    }
                    else if (newSectionName == "<Add Custom Blob...>")
                        mNeedBlobDialog = true;
                    else if (newSectionName == "<ShapeBuilder...>")
                        mNeedShapeBuilder = true;
                    else
                    {
                        // Any other text is treated as the name of a section already in the model,
                        // as listed by StringDropDownOptions, and the first section with that name
                        // is used.
                        var section
                            = VA.Controller.Project.Model.MemberSections.FirstOrDefault(
                                sec => sec.SectionName == newSectionName);
                        // If no section has that name, the debug check reports it and no pending
                        // section is set.
                        Debugging.CheckCondition(section != null);
                        if (section != null)
                            mSectionTemplate = section.CloneOfBaseShape();
                    }
                }
            }
        }

        /// <summary>
        /// ParametricShape, DatabaseShape and BlobShape all show the current section name with no
        /// setter. Visible shows at most one of them, the one matching the current source, and each
        /// is edited through its dialog control.
        /// </summary>
        [Category("Shape")]
        [DisplayName("Parametric Shape")]
        [Description("Parametric shapes are standard shapes that allow you to define the \r\n" +
                     "dimensions.  They are often used for concrete analysis.  They are \r\n" +
                     "generally supported for design checks, however there are some limitations.")]
        [DialogControl]
        public string ParametricShape
        {
            get { return mOriginal.Section.SectionName; }
        }

        [Category("Shape")]
        [DisplayName("Type")]
        [Description("Selects the database shape to use.  These shapes are derived from \r\n" +
                     "industry-standard tables.  The shapes are loosely related to material \r\n" +
                     "type, but in VisualAnalysis, material is specified separately.")]
        [DialogControl]
        public string DatabaseShape
        {
            get { return mOriginal.Section.SectionName; }
        }

        [Category("Shape")]
        [DisplayName("Custom Blob")]
        [Description("Custom blobs let you define the properties of a cross section without defining \r\n" +
                     "its dimensions.You should consider using IXRARIX ShapeBuilder to create a custom \r\n" +
                     "named shape that persists for other projects and may also work for design unity \r\n" +
                     "checks.  There are many limitations to custom blob members, as you cannot \r\n" +
                     "taper them or design them, and they are available in the acitve project only.")]
        [DialogControl]
        public string BlobShape
        {
            get { return mOriginal.Section.SectionName; }
        }

        #endregion
        #region Material

        /// <summary>
        /// No setter; material changes arrive through SetMaterial. Visible hides it for rigid
        /// links.
        /// </summary>
        [Category("Material")]
        [Description("Select a predefined material from the material database.  Common materials have \r\n" +
                     "default properties.  Some materials allow you to specify strengths or other properties.")]
        [DisplayName("Name")]
        [DialogControl]
        public string Material
        {
            get { return mOriginal.Material.ShortName; }
        }

        [Category("Material")]
        [Description("Select to exlude the weight of this element from the analysis.")]
        [DisplayName("Weightless?")]
        public bool Weightless
        {
            get { return mOriginal.Weightless; }
            set
            {
                mTemplate = null;
                if (Weightless != value)
                {
                    mTemplate = new Member(mOriginal);
                    mTemplate.Weightless = value;
                }
            }
        }

        /// <summary>
        /// Returns the wrapped member's current material, not one from any pending template.
        /// </summary>
        public Material GetMaterial() { return mOriginal.Material; }

        /// <summary>
        /// Unlike the property setters, there is no comparison here: a template is always built,
        /// even for the current material, and it replaces any other pending member edit.
        /// </summary>
        public void SetMaterial(Material mat)
        {
            mTemplate = new Member(mOriginal);
            mTemplate.Material = mat;
        }

        #endregion
        #region Stiffness Factors

        /// <summary>
        /// The model stores stiffness factors as fractions and the grid shows percentages; a stored
        /// 0.35 reads as 35.
        /// </summary>
        private double GetKFactor(MemberStiffness c)
        { return mOriginal.StiffnessFactor(c)*100; }

        private void SetKFactor(MemberStiffness c, double value)
        {
            mTemplate = null;
            // The comparison is made in percent against the displayed value. Setting 50 on a
            // member stored at 0.5 leaves no template, while setting 60 stores 0.6.
            if (GetKFactor(c).NotEquals(value))
            {
                mTemplate = new Member(mOriginal);
                mTemplate.SetStiffnessFactor(c, value / 100);
            }
        }

        /// <summary>
        /// The four stiffness properties differ only in the MemberStiffness they pass. Visible
        /// hides %A, %Iy and %Iz for rigid links; %J has no case there, so it stays shown.
        /// </summary>
        [Category("Stiffness Factors")]
        [Description("The percentage of the gross axial stiffness to use. This is a crude way to analyze with\r\n" +
                     "cracked moments of inertia for concerete members or reduced stiffness in steel members due to\r\n" +
                     "residual stress.")]
        [DisplayName("%A")]
        [Units(ETUnit.UNITLESS_UNIT, IXRARIX.Core.Units.ETUnitRange.POSITIVE_VALUE)]
        public double StiffnessFactorX
        {
            get { return GetKFactor(MemberStiffness.Axial); }
            set { SetKFactor(MemberStiffness.Axial, value); }
        }

        [Category("Stiffness Factors")]
        [Description("The percentage of the gross torsional stiffness to use. This is a crude way to analyze with\r\n" +
                     "cracked moments of inertia for concerete members or reduced stiffness in steel members due to\r\n" +
                     "residual stress.")]
        [DisplayName("%J")]
        [Units(ETUnit.UNITLESS_UNIT, IXRARIX.Core.Units.ETUnitRange.POSITIVE_VALUE)]
        public double StiffnessFactorJ
        {
            get { return GetKFactor(MemberStiffness.Torsion); }
            set { SetKFactor(MemberStiffness.Torsion, value); }
        }

        [Category("Stiffness Factors")]
        [Description("The percentage of the gross moment of inertia to use. This is a crude way to analyze with\r\n" +
                     "cracked moments of inertia for concerete members or reduced stiffness in steel members due\r\n" +
                     "to residual stress.")]
        [DisplayName("%Iy")]
        [Units(ETUnit.UNITLESS_UNIT, IXRARIX.Core.Units.ETUnitRange.POSITIVE_VALUE)]
        public double StiffnessFactorY
        {
            get { return GetKFactor(MemberStiffness.WeakBending); }
            set { SetKFactor(MemberStiffness.WeakBending, value); }
        }

        [Category("Stiffness Factors")]
        [Description("The percentage of the gross moment of inertia to use. This is a crude way to analyze with\r\n" +
                     "cracked moments of inertia for concerete members or reduced stiffness in steel members due\r\n" +
                     "to residual stress.")]
        [DisplayName("%Iz")]
        [Units(ETUnit.UNITLESS_UNIT, IXRARIX.Core.Units.ETUnitRange.POSITIVE_VALUE)]
        public double StiffnessFactorZ
        {
            get { return GetKFactor(MemberStiffness.StrongBending); }
            set { SetKFactor(MemberStiffness.StrongBending, value); }
        }

        #endregion
        #region Connections

        /// <summary>
        /// The node is looked up by exact name. An unknown name or a closed project leaves
        /// mTemplate null, so the edit has no effect and reports nothing.
        /// </summary>
        [Category("Connections")]
        [DisplayName("Node 1")]
        [Description("Reconnects the member to a different node.")]
        public string Node1
        {
            get { return mOriginal.Node1.Name; }
            set
            {
                mTemplate = null;
                // Whether a project is open is checked before the project's model is used to
                // search nodes.
                if (Node1 != value && VA.Controller.IsProjectOpen)
                {
                    // FirstOrDefault takes the first match, so if two nodes share a name, the
                    // earliest in the model's order is used.
                    Node node = VA.Controller.Project.Model.Nodes.FirstOrDefault(n => n.Name == value);
                    if (node != null)
                    {
                        mTemplate = new Member(mOriginal);
                        mTemplate.Node1 = node;
                    }
                }
            }
        }

        /// <summary>
        /// Same lookup and failure behaviour as Node 1, for the member's second end.
        /// </summary>
        [Category("Connections")]
        [DisplayName("Node 2")]
        [Description("Reconnects the member to a different node.")]
        public string Node2
        {
            get { return mOriginal.Node2.Name; }
            set
            {
                mTemplate = null;
                if (Node2 != value && VA.Controller.IsProjectOpen)
                {
                    Node node = VA.Controller.Project.Model.Nodes.FirstOrDefault(n => n.Name == value);
                    if (node != null)
                    {
                        mTemplate = new Member(mOriginal);
                        mTemplate.Node2 = node;
                    }
                }
            }
        }

        /// <summary>
        /// IsPropertyReadOnly locks this unless the action is Normal, and CategoryStartsExpanded
        /// opens Releases for any type other than RigidConnect.
        /// </summary>
        [Category("Connections")]
        [DisplayName("Type")]
        [Description("Select typical member rigid or pinned connections.  \r\n" +
                     "You may also set 'End Releases' directly for greater control")]
        public Member.ConnectionType MemberConnectionType
        {
            get { return mOriginal.Connection; }
            set
            {
                mTemplate = null;
                if (value != MemberConnectionType)
                {
                    mTemplate = new Member(mOriginal);
                    mTemplate.Connection = (value);
                }
            }
        }

        /// <summary>
        /// Visible shows this only when the member's CanConnectCrossings is true.
        /// </summary>
        [Category("Connections")]
        [DisplayName("Connect Crossings?")]
        [Description("Should this member be connected to any elements it crosses?  \r\n" +
                     "If you select 'No' there will be no force transfer between this member and the other.\r\n" +
                     "If you select 'Yes', an auto-node will split and connect this member in the FEA model.\r\n" +
                     "\r\nGenerally, you want these connections, but in some cases (e.g. X-bracing),\r\n" +
                     "you may want to turn this off. Use the Filter option to show or hide these graphically.\r\n" +
                     "\r\nRigid link members, tapered members and one-way action members cannot be \r\n" +
                     "connected at crossings.")]
        [BooleanText("Yes", "No")]
        public bool ConnectCrossings
        {
            get { return mOriginal.ConnectCrossings; }
            set
            {
                mTemplate = null;
                if (ConnectCrossings != value)
                {
                    mTemplate = new Member(mOriginal);
                    mTemplate.ConnectCrossings = value;
                }
            }
        }

        #endregion
        #region Releases

        /// <summary>
        /// Twelve release properties, one for each of Fx, Fy, Fz, Mx, My and Mz at each end, share
        /// this pattern. The whole Releases category is hidden unless the action is Normal, and the
        /// Mx pair is also hidden for plane structures.
        /// </summary>
        [Category("Releases")]
        [DisplayName("Axial, Fx 1")]
        [Description("Checking this allows the frame member to slide along its longitudinal axis.  \r\n" +
                     "When editing a member group, a grayed box indicates a 'leave unchanged' state.  \r\n" +
                     "If left gray, each member will retain its current release state for this direction.")]
        [BooleanText("Released", "Rigid")]
        public bool ReleaseFx1
        {
            get { return mOriginal.ReleaseFx1; }
            set
            {
                mTemplate = null;
                if (value != ReleaseFx1)
                {
                    mTemplate = new Member(mOriginal);
                    mTemplate.ReleaseFx1 = value;
                }
            }
        }

        [Category("Releases")]
        [DisplayName("Shear, Fy 1")]
        [Description("Checking this allows the frame member to deflect in this local direction.  \r\n" +
                     "The member will carry no shear force across the joint.  When editing a \r\n" +
                     "member group, a grayed box indicates a 'leave unchanged' state.  If left \r\n" +
                     "gray, each member willretain its current release state for this direction.")]
        [BooleanText("Released", "Rigid")]
        public bool ReleaseFy1
        {
            get { return mOriginal.ReleaseFy1; }
            set
            {
                mTemplate = null;
                if (value != ReleaseFy1)
                {
                    mTemplate = new Member(mOriginal);
                    mTemplate.ReleaseFy1 = value;
                }
            }
        }

        [Category("Releases")]
        [DisplayName("Shear, Fz 1")]
        [Description("Checking this allows the frame member to deflect in this local direction.  \r\n" +
                     "The member will carry no shear force across the joint.  When editing a \r\n" +
                     "member group, a grayed box indicates a 'leave unchanged' state.  If left \r\n" +
                     "gray, each member willretain its current release state for this direction.")]
        [BooleanText("Released", "Rigid")]
        public bool ReleaseFz1
        {
            get { return mOriginal.ReleaseFz1; }
            set
            {
                mTemplate = null;
                if (value != ReleaseFz1)
                {
                    mTemplate = new Member(mOriginal);
                    mTemplate.ReleaseFz1 = value;
                }
            }
        }

        [Category("Releases")]
        [DisplayName("Torsion, Mx 1")]
        [Description("Checking this allows the frame member to spin about its long axis.  When \r\n" +
                     "editing a member group, a grayed box indicates a 'leave unchanged' state.  \r\n" +
                     "If left gray, each member will retain its current release state for this direction.")]
        [BooleanText("Released", "Rigid")]
        public bool ReleaseMx1
        {
            get { return mOriginal.ReleaseMx1; }
            set
            {
                mTemplate = null;
                if (value != ReleaseMx1)
                {
                    mTemplate = new Member(mOriginal);
                    mTemplate.ReleaseMx1 = value;
                }
            }
        }

        [Category("Releases")]
        [DisplayName("Weak, My 1")]
        [Description("Checking this allows the frame member to rotate about this local axis.  The \r\n" +
                     "member will carry no moment across the joint--essentially forming a hinge.  \r\n" +
                     "When editing a member group, a grayed box indicates a 'leave unchanged' state.  \r\n" +
                     "If left gray, each member will retain its current release state for this direction.")]
        [BooleanText("Released", "Rigid")]
        public bool ReleaseMy1
        {
            get { return mOriginal.ReleaseMy1; }
            set
            {
                mTemplate = null;
                if (value != ReleaseMy1)
                {
                    mTemplate = new Member(mOriginal);
                    mTemplate.ReleaseMy1 = value;
                }
            }
        }

        [Category("Releases")]
        [DisplayName("Strong, Mz 1")]
        [Description("Checking this allows the frame member to rotate about this local axis.  The \r\n" +
                     "member will carry no moment across the joint--essentially forming a hinge.  \r\n" +
                     "When editing a member group, a grayed box indicates a 'leave unchanged' state.  \r\n" +
                     "If left gray, each member will retain its current release state for this direction.")]
        [BooleanText("Released", "Rigid")]
        public bool ReleaseMz1
        {
            get { return mOriginal.ReleaseMz1; }
            set
            {
                mTemplate = null;
                if (value != ReleaseMz1)
                {
                    mTemplate = new Member(mOriginal);
                    mTemplate.ReleaseMz1 = value;
                }
            }
        }

        [Category("Releases")]
        [DisplayName("Axial, Fx 2")]
        [Description("Checking this allows the frame member to slide along its longitudinal axis.  \r\n" +
                     "When editing a member group, a grayed box indicates a 'leave unchanged' state.  \r\n" +
                     "If left gray, each member will retain its current release state for this direction.")]
        [BooleanText("Released", "Rigid")]
        public bool ReleaseFx2
        {
            get { return mOriginal.ReleaseFx2; }
            set
            {
                mTemplate = null;
                if (value != ReleaseFx2)
                {
                    mTemplate = new Member(mOriginal);
                    mTemplate.ReleaseFx2 = value;
                }
            }
        }

        [Category("Releases")]
        [DisplayName("Shear, Fy 2")]
        [Description("Checking this allows the frame member to deflect in this local direction.  \r\n" +
                     "The member will carry no shear force across the joint.  When editing a \r\n" +
                     "member group, a grayed box indicates a 'leave unchanged' state.  If left \r\n" +
                     "gray, each member willretain its current release state for this direction.")]
        [BooleanText("Released", "Rigid")]
        public bool ReleaseFy2
        {
            get { return mOriginal.ReleaseFy2; }
            set
            {
                mTemplate = null;
                if (value != ReleaseFy2)
                {
                    mTemplate = new Member(mOriginal);
                    mTemplate.ReleaseFy2 = value;
                }
            }
        }

        [Category("Releases")]
        [DisplayName("Shear, Fz 2")]
        [Description("Checking this allows the frame member to deflect in this local direction.  \r\n" +
                     "The member will carry no shear force across the joint.  When editing a \r\n" +
                     "member group, a grayed box indicates a 'leave unchanged' state.  If left \r\n" +
                     "gray, each member will retain its current release state for this direction.")]
        [BooleanText("Released", "Rigid")]
        public bool ReleaseFz2
        {
            get { return mOriginal.ReleaseFz2; }
            set
            {
                mTemplate = null;
                if (value != ReleaseFz2)
                {
                    mTemplate = new Member(mOriginal);
                    mTemplate.ReleaseFz2 = value;
                }
            }
        }

        [Category("Releases")]
        [DisplayName("Torsion, Mx 2")]
        [Description("Checking this allows the frame member to spin about its long axis.  When \r\n" +
                     "editing a member group, a grayed box indicates a 'leave unchanged' state.  \r\n" +
                     "If left gray, each member will retain its current release state for this direction.")]
        [BooleanText("Released", "Rigid")]
        public bool ReleaseMx2
        {
            get { return mOriginal.ReleaseMx2; }
            set
            {
                mTemplate = null;
                if (value != ReleaseMx2)
                {
                    mTemplate = new Member(mOriginal);
                    mTemplate.ReleaseMx2 = value;
                }
            }
        }

        [Category("Releases")]
        [DisplayName("Weak, My 2")]
        [Description("Checking this allows the frame member to rotate about this local axis.  The \r\n" +
                     "member will carry no moment across the joint--essentially forming a hinge.  \r\n" +
                     "When editing a member group, a grayed box indicates a 'leave unchanged' state.  \r\n" +
                     "If left gray, each member will retain its current release state for this direction.")]
        [BooleanText("Released", "Rigid")]
        public bool ReleaseMy2
        {
            get { return mOriginal.ReleaseMy2; }
            set
            {
                mTemplate = null;
                if (value != ReleaseMy2)
                {
                    mTemplate = new Member(mOriginal);
                    mTemplate.ReleaseMy2 = value;
                }
            }
        }

        [Category("Releases")]
        [DisplayName("Strong, Mz 2")]
        [Description("Checking this allows the frame member to rotate about this local axis.  The \r\n" +
                     "member will carry no moment across the joint--essentially forming a hinge.  \r\n" +
                     "When editing a member group, a grayed box indicates a 'leave unchanged' state.  \r\n" +
                     "If left gray, each member will retain its current release state for this direction.")]
        [BooleanText("Released", "Rigid")]
        public bool ReleaseMz2
        {
            get { return mOriginal.ReleaseMz2; }
            set
            {
                mTemplate = null;
                if (value != ReleaseMz2)
                {
                    mTemplate = new Member(mOriginal);
                    mTemplate.ReleaseMz2 = value;
                }
            }
        }

        #endregion
        #region Options

        /// <summary>
        /// No setter; Visible hides it whenever the section's angle is zero.
        /// </summary>
        [Category("Options")]
        [DisplayName("Principal Angle")]
        [Units(ETUnit.ANGLE_UNIT)]
        [Description("Angle between the section's geometric x axis, and its major principal axis (ccw +). \r\n" +
                     "Helpful for aligning unsymmetric shapes.")]
        public double PrincipalAngle
        {
            get { return mOriginal.Section.PrincipalAngle; }
        }

        /// <summary>
        /// The offset math below passes beta to Math.Cos and Math.Sin, so it is used in radians
        /// there.
        /// </summary>
        [Category("Options")]
        [DisplayName("Beta")]
        [Description("Rotates the member's local coordinate system about the local x axis.  \r\n" +
                     "The sign convention follows the right-hand-rule.  Certain member loads \r\n" +
                     "and results are defined with respect to the local coordinate system.")]
        [Units(ETUnit.ANGLE_UNIT, ETUnitRange.ANY_VALUE)]
        public double Beta
        {
            get { return mOriginal.Beta; }
            set
            {
                mTemplate = null;
                if (value.NotEquals(Beta))
                {
                    mTemplate = new Member(mOriginal);
                    mTemplate.Beta = value;
                    // Dirty hack:
                    // If you change these by hand, you are suppose to use the
                    // current values specified by the 'Offset system' setting.
                    // Because that value isn't supposed to effect the active document
                    // until we call save, we need to simulate that here.
                    if (mOffsetSystem == OffsetSystemEnum.BetaZeroCoordinates)
                    {
                        // These are the offsets as displayed under the old beta, because the
                        // OffsetY and OffsetZ getters read mOriginal rather than the template.
                        var x0 = OffsetY;
                        var y0 = OffsetZ;
                        // Converting them with the new beta keeps the displayed beta-zero offsets
                        // fixed while the stored local ones rotate. Local (1, 0) at beta 0, with a
                        // new beta of pi/2, becomes local (0, -1), which still displays as (1, 0).
                        IPoint3D x1 = GetMemberOffset(x0, y0, b: value);
                        mTemplate.OffsetY = x1.X;
                        mTemplate.OffsetZ = x1.Y;
                    }
                }
            }
        }

        /// <summary>
        /// Any value other than Normal hides the Releases category and makes the connection type
        /// read-only.
        /// </summary>
        [Category("Options")]
        [DisplayName("Action")]
        [Description("Restrict the stiffness based on axial forces.  The option is not \r\n" +
                     "available for 'combined members' or in nonlinear models.")]
        public OneWayAction MemberAction
        {
            get { return mOriginal.Action; }
            set
            {
                mTemplate = null;
                if (MemberAction != value)
                {
                    mTemplate = new Member(mOriginal);
                    mTemplate.Action = value;
                }
            }
        }

        [Category("Options")]
        [DisplayName("Framing")]
        [Description("Categorizes how member is treated in various places.  Columns are \r\n" +
                     "reported for drift; Braces are not loaded with area loads.")]
        public Framing MemberFraming
        {
            get { return mOriginal.FramingType; }
            set
            {
                mTemplate = null;
                if (MemberFraming != value)
                {
                    mTemplate = new Member(mOriginal);
                    mTemplate.FramingType = value;
                }
            }
        }

        /// <summary>
        /// The setter writes the shared static field directly and builds no template; every
        /// instance's offset getters and setters change at once.
        /// </summary>
        [Category("Options")]
        [DisplayName("Offset Coordinates")]
        [Description("What coordinates are the member offsets entered in?\r\n" +
                     "Local coordinates or Local coordiantes with beta = 0.")]
        public OffsetSystemEnum OffsetSystem
        {
            get { return mOffsetSystem; }
            set { mOffsetSystem = value; }
        }

        /// <summary>
        /// The getter rotates the stored local offsets into the chosen display system through
        /// GetOffsetsDisplay.
        /// </summary>
        [Category("Options")]
        [DisplayName("Offset y")]
        [Description("Offsets the member from its centerline to introduce eccentricities.  \r\n" +
                     "These values may be entered in the local member coordinates or \r\n" +
                     "in a system using the local coordinates as if beta were zero.")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.ANY_VALUE)]
        public double OffsetY
        {
            get { return GetOffsetsDisplay(mOriginal.OffsetY, mOriginal.OffsetZ).X; }
            set
            {
                mTemplate = null;
                // The new y is paired with the currently displayed z, and both are converted back
                // to local; in beta-zero mode, changing one displayed component alters both stored
                // ones.
                var offsets = GetMemberOffset(value, OffsetZ);
                // There is no equality check here, so any assignment, even of the same value,
                // yields a template that writes both offsets.
                mTemplate = new Member(mOriginal);
                mTemplate.OffsetY = offsets.X;
                mTemplate.OffsetZ = offsets.Y;
            }
        }

        [Category("Options")]
        [DisplayName("Offset z")]
        [Description("Offsets the member from its centerline to introduce eccentricities.  \r\n" +
                     "These values may be entered in the local member coordinates or \r\n" +
                     "in a system using the local coordinates as if beta were zero.")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.ANY_VALUE)]
        public double OffsetZ
        {
            get { return GetOffsetsDisplay(mOriginal.OffsetY, mOriginal.OffsetZ).Y; }
            set
            {
                mTemplate = null;
                // Mirror of OffsetY: the displayed y is kept and the new z replaces the displayed
                // z before both are converted to local.
                var offsets = GetMemberOffset(OffsetY, value);
                mTemplate = new Member(mOriginal);
                mTemplate.OffsetY = offsets.X;
                mTemplate.OffsetZ = offsets.Y;
            }
        }

        /// <summary>
        /// This gets member center line offsets converted to
        /// the selected local systems.
        /// <seealso cref="GetMemberOffset(double,
        /// double, System.Nullable{double})"/> 
        /// </summary>
        private IPoint3D GetOffsetsDisplay(double memberY, double memberZ)
        {
            // Rotates the stored local offsets by +beta. Local (1, 0) at beta pi/2 displays as (0,
            // 1); local mode or a zero beta returns the input as is.
            double beta = mOriginal.Beta;
            Point3D offsets = new Point3D(memberY, memberZ);
            if (mOffsetSystem == OffsetSystemEnum.BetaZeroCoordinates &&
                beta.NotZero())
            {
                // x is the displayed offset y and y is the displayed offset z; Point3D here
                // carries only these two components.
                double x = memberY*Math.Cos(beta) - memberZ*Math.Sin(beta);
                double y = memberZ*Math.Cos(beta) + memberY*Math.Sin(beta);
                offsets = new Point3D(x, y);
            }
            return offsets;
        }

        /// <summary>
        /// Converts the local, user specified offsets (based on the system
        /// selected from the dialog) to a pair of centerline (local) offsets.
        /// This allows us to compare offsets before and after the user's
        /// action.
        ///
        /// <example> Sample uses
        /// <code>
        /// double beta = member.Beta;
        /// Point3D offsets = new Point3D(member.MemberY, member.MemberY);
        /// offsets = GetMemberOffset(offsets.X, offsets.Y, beta);
        /// member.OffsetY = offsets.X;
        /// member.OffsetZ = offsets.Y;
        /// </code>
        /// </example>
        /// </summary>
        /// <param name="x0">The user provided offset</param>
        /// <param name="y0">The user provided offset</param>
        /// <param name="b">
        /// beta value to use or null to use the member's beta.</param>
        private IPoint3D GetMemberOffset(double x0, double y0, double? b = null)
        {
            // An explicit b overrides the member's beta, which lets the Beta setter convert with
            // the new angle before it is stored.
            double beta = mOriginal.Beta;
            if (b.HasValue)
                beta = b.Value;
            Point3D memberOffset = new Point3D(x0, y0);
            if (mOffsetSystem == OffsetSystemEnum.BetaZeroCoordinates && 
                beta.NotZero())
            {
                // Rotates by -beta, the inverse of GetOffsetsDisplay: displayed (0, 1) at beta
                // pi/2 returns to local (1, 0), undoing the example above.
                double y = x0*Math.Cos(beta) + y0*Math.Sin(beta);
                double x = y0*Math.Cos(beta) - x0*Math.Sin(beta);
                // The locals' names are crossed: y holds the new offset y and x the new offset z,
                // so Point3D(y, x) returns them in X-then-Y order.
                memberOffset = new Point3D(y, x);
            }
            return memberOffset;
        }

        #endregion
        #region Taper

        /// <summary>
        /// Visible keeps Taper and End Zones apart: a tapered member hides End Zones, and a
        /// non-None end zone hides Taper.
        /// </summary>
        [Category("Taper")]
        [DisplayName("Is Tapered")]
        [Description("Does the depth of the member vary along its length? \r\n" +
                     "Note: not all member shapes may be tapered.")]
        [BooleanText("Yes", "No")]
        public bool IsTapered
        {
            get { return mOriginal.IsTapered; }
            set
            {
                mTemplate = null;
                if (IsTapered != value)
                {
                    mTemplate = new Member(mOriginal);
                    mTemplate.IsTapered = value;
                }
            }
        }

        /// <summary>
        /// The taper view-model is shown only when IsTapered is true, and its template is last in
        /// the Template chain.
        /// </summary>
        public UITaper Taper { get { return mTaper; } }

        #endregion
        #region End Zones

        /// <summary>
        /// Setting None here hides Width 1 and Percent 1 through Visible.
        /// </summary>
        [Category("End Zones")]
        [DisplayName("End Zone 1")]
        [Description("Modifies member connection behavior by modifiying the stiffness near the \r\n" +
                     "ends.  Selects from more flexible to infinitely rigid.  To specify a special \r\n" +
                     "condition at one end but not the other, use a zero width at the normal end.")]
        public EndZoneType EndZone1
        {
            get { return mOriginal.EndZone1; }
            set
            {
                mTemplate = null;
                if (EndZone1 != value)
                {
                    mTemplate = new Member(mOriginal);
                    mTemplate.EndZone1 = (value);
                }
            }
        }

        [Category("End Zones")]
        [DisplayName("Width 1")]
        [Description("The distance from the start of the member to the end of the panel zone.  The \r\n" +
                     "member stiffness is modified over this width only.  Use zero for a normal start.")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
        public double EndZoneWidth1
        {
            get { return mOriginal.EndZoneWidth1; }
            set
            {
                mTemplate = null;
                // Plain != on doubles here, where other numeric setters use NotEquals.
                if (EndZoneWidth1 != value)
                {
                    // A zero width switches the end zone off instead of storing zero: assigning
                    // EndZone1 = None builds a template only if the zone was not already None, and
                    // the stored width stays unchanged.
                    if (value.IsZero())
                    {
                        EndZone1 = EndZoneType.None;
                    }
                    else
                    {
                        mTemplate = new Member(mOriginal);
                        mTemplate.EndZoneWidth1 = (value);
                    }
                }
            }
        }

        /// <summary>
        /// Stored in percent as entered, unlike the stiffness factors, which are divided by 100;
        /// Visible shows it only for Flexible zones.
        /// </summary>
        [Category("End Zones")]
        [DisplayName("Percent 1")]
        [Description("Percentage of member stiffness used over the end zone. \r\n" +
                     "Enter 100 for full stiffness.")]
        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double EndZonePercent1
        {
            get { return mOriginal.EndZonePercent1; }
            set
            {
                mTemplate = null;
                if (EndZonePercent1 != value)
                {
                    mTemplate = new Member(mOriginal);
                    mTemplate.EndZonePercent1 = (value);
                }
            }
        }

        [Category("End Zones")]
        [DisplayName("End Zone 2")]
        [Description("Modifies member connection behavior by modifiying the stiffness near the \r\n" +
                     "ends.  Selects from more flexible to infinitely rigid.  To specify a special \r\n" +
                     "condition at one end but not the other, use a zero width at the normal end.")]
        public EndZoneType EndZone2
        {
            get { return mOriginal.EndZone2; }
            set
            {
                mTemplate = null;
                if (EndZone2 != value)
                {
                    mTemplate = new Member(mOriginal);
                    mTemplate.EndZone2 = (value);
                }
            }
        }

        [Category("End Zones")]
        [DisplayName("Width 2")]
        [Description("The distance from the start of the panel zone to the end of the  member.  The \r\n" +
                     "member stiffness is modified over this width only.  Use zero for a normal end.")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
        public double EndZoneWidth2
        {
            get { return mOriginal.EndZoneWidth2; }
            set
            {
                mTemplate = null;
                if (EndZoneWidth2 != value)
                {
                    // Same rule as Width 1: zero sets EndZone2 to None rather than storing the
                    // width.
                    if (value.IsZero())
                    {
                        EndZone2 = EndZoneType.None;
                    }
                    else
                    {
                        mTemplate = new Member(mOriginal);
                        mTemplate.EndZoneWidth2 = (value);
                    }
                }
            }
        }

        [Category("End Zones")]
        [DisplayName("Percent 2")]
        [Description("Percentage of member stiffness used over the end zone.  \r\n" +
                     "Enter 100 for full stiffness")]
        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double EndZonePercent2
        {
            get { return mOriginal.EndZonePercent2; }
            set
            {
                mTemplate = null;
                if (EndZonePercent2 != value)
                {
                    mTemplate = new Member(mOriginal);
                    mTemplate.EndZonePercent2 = value;
                }
            }
        }

        #endregion
        #region Semi Rigid

        /// <summary>
        /// Template consults this child's edit after mTemplate, and its Any flag decides whether
        /// the Semi Rigid category starts expanded.
        /// </summary>
        public UISemiRigidEnd SemiRigid { get { return mSemiRigid; } }

        #endregion
        #region ReadOnly

        /// <summary>
        /// Read-only, taken from the wrapped member's own calculation.
        /// </summary>
        [Category("Information")]
        [DisplayName("Length")]
        [Description("Represents the member's length as calculated from the positions of the two \r\n" +
                     "nodes.  To changea member's length, simply move one or both of the nodes.")]
        [Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double Length { get { return mOriginal.Length; } }

        [Category("Information")]
        [DisplayName("Weight")]
        [Description("Displays the weight of the member based on its cross-sectional area, \r\n" +
                     "its length, and the density of its material.")]
        [Units(ETUnit.FORCE_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double Weight { get { return mOriginal.Weight; } }

        [Category("Information")]
        [DisplayName("Combined")]
        [Description("Indicates whether the member is part of a combined member group.  Combined \r\n" +
                     "(or Physical) members allow you to view a chain of elements as a single piece \r\n" +
                     "for editing and reports.  You may create a combined member by selecting a group \r\n" +
                     "of elements that form a 'chain' and then using Model | Combine Member Elements")]
        public string Combined
        {
            // A fixed "No"; no combined-member state is read.
            get { return "No"; }
        }

        #endregion

        #region ViewModel

        /// <summary>
        /// Hidden from the grid; gives callers the original member itself, not a template.
        /// </summary>
        [Browsable(false)]
        public Member WrappedMember { get { return mOriginal; } }

        /// <summary>
        /// Priority order: member edit, then the semi-rigid edit built against the original, then
        /// the taper edit. The first non-null wins, so a pending member edit hides child edits, and
        /// the result is null only when all three are.
        /// </summary>
        [Browsable(false)]
        public Member Template { get { return mTemplate ?? mSemiRigid.Template(mOriginal) ?? mTaper.Template; } }

        /// <summary>
        /// Null unless the last Source edit picked a source or an existing section name.
        /// </summary>
        [Browsable(false)]
        public ISection SectionTemplate { get { return mSectionTemplate; } }

        /// <summary>
        /// These flags tell the caller to open the blob dialog or ShapeBuilder; no section is
        /// pending when either is set.
        /// </summary>
        [Browsable(false)]
        public bool NeedBlobDialog { get { return mNeedBlobDialog; } }

        [Browsable(false)]
        public bool NeedShapeBuilder { get { return mNeedShapeBuilder; } }

        /// <summary>
        /// Resets every kind of pending state, including both children, and is needed to drop a
        /// section clone that ordinary setters leave in place.
        /// </summary>
        public void ClearTemplates()
        {
            mTemplate = null;
            mSectionTemplate = null;
            mNeedBlobDialog = false;
            mNeedShapeBuilder = false;
            mTaper.ClearTemplate();
            // The semi-rigid child receives the original's current SemiRigidEnds, matching how the
            // constructor created it.
            mSemiRigid.ClearTemplate(mOriginal.SemiRigidEnds);
        }
        
        #endregion



        #region dynamic property control

        /// <summary>
        /// Maps a property name to its label table; EndZone1 and EndZone2 share one table.
        /// </summary>
        public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
        {
            switch (propertyName)
            {
            case "MemberConnectionType":
                return mConnectionTypeMap;
            case "MemberAction":
                return mActionMap;
            case "MemberFraming":
                return mFramingMap;
            case "EndZone1":
            case "EndZone2":
                return mEndZoneTypeMap;
            case "OffsetSystem":
                return mOffsetTypeMap;
            }
            // Properties without a table get null.
            return null;
        }

        /// <summary>
        /// Builds the Source list in a fixed order: every source name, with the blob source
        /// replaced by "&lt;Add Custom Blob...&gt;", then "&lt;ShapeBuilder...&gt;", then existing
        /// section names. The Source setter recognises each of these strings.
        /// </summary>
        public override IReadOnlyList<string> StringDropDownOptions(string propertyName)
        {
            if (propertyName == "Source")
            {
                // Up to ten non-rigid-link sections, taken from the end of the model's list and
                // reversed; with twelve such sections A to L, this yields L, K and so on down to
                // C.
                var existingShapes
                    = VA.Controller.Project.Model.MemberSections
                        .Where(s => s.Source != ShapeSource.RigidLink)
                        .Reverse()
                        .Take(10)
                        .ToList();
                // Every custom blob not already among those ten is added, so each blob stays
                // selectable by name even when it falls outside the ten.
                existingShapes.AddRange(
                    VA.Controller.Project.Model.MemberSections
                        .Where(s => s.Source == ShapeSource.CustomBlob && !existingShapes.Contains(s)));
                List<string> sources = new List<string>();
                foreach (var source in ShapeSourceExtensions.Sources)
                {
                    // The blob source's own name is not offered; picking a blob source means
                    // creating one, and existing blobs appear by name below.
                    if (source == ShapeSource.CustomBlob)
                        sources.Add("<Add Custom Blob...>");
                    else
                    {
                        sources.Add(source.Name());
                    }
                }
                sources.Add("<ShapeBuilder...>");
                foreach (MemberSection existingShape in existingShapes)
                    sources.Add(existingShape.SectionName);
                return sources;
            }
            // Other string properties use the base class's options.
            return base.StringDropDownOptions(propertyName);
        } // extended enum

        /// <summary> Override this method to dynamically hide and show properties. </summary>
        public override bool Visible(string propertyName, string categoryName)
        {
            // hide category logic
            bool visible = true;

            // Releases are shown only for two-way members.
            if (categoryName == "Releases")
                visible = MemberAction == OneWayAction.Normal;
            // First a category gate; if it fails, the property rules below are never reached, so
            // they can hide a property but never reveal one.
            bool conditional = true;
            switch (categoryName)
            {
            // For rigid links, MemberAction is the only Options entry left.
            case "Options":
                if (propertyName != "MemberAction")
                    conditional = mOriginal.Section.Source != ShapeSource.RigidLink;
                break;
            // Taper is hidden for rigid links and whenever either end has a zone set.
            case "Taper":
                conditional
                    = mOriginal.Section.Source != ShapeSource.RigidLink
                      && EndZone1 == EndZoneType.None
                      && EndZone2 == EndZoneType.None;
                break;
            // End Zones are hidden for rigid links and tapered members; a tapered member that also
            // has a zone shows neither category.
            case "End Zones":
                conditional = (mOriginal.Section.Source != ShapeSource.RigidLink
                    && !IsTapered);
                break;
            }
            visible &= conditional;

            if (visible == false)
                return false;

            // property logic
            switch (propertyName)
            {
            // Properties tied to material, weight, stiffness or semi-rigid ends are hidden for
            // rigid links.
            case "Material":
                visible = mOriginal.Section.Source != ShapeSource.RigidLink;
                break;
            case "ParametricShape":
                visible = mOriginal.Section.Source == ShapeSource.StandardParametric;
                break;
            case "DatabaseShape":
                visible = mOriginal.Section.Source == ShapeSource.DatabaseShape;
                break;
            case "BlobShape":
                visible = mOriginal.Section.Source == ShapeSource.CustomBlob;
                break;
            case "Weightless":
                visible = mOriginal.Section.Source != ShapeSource.RigidLink;
                break;
            case "StiffnessFactorX":
                visible = mOriginal.Section.Source != ShapeSource.RigidLink;
                break;
            case "StiffnessFactorY":
                visible = mOriginal.Section.Source != ShapeSource.RigidLink;
                break;
            case "StiffnessFactorZ":
                visible = mOriginal.Section.Source != ShapeSource.RigidLink;
                break;
            // The taper child is shown only once IsTapered is true.
            case "Taper":
                visible = IsTapered;
                break;
            // Width appears for any zone other than None, while Percent appears only for Flexible.
            case "EndZoneWidth1":
                visible = EndZone1 != EndZoneType.None;
                break;
            case "EndZonePercent1":
                visible = EndZone1 == EndZoneType.Flexible;
                break;
            case "EndZoneWidth2":
                visible = EndZone2 != EndZoneType.None;
                break;
            case "EndZonePercent2":
                visible = EndZone2 == EndZoneType.Flexible;
                break;
            // Delegates to the member's own rule about whether crossings can be connected.
            case "ConnectCrossings":
                visible = mOriginal.CanConnectCrossings;
                break;
            // A zero principal angle hides the field entirely.
            case "PrincipalAngle":
                visible = PrincipalAngle.NotZero();
                break;
            case "ReleaseMx1":
                // MX Release only for 3D models
                visible = VA.Controller.Project.Criteria.IsPlaneStructure == false;
                break;
            case "ReleaseMx2":
                // MX Release only for 3D models
                visible = VA.Controller.Project.Criteria.IsPlaneStructure == false;
                break;
            case "SemiRigid":
                visible = mOriginal.Section.Source != ShapeSource.RigidLink;
                break;
            }
            // Names with no case keep the value the category gate produced, which is true at this
            // point.
            return visible;
        }

        /// <summary> Starts a given category expanded. </summary>
        public override bool CategoryStartsExpanded(string categoryName)
        {
            // Releases open for any connection type other than RigidConnect, for example
            // SimpleConnect.
            if (categoryName == "Releases")
                return MemberConnectionType != Member.ConnectionType.RigidConnect;
            // End Zones open if either end has a zone, and Semi Rigid opens if its child reports
            // any setting.
            if (categoryName == "End Zones")
                return EndZone1 != EndZoneType.None || EndZone2 != EndZoneType.None;
            if (categoryName == "Semi Rigid")
                return SemiRigid.Any;
            // Stiffness Factors always start collapsed; other categories follow the base class.
            if (categoryName == "Stiffness Factors")
                return false;
            return base.CategoryStartsExpanded(categoryName);
        }

        public override bool IsPropertyReadOnly(string propertyName)
        {
            // The connection type is locked for tension-only and compression-only members, whose
            // Releases category Visible also hides.
            if (propertyName == "MemberConnectionType")
                return MemberAction != OneWayAction.Normal;
            // All other properties use the base class's read-only rule.
            return base.IsPropertyReadOnly(propertyName);
        }

        #endregion
    } // class
}
