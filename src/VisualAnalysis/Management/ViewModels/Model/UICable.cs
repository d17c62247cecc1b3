/*
 * Presents one Cable to property and inspector views. Getters read straight from the wrapped
 * cable, while setters never change it: each one first clears the pending template. If the value
 * really differs, it then builds a new Cable from the original and applies the edit to that copy,
 * which callers read through Template after a set. Because every setter starts by discarding the
 * template, only the most recent edit is ever pending. The node setters and StringDropDownOptions
 * both depend on an open project to resolve node names.
 */
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.Data;
using IXRARIX.Data.Materials;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Engineering;

namespace IXRARIX.VisualAnalysis.Management.ViewModels.Model
{
    /// <summary>
    /// Wraps the Cable to produce the UI data to be shown in properties and inspector views
    /// </summary>
    [DisplayName("Cable")]
    public class UICable
    : UIObject
    {
        /// <summary>
        /// Creates the object.
        /// </summary>
        /// <param name="c">The Cable data to wrap</param>
        public UICable
        (Cable c)
        {   Debugging.AssertObject( c, "cable sent to UICable" );
            // A null template means no edit is pending; setters and SetMaterial are the only
            // places that fill it.
            mOriginal = c;    mTemplate = null;   }

        private Cable        mOriginal;     //!< The cable to edit
        /// <summary>
        /// Holds at most one edit at a time, since any later setter call replaces or clears it.
        /// </summary>
        private Cable        mTemplate;     //!< Cached copy of the cable when properties changed


       
        #region Properties

        /// <summary>
        /// The Category, Description and DisplayName attributes are read by the property grid to
        /// group, label and explain each row.
        /// </summary>
        [Category( "General" )]
        [Description( "Enter a descriptive name for the cable.  Good names help \r\n"
                    + "you locate and sort results and filter graphic views." )]
        public string Name
        {   get { return mOriginal.Name;  }
            // The template is cleared before comparing, so re-entering the current name also drops
            // any earlier pending edit. For example, setting CatenaryLength and then setting Name
            // to its unchanged value leaves Template null.
            set 
            {   mTemplate = null;
                if( value != Name )
                {  mTemplate = new Cable( mOriginal );  mTemplate.Name = value;   }      }}


        [Category( "General" )]
        [Description( "Represents the cables catenary length as entered." )]
        [DisplayName( "Catenary Length" )]
        [Units( ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.POSITIVE_VALUE )]
        public double CatenaryLength
        {   get { return mOriginal.CatenaryLength;  }
            set 
            {   mTemplate = null;
                // The comparison is exact floating-point equality, so any tiny difference from the
                // stored length still produces a template.
                if( value != CatenaryLength )
                {   mTemplate = new Cable( mOriginal );
                    mTemplate.CatenaryLength = value;   }   }}


        [Category( "General" )]
        [Description( "Displays the straight-line distance between \r\n"
                    + "the two endpoints that define the cable." )]
        [DisplayName( "Straight Length" )]
        [Units( ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.POSITIVE_VALUE )]
        public double StraightLength
        {   get { return mOriginal.StraightLength;  }   }


        [Category( "General" )]
        [Description( "Displays the Y direction distance between \r\n"
                    + "the straight line between the cable end nodes\r\n"
                    + "and the cable itself before load is applied.\r\n"
                    + "The 'at' direction is measured in the cable \r\n"
                    + "horizontal direction." )]
        [DisplayName( "Initial Sag" )]
        [Units( ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.POSITIVE_VALUE )]
        public string Sag
        {
            get 
            {   double at;
                // SagLength returns the sag distance and writes the position where it occurs into
                // the out parameter.
                double sag = mOriginal.SagLength( out at );
                // Both numbers are formatted in large length units with the unit shown, giving a
                // single read-only text of the sag followed by its position in parentheses.
                return Unit.show( ETUnit.LENGTH_LARGE_UNIT, sag, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT ) 
                    + " (at " + Unit.show( ETUnit.LENGTH_LARGE_UNIT, at, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT ) + ")";   
            }
        }
            
        
        /// <summary>
        /// Diameter is one of the editable values, so it follows the clear-then-copy pattern, while
        /// Area below is read-only.
        /// </summary>
        [Category( "Shape" )]
        [Description( "Specify the diameter of the cable section for standard round shapes." )]
        [DisplayName( "Diameter" )]
        [Units( ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE )]
        public double Diameter
        {   get { return mOriginal.SectionDiameter;  }
            set 
            {   mTemplate = null;
                // An unchanged diameter leaves no template, so callers see nothing to apply.
                if( value != Diameter )
                {   mTemplate = new Cable( mOriginal );
                    mTemplate.SectionDiameter = value;   }   }}


        [Category( "Shape" )]
        [Description( "Represents the cross-sectional area of the cable." )]
        [DisplayName( "Area" )]
        [Units( ETUnit.AREA_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE )]
        public double Area
        {   get { return mOriginal.Area;  }   }


        /// <summary>
        /// Material has no setter here; a new material is chosen through SetMaterial instead.
        /// </summary>
        [Category( "Material" )]
        [Description( "Select a pre-defined material from the material database.  \r\n"
                    + "Common materials have default properties.  Some materials \r\n"
                    + "allow you to specify strengths or other properties." )]
        [DisplayName( "Name" )]
        [DialogControl]
        public string Material
        {   get { return mOriginal.Material.ShortName;  }
            }

        //! Sets the material to be defined on at to the given material.
        public void SetMaterial( Material mat )
        {   mTemplate = new Cable( mOriginal );
            // Unlike the property setters, this always creates a template, even when the given
            // material equals the current one.
            mTemplate.Material = mat;    }


        /// <summary>
        /// The material rows read straight from the cable's current material, so they reflect a
        /// pending SetMaterial only after the original cable itself changes.
        /// </summary>
        [Category( "Material" )]
        [Description( "Represents the elastic stiffness of the material.  This parameter \r\n"
                    + "is defined in different ways for different materials." )]
        [DisplayName( "Elasticity" )]
        [Units( ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE )]
        public double Elasticity
        {   get { return mOriginal.Material.E;  }   }


        [Category( "Material" )]
        [Description( "A measure of the cross sectional shrinkage when you stretch a \r\n"
                    + "member in tension.  Technically, it represents the fraction of \r\n"
                    + "longitudinal extensional strain exhibited in lateral compressive \r\n"
                    + "strain under uniaxial tension.  It is the same in all directions \r\n"
                    + "for the isotropic material model used in VisualAnalysis." )]
        [DisplayName( "Poisson" )]
        [Units( ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE )]
        public double Poisson
        {   get { return mOriginal.Material.Nu;  }   }


        [Category( "Material" )]
        [Description( "Specifies the unit weight of the material.  This property \r\n"
                    + "is used in the calculation of structure self-weight." )]
        [DisplayName( "Density" )]
        [Units( ETUnit.DENSITY_UNIT, ETUnitRange.POSITIVE_VALUE )]
        public double Density
        {   get { return mOriginal.Material.Gamma;   }   }


        [Category( "Material" )]
        [Description( "Defines the approximately linear relationship between temperature change and material strain." )]
        [DisplayName( "Thermal" )]
        [Units( ETUnit.THERMAL_COEFFICIENT_UNIT, ETUnitRange.POSITIVE_VALUE )]    
        public double Thermal
        {   get { return mOriginal.Material.Alpha;  }   }


        [Category( "Connections" )]
        [Description( "The nodal location of the nodes that define the cable.  The 'first' \r\n"
                    + "node is defined to be at the origin of the cable local axis.  The 'second' \r\n"
                    + "node is the next successive node in the positive local x direction." )]
        [DisplayName( "Node 1" )]
        [StringComboBox]
        public string Node1
        {   get { return mOriginal.Node1.Name;  }
            set
            {   string old = value;
                mTemplate = null;
                // With no open project there is no node list to search, so the request is ignored
                // and Template stays null.
                if( Node1 != old && (VA.Controller.IsProjectOpen) )
                {
                    // The first node whose name matches is taken, so if names repeat, later nodes
                    // with the same name can never be picked.
                    Node n = (from w in VA.Controller.Project.Model.Nodes   where w.Name == value   select w).FirstOrDefault();
                    // A name that matches no node in the model produces no template, which quietly
                    // rejects the edit.
                    if( n != null )
                    {
                        mTemplate = new Cable( mOriginal );
                        mTemplate.Node1 = n;   }   }   }}


        [Category( "Connections" )]
        [Description( "The nodal location of the nodes that define the cable.  The 'first' \r\n"
                    + "node is defined to be at the origin of the cable local axis.  The 'second' \r\n"
                    + "node is the next successive node in the positive local x direction." )]
         [DisplayName( "Node 2" )]
        [StringComboBox]
        public string Node2
        {   get { return mOriginal.Node2.Name;  } 
            set
            {   string old = value;
                mTemplate = null;
                // Mirrors Node1: the edit needs a changed name and an open project.
                if( Node2 != old && (VA.Controller.IsProjectOpen) )
                {
                    // A name lookup like Node1's, again taking the first match.
                    Node n = (from w in VA.Controller.Project.Model.Nodes   where w.Name == value   select w).FirstOrDefault();
                    if( n != null )
                    {
                        mTemplate = new Cable( mOriginal );
                        // Only Node2 changes on the copy; the first node stays as it was in the
                        // original.
                        mTemplate.Node2 = n;   }   }   }}
        

        /// <summary>
        /// Weight is read from the cable as stored, not from any pending template.
        /// </summary>
        [Category( "Information" )]
        [Description( "Displays the weight of the cable based on the cross-sectional \r\n"
                    + "area, its length, and the density of its material." )]
        [DisplayName( "Weight" )]
        [Units( ETUnit.FORCE_UNIT, ETUnitRange.POSITIVE_VALUE )]
        public double Weight
        {   get { return mOriginal.Weight;  }   }




        /// <summary>
        /// Hidden from the grid; gives callers the unedited cable that all getters report on.
        /// </summary>
        [Browsable( false )]
        public Cable WrappedCable
        {   get { return mOriginal;  }   }


        /// <summary>
        /// Callers check this after a set: null means the last change was a no-op, was rejected, or
        /// cleared earlier edits.
        /// </summary>
        [Browsable( false )]
        public Cable Template 
        {   get { return mTemplate;  }   }


        #endregion



        #region UIObject overrides

        /// <summary>
        /// Returns a valid string for the given property. 
        /// For numeric fields and enums, this should return null.
        /// Otherwise, a set of properly-formatted strings should be built
        /// and returned.
        /// </summary>
        /// <returns>A list of acceptable values for the named property</returns>
        public override System.Collections.Generic.IReadOnlyList<string> StringDropDownOptions( string propertyName )
        {   if( (propertyName == "Node1") || (propertyName == "Node2") )
            {   if( VA.Controller.IsProjectOpen )
                {   return (from n in VA.Controller.Project.Model.Nodes  select n.Name).ToList();     }   }
            // Other properties, and Node1 or Node2 when no project is open, fall back to the base
            // class options.
            return base.StringDropDownOptions( propertyName );   
        }

        #endregion
    }
}
