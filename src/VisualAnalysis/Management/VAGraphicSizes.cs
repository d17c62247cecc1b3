/*
 * Holds one shared set of integer sizes for drawing visual-analysis graphics, and rebuilds them
 * all from a size preference. The public SetupSizes turns the chosen preference into two offsets,
 * one for thicknesses and one for lengths. The private overload adds these offsets to fixed base
 * values and also sends a highlight size to the grid manager. Because every value lives in static
 * properties, one call changes the sizes for every later reader in the process.
 */
using IXRARIX.Data.Grids;
using IXRARIX.VisualAnalysis.Data;
using System.Windows;
using System.Windows.Media.Media3D;

namespace IXRARIX.VisualAnalysis.Management
{
    public static class VAGraphicSizes
    {
        #region Properties

        public static int XYZ { get; private set; }
        /// <summary>
        /// Every property from here down can be written only inside this class, through SetupSizes.
        /// Until that first call they keep the int default of zero.
        /// </summary>
        public static int AdornerSize { get; private set; }
        public static int LoadArrowLength { get; private set; }
        public static int LoadArrowThickness { get; private set; }
        public static int LocalAxisLength { get; private set; }
        public static int LocalAxisThickness { get; private set; }
        public static int HighlightThickness { get; private set; }
        public static int GlobalAxisLength { get; private set; }
        public static int GlobalAxisThickness { get; private set; }
        public static int AxisThickness { get; private set; }
        public static int AreaThickness { get; private set; }
        public static int AreaHighlightThickness { get; private set; }
        public static int AreaSpanThickness { get; private set; }
        public static int AreaSideThickness { get; private set; }
        public static int AreaSideAxisThickness { get; private set; }
        public static int CableThickness { get; private set; }
        public static int FoundationThickness { get; private set; }
        public static int MemberSemiRigidRadius { get; private set; }
        public static int MemberSemiRigidThickness { get; private set; }
        public static int MemberEndThickness { get; private set; }
        public static int MemberReleaseRadius { get; private set; }
        public static int MemberReleaseThickness { get; private set; }
        public static int MemberThickness { get; private set; }
        public static int MemberIntersectionSize { get; private set; }
        public static int MeshSupportSize { get; private set; }
        public static int MeshSupportThickness { get; private set; }
        public static int NodeSupportLength { get; private set; }
        public static int NodeSupportThickness { get; private set; }
        public static int NodeRadius { get; private set; }
        public static int ScissorRadius { get; private set; }
        public static int ScissorThickness { get; private set; }
        public static int PlateThickness { get; private set; }
        public static int PlateReleaseRadius { get; private set; }
        public static int PlateReleaseThickness { get; private set; }
        public static int SpringLength { get; private set; }
        public static int SpringThickness { get; private set; }
        public static int VertexRadius { get; private set; }
        public static int AreaLoadThickness { get; private set; }
        public static int AreaSideLoadThickness { get; private set; }
        public static int MovingLoadWheelSize { get; private set; }
        public static int NodalLoadThickness { get; private set; }
        public static int NodalLoadLength { get; private set; }
        public static int PlateLoadThickness { get; private set; }
        public static int PlateLoadLength { get; private set; }
        public static int ResultAreaSideThickness { get; private set; }
        public static int ResultCableLineSize { get; private set; }
        public static int ResultCableAreaSize { get; private set; }
        public static int ResultMemberLineSize { get; private set; }
        public static int ResultMemberAreaSize { get; private set; }
        public static int ResultMemberDivisions { get; private set; }
        public static int NodalReactionLength { get; private set; }
        public static int NodalReactionThickness { get; private set; }
        public static int BraceLength { get; private set; }

        #endregion


        #region Methods

        /// <summary>
        /// Picks a thickness offset and a length offset for the preference and passes them to the
        /// private overload. It then fixes ResultMemberDivisions at 7, whatever the size.
        /// </summary>
        public static void SetupSizes(VAPreferences.Sizes option)
        {
            // A value that matches none of the four cases skips the private overload. All earlier
            // sizes then stay as they were, and only ResultMemberDivisions is set.
            switch (option)
            {
                case VAPreferences.Sizes.Small:
                    // Small shrinks the sizes. With offsets of -1 and -5, AdornerSize becomes 8 -
                    // 1 = 7 and GlobalAxisLength becomes 50 - 5 = 45.
                    SetupSizes(-1, -5);
                    break;
                case VAPreferences.Sizes.Normal:
                    SetupSizes(0, 0);
                    break;
                case VAPreferences.Sizes.Large:
                    SetupSizes(2, 10);
                    break;
                case VAPreferences.Sizes.XLarge:
                    SetupSizes(3, 15);
                    break;
            }

            // This runs after the private overload, so it replaces that method's 7 + thick. With
            // Large, the overload first sets 9, and this line then sets 7.
            ResultMemberDivisions = 7;
        }
        /// <summary>
        /// Thickness-type values add thick to their base and length-type values add length. Nothing
        /// is clamped, so a very negative offset could give zero or negative sizes.
        /// </summary>
        private static void SetupSizes(int thick, int length)
        {
            AdornerSize = 8 + thick;
        
            LocalAxisLength = 25 + length;
            LocalAxisThickness = 2 + thick;

            LoadArrowLength = 25 + length;
            LoadArrowThickness = 2 + thick;

            GlobalAxisLength = 50 + length;
            GlobalAxisThickness = 2 + thick;

            // The grid setting takes its value as a string rather than an int, so the number is
            // turned into text first. For Normal this sends "4".
            GridManager.GridHighlightSize.SetValue((4 + thick).ToString());

            AreaThickness = 2 + thick;
            AreaHighlightThickness = 8 + thick;
            AreaSpanThickness = 2 + thick;
            // This is the one thickness in the area group that adds the length offset, not the
            // thick offset. XLarge gives 7 + 15 = 22, where Normal gives 7.
            AreaSideThickness = 7 + length;
            AreaSideAxisThickness = 4 + thick;

            CableThickness = 3 + thick;
            FoundationThickness = 4 + thick;

            MemberSemiRigidRadius = 8 + length;
            MemberSemiRigidThickness = 3 + thick;
            MemberEndThickness = 3 + thick;
            // Integer division truncates toward zero. Small gives 8 + (-5 / 3) = 8 - 1 = 7, and
            // XLarge gives 8 + 5 = 13.
            MemberReleaseRadius = 8 + length/3;
            MemberReleaseThickness = 4 + thick;
            MemberThickness = 3 + thick;
            MemberIntersectionSize = 10 + length;

            MeshSupportSize = 30 + length;
            MeshSupportThickness = 4 + thick;

            NodeSupportLength = 30 + length;
            NodeSupportThickness = 4 + thick;

            NodeRadius = 4 + thick;

            ScissorRadius = 12 + length;
            ScissorThickness = 5 + thick;
            PlateThickness = 3 + thick;
            PlateReleaseRadius = 10 + length;
            PlateReleaseThickness = 4 + thick;
            SpringLength = 40 + length;
            SpringThickness = 6 + thick;

            VertexRadius = 6 + thick;

            AreaLoadThickness = 2 + thick;
            AreaSideLoadThickness = 4 + thick;

            MovingLoadWheelSize = 8 + thick;
            
            NodalLoadThickness = 6 + thick;
            // The length offset counts twice here, so this value grows twice as fast as the other
            // lengths. Large gives 50 + 20 = 70, and Small gives 50 - 10 = 40.
            NodalLoadLength = 50 + 2*length;

            PlateLoadThickness = 4 + thick;
            PlateLoadLength = 25 + length;

            ResultAreaSideThickness = 7 + thick;

            ResultCableLineSize = 3 + thick;
            ResultCableAreaSize = 30 + length;
            
            ResultMemberLineSize = 3 + thick;
            ResultMemberAreaSize = 30 + length;
            // The public SetupSizes overwrites this value with 7 once this method returns.
            ResultMemberDivisions = 7 + thick;

            NodalReactionLength = 40 + length;
            NodalReactionThickness = 4 + thick;
            
            // Lengths only grow by the length offset. Across the four options this gives 15, 20,
            // 30 and 35.
            BraceLength = 20 + length;
        }
        #endregion
    }
}
