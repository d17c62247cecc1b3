using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;

namespace IXRARIX.VisualAnalysis.Data.Structure
{
    /// <summary>
    /// Plates of one kind to split. Quadrilaterals are split into a grid of smaller plates
    /// (Divisions1 along the first side, Divisions2 along the second) or, with IntoTriangles, each
    /// into two triangles; triangles are split by dividing each side into Divisions1 parts
    /// (Divisions1² smaller triangles).
    /// </summary>
    public class PlateSplitter : UIObject
    {
        private readonly List<Plate> mPlates;

        /// <summary>
        /// areTriangles tells which kind the plates are (the split dialog holds one kind at a time).
        /// </summary>
        public PlateSplitter(List<Plate> plates, bool areTriangles)
        {
            mPlates = plates?.ToList() ?? new List<Plate>();
            AreTriangles = areTriangles;
            Divisions1 = 2;
            Divisions2 = 2;
        }

        [Browsable(false)]
        public IReadOnlyList<Plate> Plates => mPlates;

        /// <summary>
        /// True when the plates to split are triangles, false for quadrilaterals.
        /// </summary>
        [Browsable(false)]
        public bool AreTriangles { get; }

        [Category("Split Plates")]
        [DisplayName("Split into Triangles?")]
        [Description("Splits each quadrilateral plate into two triangular plates.")]
        [BooleanText("Yes", "No")]
        public bool IntoTriangles { get; set; }

        [Category("Split Plates")]
        [DisplayName("Divisions along Side 1")]
        [Description("The number of parts along the first side (for triangles, along every side).")]
        public int Divisions1 { get; set; }

        [Category("Split Plates")]
        [DisplayName("Divisions along Side 2")]
        [Description("The number of parts along the second side.")]
        public int Divisions2 { get; set; }

        public void AddPlate(Plate plate)
        {
            if (!mPlates.Contains(plate))
                mPlates.Add(plate);
        }

        public void ClearPlates() => mPlates.Clear();

        /// <summary>
        /// Triangles show only the one division count; a quadrilateral split into triangles needs
        /// no division counts.
        /// </summary>
        public override bool Visible(string propertyName, string categoryName)
        {
            switch (propertyName)
            {
                case nameof(IntoTriangles): return !AreTriangles;
                case nameof(Divisions1): return AreTriangles || !IntoTriangles;
                case nameof(Divisions2): return !AreTriangles && !IntoTriangles;
            }
            return base.Visible(propertyName, categoryName);
        }

        /// <summary>
        /// Null when the plates can be split, otherwise why not.
        /// </summary>
        public string IsValid()
        {
            if (mPlates.Count == 0)
                return "Select the plates to split.";
            if (mPlates.Any(p => p.IsATriangle != AreTriangles))
                return AreTriangles ? "Only triangular plates can be split here." : "Only quadrilateral plates can be split here.";
            if (AreTriangles)
                return Divisions1 < 2 ? "Please specify the number of divisions (at least two)." : null;
            if (IntoTriangles)
                return null;
            if (Divisions1 < 1 || Divisions2 < 1 || Divisions1 * Divisions2 < 2)
                return "Please specify the number of divisions (at least two plates).";
            return null;
        }
    }
}
