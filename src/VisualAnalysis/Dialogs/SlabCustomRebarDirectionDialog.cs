/*
 * Lets the user edit one rebar X-direction vector per design mesh in a property inspector and
 * checks the vectors before closing on OK. The constructor wraps each mesh in an editable object
 * seeded from that mesh's current parameters, and the inspector holds these objects. Results reads
 * them back as mesh/vector pairs. OnOK first rejects any zero-length vector. It then rejects the
 * vectors unless the design controller accepts every plate of each mesh under slab parameters
 * rebuilt with that mesh's vector.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media.Media3D;

using IXRARIX.Data;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data.Management;
using IXRARIX.Data.UI;
using IXRARIX.Design.Plates.Concrete;
using IXRARIX.Core.Units;
using IXRARIX.UI.Inspector;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Design;

namespace IXRARIX.VisualAnalysis.Dialogs
{
   /// <summary>
   /// Lets the user to specify a custom direction for the slab rebar.
   /// </summary>
   public partial class SlabCustomRebarDirectionDialog : Window
   {
      public SlabCustomRebarDirectionDialog(Window owner, IEnumerable<UIDesignMesh> meshes)
      {
         // Bindings in the markup resolve against the dialog itself.
         DataContext = this;
         Owner = owner;

         InitializeComponent();

         // mInspector comes from the markup, so it can only be used after InitializeComponent. The
         // constructor of DoNothingInspector materializes one wrapper per mesh, so user edits stay
         // on these same objects.
         mInspector.Inspector = new DoNothingInspector(meshes.Select(uiDesignMesh => new UIXBarVectorParams(uiDesignMesh)));
         mInspector.NameWidth = 170;
      }

      /// <summary>
      /// Get a list pairs of design mesh objects and rebar directions
      /// </summary>
      public IEnumerable<Tuple<UIDesignMesh, ImmutableVector>> Results
      {
         get
         {
            // Each read builds new vectors from the components as currently edited. There is one
            // pair per mesh, in the order the meshes were passed in.
            return (mInspector.Inspector as DoNothingInspector)
               .Vectors
               .Select(vo => Tuple.Create(vo.Parent, new ImmutableVector(vo.DeltaX, vo.DeltaY, vo.DeltaZ)))
               .ToList();
         }
      }

      /// <summary>
      /// Accept all if valid
      /// </summary>
      public void OnOK(object sender, RoutedEventArgs e)
      {
         // The length check runs first, so the plane check never sees a zero vector. For example,
         // components (0, 0, 0) give Length 0 and stop here with the first message.
         if (!IsValidVector)
         {
            ShowMessage("The vector's length cannot be zero");
            return;
         }

         if (!IsValidDirection)
         {
            ShowMessage("The vector must be in the plane of all of the design plates");
            return;
         }

         // Only reached when both checks pass; closing with true lets the caller read Results.
         DialogResult = true;
      }

      void ShowMessage(string msg)
      {
         MessageBox.Show(msg, Controller<VAProject, Change>.ProductName, MessageBoxButton.OK, MessageBoxImage.Exclamation);
      }

      /// <summary>
      /// Discard the result
      /// </summary>
      public void OnCancel(object sender, RoutedEventArgs e)
      {
         DialogResult = false;
      }

      #region Private

      private bool IsValidDirection
      {
         get 
         {
            // A mesh with no plates passes, and so does an empty mesh list. Otherwise every plate
            // of every mesh must pass CouldCheckPlate with its mesh's candidate vector.
            return Results.All
            (
               pair => GetPlates(pair.Item1).All
               (
                  designPlate => DesignController.CouldCheckPlate(UpatedParameters(pair.Item1.Parameters, pair.Item2), designPlate)
               )
            );
         }
      }

      private static IEnumerable<DesignPlate> GetPlates(UIDesignMesh uiMesh)
      {
         return uiMesh.Original;
      }

      private static ConcreteSlabParameterBuilder UpatedParameters(UISlabParameters uiParams, ImmutableVector vector)
      {
         // Builds a new ConcreteSlabParameterBuilder from the original parameters and sets only
         // RebarXVector on it, so validation works on the builder rather than assigning to the
         // mesh's own parameter object.
         return uiParams.Original
            .Map(orig => new ConcreteSlabParameterBuilder(orig))
            .Tee(copy => copy.RebarXVector = vector);
      }

      private bool IsValidVector
      {
         get
         {
            // A vector passes when it is non-null and has positive length. For example, (3, 4, 0)
            // has length 5 and passes.
            return Results
               .Select(p => p.Item2)
               .All(vector => vector != null && vector.Length > 0);
         }
      }

      /// <summary>
      /// Supplies the inspector with the wrapper list and exposes that same list, typed, so the
      /// dialog can read the edited values back.
      /// </summary>
      private class DoNothingInspector : Inspector
      {
         private readonly IReadOnlyList<UIXBarVectorParams> mVectors;

         public IReadOnlyList<UIXBarVectorParams> Vectors
         {
            get
            {
               return mVectors;
            }
         }

         public DoNothingInspector(IEnumerable<UIXBarVectorParams> objs)
         {
            mVectors = objs.ToList();
         }

         protected override IEnumerable<UIObject> Objects
         {
            get
            {
               return Vectors;
            }
         }
      }

      private class UIXBarVectorParams : UIObject
      {
         private readonly UIDesignMesh mParent;
         private double mDeltaX;
         private double mDeltaY;
         private double mDeltaZ;

         /// <summary>
         /// Hidden from the inspector, so only the three components appear as editable rows.
         /// </summary>
         [Browsable(false)]
         public UIDesignMesh Parent
         {
            get
            {
               return mParent;                     
            }
         }

         public UIXBarVectorParams(UIDesignMesh mesh)
         {
            mParent = mesh;
            // Seeding from the mesh's current parameters means accepting without edits gives the
            // same components back.
            DeltaX = Parent.Parameters.DeltaX;
            DeltaY = Parent.Parameters.DeltaY;
            DeltaZ = Parent.Parameters.DeltaZ;
         }

         /// <summary>
         /// These attributes group the three components under one unitless category. The setters do
         /// no checking, so any number is accepted until OnOK validates it.
         /// </summary>
         [Category("Vector Components")]
         [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.ANY_VALUE)]
         [DisplayName("Delta X")]
         public double DeltaX
         {
            get
            {
               return mDeltaX;
            }
            set
            {
               mDeltaX = value;
            }
         }

         [Category("Vector Components")]
         [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.ANY_VALUE)]
         [DisplayName("Delta Y")]
         public double DeltaY
         {
            get
            {
               return mDeltaY;
            }
            set
            {
               mDeltaY = value;
            }
         }

         [Category("Vector Components")]
         [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.ANY_VALUE)]
         [DisplayName("Delta Z")]
         public double DeltaZ
         {
            get
            {
               return mDeltaZ;
            }
            set
            {
               mDeltaZ = value;
            }
         }
      }
      #endregion
   }
}
