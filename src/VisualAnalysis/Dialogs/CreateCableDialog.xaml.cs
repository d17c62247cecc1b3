/*
 * Sets up a new cable between two selected nodes and adds it to the model. On load the dialog
 * requires exactly two selected nodes, wraps them in a UINewCableClass that holds the editable
 * cable settings, and hands that object to a single-object inspector. On OK the settings become a
 * Cable, which is added through the controller between the same two nodes; Cancel closes with a
 * false result. UINewCableClass exposes its fields as annotated properties, shows either the
 * diameter or the database shape depending on the section type, and opens material and shape
 * pickers on request. OKClick relies on mData having been built by OnLoaded.
 */
using IXRARIX.Core.Interfaces;
using IXRARIX.Data;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.VisualAnalysis.Management;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace IXRARIX.VisualAnalysis.Dialogs
{
    /// <summary>
    /// Interaction logic for CreateCableDialog.xaml
    /// </summary>
    public partial class CreateCableDialog : Window
    {
        public CreateCableDialog(Window owner)
        {
            // The window is its own binding source, and it is set before InitializeComponent so
            // bindings created there already see it.
            DataContext = this;
            InitializeComponent();

            Owner = owner;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (Owner != null)
            {
                // The dialog sits 32 units right of the owner's left edge and a quarter of the
                // owner's height below its top; for example, an owner at (100, 200) with height
                // 800 puts it at (132, 400).
                Left = Owner.Left + 32;
                Top = Owner.Top + Owner.Height / 4;
            }

            System.Collections.Generic.IEnumerable<BaseData> selected = VA.Controller.Project.SelectedNodes();

            // A cable needs exactly two end nodes. With any other count the user is warned and the
            // dialog closes before mData is created.
            if (selected.Count() != 2)
            {
                MessageBox.Show("Please create and/or select exactly two nodes for hanging a cable.", VA.ProductName, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                Close();

                return;
            }

            // Selection order decides which node becomes Node1 and which becomes Node2.
            mData = new UINewCableClass((Node)(selected.ElementAt(0)), (Node)(selected.ElementAt(1)));
            // The inspector edits mData itself, so OKClick reads whatever values were entered
            // there.
            mInspector.Inspector = new UI.Inspector.SingleInspector(mData);
        }

        private void OKClick(object sender, RoutedEventArgs e)
        {
            // The cable is made between the two end nodes with the entered name, catenary length,
            // material and section.
            VA.Controller.AddCable(mData.Node1, mData.Node2, mData.NewCable());

            DialogResult = true;
            Close();
        }

        private void CancelClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        #region Data

        /// <summary>
        /// Holds the editable cable settings; it stays null until OnLoaded finds two selected
        /// nodes.
        /// </summary>
        UINewCableClass mData;
        #endregion
    }

    /// <summary>
    /// Creates a new UIObject that visually represents our node
    /// </summary>
    public class UINewCableClass : UIObject
    {
        public enum ETSectionType
        {
            DATABASE,
            ROUND
        }

        /// <summary>
        /// The defaults are name "Cable", the default steel, and a round section of diameter 1. A
        /// default circular database shape is kept ready for the DATABASE choice. The catenary
        /// length starts 10% over the straight span, so nodes 20 apart give 22, which already meets
        /// the Length setter's rule.
        /// </summary>
        public UINewCableClass(Node n1, Node n2)
        {
            mNodeList = new List<string>();
            mMaterial = IXRARIX.Data.Materials.Steel.Default;

            mNode1 = n1;
            mNode2 = n2;

            mName = "Cable";
            mSectionType = ETSectionType.ROUND;

            mDiameter = 1;
            mSection = new MemberSection(IXRARIX.Data.Shapes.Database.ShapeDatabase.CreateDefaultShape(typeof(IXRARIX.Data.Shapes.Database.DB_Circle)));

            mLength = n1.DistanceTo(n2) * 1.1;
        }

        /// <summary>
        /// Runs once for the type. The keys are the texts the inspector shows for SectionType
        /// through EnumConverter.
        /// </summary>
        static UINewCableClass()
        {
            mTypeMap = new Dictionary<string, Enum>()
            {
                { "Database", ETSectionType.DATABASE },
                { "Round", ETSectionType.ROUND }
            };
        }

        /// <summary>
        /// Hidden from the inspector; OKClick reads the end nodes through these properties.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public Node Node1 { get { return mNode1; } }

        [System.ComponentModel.Browsable(false)]
        public Node Node2 { get { return mNode2; } }

        #region Properties

        [System.ComponentModel.Category("Properties"),
        System.ComponentModel.DisplayName("Name"),
        System.ComponentModel.Description("Enter a name for the cable to be created.")]
        public string Name
        {
            get { return mName; }
            set
            {
                mName = value;
            }
        }

        [System.ComponentModel.Category("Properties"),
        System.ComponentModel.DisplayName("Catenary Length"),
        System.ComponentModel.Description("The cables catenary length.  This must be larger than it's straight length."),
        Core.Utility.Reflection.Units(Core.Units.ETUnit.LENGTH_LARGE_UNIT, Core.Units.ETUnitRange.POSITIVE_VALUE)]
        public double Length
        {
            get { return mLength; }
            set
            {
                // A value that is not longer than the current node distance is ignored and the old
                // length stays. With nodes 20 apart, entering 19 or 20 changes nothing, while 21
                // is kept.
                if (value > mNode1.DistanceTo(mNode2))
                    mLength = value;
            }
        }

        [System.ComponentModel.Category("Properties"),
        System.ComponentModel.DisplayName("Straight Length"),
        System.ComponentModel.Description("The cables straight length.  This is just the distance between the two nodes."),
        Core.Utility.Reflection.Units(Core.Units.ETUnit.LENGTH_LARGE_UNIT, Core.Units.ETUnitRange.POSITIVE_VALUE)]
        public double StraightLength
        {
            // Recomputed from the nodes on every read, and it has no setter.
            get { return mNode1.DistanceTo(mNode2); }
        }

        [System.ComponentModel.Browsable(false)]
        public IXRARIX.Data.Materials.Material GetMaterial { get { return mMaterial; } }

        /// <summary>
        /// The cable with the entered values. A cable is round: a database shape gives the
        /// diameter of a bar with its area.
        /// </summary>
        public Cable NewCable()
        {
            // The database branch turns an area into the diameter of a solid circle: an area of
            // 3.1416 gives sqrt(4 · 3.1416 / π) = 2. The stored shape is ignored while the type is
            // ROUND.
            double diameter = mSectionType == ETSectionType.ROUND ? mDiameter : Math.Sqrt(4 * mSection.Area / Math.PI);
            return new Cable(mName, mNode1, mNode2, mMaterial, diameter, mLength);
        }

        /// <summary>
        /// Shown as text only; the material changes through ShowDialog("Material") or SetMaterial.
        /// </summary>
        [System.ComponentModel.Category("Material"),
        System.ComponentModel.DisplayName("Name"),
        System.ComponentModel.Description("Select a predefined material from the material database.  Common materials have default properties" + 
                                            "\r\nSome materials allow you to specify strengths or other properties."),
        Core.Utility.Reflection.DialogControl]
        public string Material { get { return mMaterial.ShortName; } }
        /// <summary>
        /// The argument must be a Material, because the cast throws InvalidCastException for any
        /// other IMaterial type.
        /// </summary>
        public void SetMaterial(IXRARIX.Data.Materials.IMaterial mat)
        {
            mMaterial = (IXRARIX.Data.Materials.Material)mat;
        }

        [System.ComponentModel.Category("Cross Section"),
        System.ComponentModel.DisplayName("Type"),
        System.ComponentModel.Description("How should the starting node be created?")]
        public ETSectionType SectionType
        {
            get { return mSectionType; }
            set
            {
                mSectionType = value;
            }
        }

        [System.ComponentModel.Category("Shape"),
        System.ComponentModel.DisplayName("Type"),
        System.ComponentModel.Description("The modify "),
        Core.Utility.Reflection.DialogControl]
        public string DatabaseShape { get { return mSection.SectionName; } }

        [System.ComponentModel.Category("Cross Section"),
        System.ComponentModel.DisplayName("Diameter"),
        System.ComponentModel.Description("The cables diameter."),
        Core.Utility.Reflection.Units(Core.Units.ETUnit.LENGTH_SMALL_UNIT, Core.Units.ETUnitRange.POSITIVE_VALUE)]
        public double Diameter
        {
            get { return mDiameter; }
            set
            {
                mDiameter = value;
            }
        }
        #endregion

        #region UI Requests

        /// <summary>
        /// At most one of Diameter and DatabaseShape is visible, matching the branch NewCable takes
        /// for the current section type.
        /// </summary>
        public override bool Visible(string propertyName, string categoryName)
        {
            switch (propertyName)
            {
                case "Diameter":
                    return mSectionType == ETSectionType.ROUND;
                case "DatabaseShape":
                    return mSectionType == ETSectionType.DATABASE;
                default:
                    return base.Visible(propertyName, categoryName);
            }
        }

        public override void ShowDialog(string propertyName)
        {
            if (propertyName == "Material")
            {
                IXRARIX.Data.Materials.Material newMat = UI.Dialogs.Materials.MaterialDialog.Show(mMaterial);
                // A null result from the picker keeps the current material.
                if (newMat != null)
                {
                    SetMaterial(newMat);
                }
            }

            if (propertyName == "DatabaseShape")
            {
                IXRARIX.Data.Shapes.Database.DB_Base dbshape = UI.Dialogs.Shapes.ShapeDialog.Show(mSection.DatabaseClone());
                // A null result keeps the current section. Otherwise a new MemberSection wraps the
                // chosen shape, and NewCable then reads its area.
                if (dbshape != null)
                {
                    mSection = new MemberSection(dbshape);
                }
            }

            // The base handler runs for every property name, including the two handled above.
            base.ShowDialog(propertyName);
        }

        /// <summary>
        /// Only SectionType has display texts; every other property gets null.
        /// </summary>
        public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
        {
            if (propertyName == "SectionType")
                return mTypeMap;

            return null;
        }
        #endregion

        #region Data
        string mName;

        double mDiameter;

        double mLength;

        Node mNode1;
        Node mNode2;

        MemberSection mSection;
        IXRARIX.Data.Materials.Material mMaterial;

        List<string> mNodeList;

        ETSectionType mSectionType;
        /// <summary>
        /// Shared by all instances and filled by the static constructor.
        /// </summary>
        static Dictionary<string, Enum> mTypeMap;
        #endregion
    }
}
