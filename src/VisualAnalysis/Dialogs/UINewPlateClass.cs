using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.Data.Materials;
using IXRARIX.UI.Dialogs.Materials;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Structure;
using VA = IXRARIX.VisualAnalysis.Management.VA; using static IXRARIX.VisualAnalysis.Management.VA;


namespace IXRARIX.VisualAnalysis.Dialogs
{
    /// <summary>
    /// Allows the Plate creation dialog to create and edit data describing a plate.
    /// </summary>
    public class UINewPlateClass : UIObject
    {
        static IXRARIX.VisualAnalysis.Data.IReadOnlyVAProject Project => VA.Controller.Project;
        private string mName;
        private double mThickness;
        private bool mIsMembrane;
        private int mNode1;
        private int mNode2;
        private int mNode3;
        private int mNode4;
        private bool mIsTriangle;

        private Material mMaterial;

        private List<string> nodeList;

        /// <summary>
        /// Initialize the instance of UINewPlateClass.
        /// </summary>
        public UINewPlateClass()
        {
            nodeList = new List<string>();
            foreach (Node aNode in Project.Model.Nodes)
            {
                string nodeStr = aNode.Name + " (" + Unit.show(ETUnit.LENGTH_LARGE_UNIT,aNode.X,ETUnitFormat.NICE_UNIT,-1,ETShowUnit.NO_UNIT) +", "+ Unit.show(ETUnit.LENGTH_LARGE_UNIT, aNode.Y, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT);
                if(Project.Criteria.IsPlaneStructure)
                {
                    nodeStr += ")";
                }
                else
                {
                    nodeStr += ", " + Unit.show(ETUnit.LENGTH_LARGE_UNIT,aNode.Z,ETUnitFormat.NICE_UNIT,-1,ETShowUnit.NO_UNIT) +")";
                }
                nodeList.Add(nodeStr);
            }
            // Defaults to the first three nodes, plus a fourth when more than three exist. With
            // exactly three nodes, the plate starts as triangular and mNode4 stays 0.
            mNode1 = 0;
            mNode2 = 1;
            mNode3 = 2;
            if(nodeList.Count > 3)
            {
                mNode4 = 3;
                mIsTriangle = false;
            }
            else
            {
                mIsTriangle = true;
            }

            mThickness = 12;
            mIsMembrane = false;
            mMaterial = IXRARIX.Data.Materials.Concrete.Default;

            // The default name is based on the plate count, for example "P5" when four plates
            // exist. It is not checked against existing names.
            mName = "P" + (Project.Model.Plates.Count() + 1).ToString();

        }

        /// <summary>
        /// Gets or sets the name of the plate
        /// </summary>
        [Category("Properties")]
        [DisplayName("Name")]
        [Description("Enter a name for the plate to be created.")]
        public string Name
        {
            get { return mName; }
            set { mName = value; }
        }

        /// <summary>
        /// Gets or sets the plates thickness
        /// </summary>
        [Category("Properties")]
        [Units(ETUnit.LENGTH_SMALL_UNIT,ETUnitRange.POSITIVE_VALUE)]
        [Description("The plates thickness")]
        [DisplayName("Thickness")]
        public double Thickness { get { return mThickness; } set { mThickness = value; } }

        /// <summary>
        /// Gets or sets whether the plate only has membrane stiffness
        /// </summary>
        [Category("Properties")]
        [Description("Does the plate only have membrane stiffness, i.e. no bending stiffness?")]
        [DisplayName("Is Membrane Only")]
        public bool IsMembraneOnly
        {
            get { return mIsMembrane; }
            set { mIsMembrane = value; }
        }

        /// <summary>
        /// Gets the material information as a Material class
        /// </summary>
        [Browsable(false)]
        public Material GetMaterial
        {
            get { return mMaterial; }
        }

        /// <summary>
        /// The name of the material for the UI
        /// </summary>
        [Category("Material")]
        [Description("Select a predefined material from the material database.  Common materials have default properties\r\nSome materials allow you to specify strengths or other properties.")]
        [DisplayName("Name")]
        [DialogControl]
        public string Material
        {
            get
            {
                return mMaterial.ShortName;
            }
        }

        /// <summary>
        /// Allows you to set the material of the plate
        /// </summary>
        /// <param name="mat">The material to set the plates material to</param>
        public void SetMaterial(IMaterial mat)
        {
            mMaterial = (Material)mat;
        }

        /// <summary>
        /// Gets the index of the node selected as the plate's first node.
        /// </summary>
        [Browsable(false)]
        public int Node1Index
        {
            get { return mNode1; }
        }

        /// <summary>
        /// Gets or sets the Plate nodes' index out of the entire node list.
        /// </summary>
        [Category("Connection")]
        [DisplayName("Node 1")]
        [Description("Exsting structure node to use as plate node 1.")]
        [StringComboBox]
        public string Node1
        {
            get
            {
                if(mNode1 >= 0 && mNode1 < nodeList.Count())
                {
                    return nodeList[mNode1];
                }
                return "";
            }
            // A selection must match a listed label. After a change, any other corner that uses
            // the same node is moved to a free node.
            set
            {
                if(nodeList.Contains(value))
                {
                    mNode1 = nodeList.IndexOf(value);
                    UpdateNodeList(0);
                }
            }
        }

        /// <summary>
        /// Gets the index of the node selected as the plate's second node.
        /// </summary>
        [Browsable(false)]
        public int Node2Index
        {
            get { return mNode2; }
        }

        /// <summary>
        /// Gets or sets the Plate nodes' index out of the entire node list.
        /// </summary>
        [Category("Connection")]
        [DisplayName("Node 2")]
        [Description("Exsting structure node to use as plate node 2.")]
        [StringComboBox]
        public string Node2
        {
            get
            {
                // This bound check tests mNode1, not mNode2, before indexing with mNode2.
                if (mNode1 >= 0 && mNode2 < nodeList.Count())
                {
                    return nodeList[mNode2];
                }
                return "";
            }
            set
            {
                if (nodeList.Contains(value))
                {
                    mNode2 = nodeList.IndexOf(value);
                    UpdateNodeList(1);
                }
            }
        }

        /// <summary>
        /// Gets the index of the node selected as the plate's third node.
        /// </summary>
        [Browsable(false)]
        public int Node3Index
        {
            get { return mNode3; }
        }

        /// <summary>
        /// Gets or sets the Plate nodes' index out of the entire node list.
        /// </summary>
        [Category("Connection")]
        [DisplayName("Node 3")]
        [Description("Exsting structure node to use as plate node 3.")]
        [StringComboBox]
        public string Node3
        {
            get
            {
                if (mNode3 >= 0 && mNode3 < nodeList.Count())
                {
                    return nodeList[mNode3];
                }
                return "";
            }
            set
            {
                if (nodeList.Contains(value))
                {
                    mNode3 = nodeList.IndexOf(value);
                    UpdateNodeList(2);
                }
            }
        }

        /// <summary>
        /// Gets or sets whether or not the new plate will have 3 or 4 nodes.
        /// </summary>
        [Category("Connection")]
        [DisplayName("Is Triangular")]
        [Description("Does the plate only have only 3 nodes?")]
        public bool IsTriangular
        {
            get { return mIsTriangle; }
            // Switching to quadrilateral does not check mNode4 against the other corners, so a
            // duplicate node is possible.
            set { mIsTriangle = value; }
        }

        /// <summary>
        /// Gets the index of the node selected as the plate's fourth node.  It is possible that the plate will only have 3 
        /// nodes in which case this property will be meaningless.
        /// </summary>
        [Browsable(false)]
        public int Node4Index
        {
            get { return mNode4; }
        }

        /// <summary>
        /// Gets or sets the Plate nodes' index out of the entire node list.
        /// </summary>
        [Category("Connection")]
        [DisplayName("Node 4")]
        [Description("Exsting structure node to use as plate node 4.")]
        [StringComboBox]
        public string Node4
        {
            get
            {
                if (mNode4 >= 0 && mNode4 < nodeList.Count())
                {
                    return nodeList[mNode4];
                }
                return "";
            }
            set
            {
                if (nodeList.Contains(value))
                {
                    mNode4 = nodeList.IndexOf(value);
                    UpdateNodeList(3);
                }
            }
        }

        /// <summary>
        /// Updates the node list to prevent selecting the same node for multiple plate nodes
        /// </summary>
        /// <param name="index">Node index</param>
        private void UpdateNodeList(int index)
        {
            int val = mNode1;
            if(index == 1) { val = mNode2; }
            else if(index == 2) { val = mNode3; }
            else if(index == 3) { val = mNode4;}

            if (index != 0 && mNode1 == val)
            {
                Node1 = NextNode();
            }

            if (index != 1 && mNode2 == val)
            {
                Node2 = NextNode();
            }

            if (index != 2 && mNode3 == val)
            {
                Node3 = NextNode();
            }

            if (index != 3 && !mIsTriangle && mNode4 == val)
            {
                Node4 = NextNode();
            }
        }

        /// <summary>
        /// A helper function for grabbing the next available node to select as a plate node.
        /// </summary>
        /// <returns>The selected node</returns>
        private string NextNode()
        {
            int iVal = -1;
            int index = 0;
            while (iVal < 0 && index < nodeList.Count())
            {
                if (index != mNode1 && index != mNode2 && index != mNode3)
                {
                    if(mIsTriangle || index != mNode4)
                    {
                        iVal = index;
                    }
                }
                
                index++;
                
            }

            if (iVal >= 0 && iVal < nodeList.Count())
            {
                return nodeList[iVal];
            }
            return "";
                                
        }

        /// <summary>
        /// Return whether the property with the given name and category should be visible in the UI.  If property and category are null then only the
        /// class visibility should be set.
        /// </summary>
        /// <param name="propertyName">The property in question</param>
        /// <param name="categoryName">The category for the given property</param>
        /// <returns></returns>
        public override bool Visible(string propertyName, String categoryName)
        {
            // Node 4 is hidden for triangular plates.
            if(propertyName == "Node4")
            {
                if (mIsTriangle)
                {
                    return false;
                }
                return true;
            }
            return base.Visible(propertyName, categoryName);
        }

        /// <summary>
        /// Returns a list of items to display for a given property
        /// </summary> 
        /// <param name="propertyName">The property in question</param>
        /// <returns>List of strings to display</returns>
        public override IReadOnlyList<string> StringDropDownOptions(string propertyName)
        {
            if(propertyName == "Node1" || propertyName == "Node2" || propertyName == "Node3" || propertyName == "Node4")
            {
                return nodeList;
            }
            return new List<string>();
        }
        /// <summary>
        /// Allows you to popup a dialog for a specific property.
        /// </summary>
        /// <param name="propertyName">The property in question</param>
        public override void ShowDialog(string propertyName)
        {
            // A cancelled material dialog returns null, and the current material is kept.
            if (propertyName == "Material")
            {
                Material mat = IXRARIX.UI.Dialogs.Materials.MaterialDialog.Show(mMaterial);
                if (mat != null)
                {
                    SetMaterial(mat);
                }
            }
            base.ShowDialog(propertyName);
        }
    }
}
