using IXRARIX.Data;
using IXRARIX.Data.Materials;
using IXRARIX.Design.Plates.Results;
using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Data.Design
{
    /// <summary>
    /// The design side of a model plate: the plate and its unity checks (null until a design run
    /// sets them). The project keeps one for every plate; it takes the plate's name.
    /// </summary>
    public class DesignPlate : BaseData
    {
        private readonly Plate mPlate;

        public DesignPlate(Plate plate) : base(plate.Name)
        {
            mPlate = plate;
        }

        public Plate Plate => mPlate;

        public Material Material => mPlate.Material;

        public double? Thickness => mPlate.Thickness;

        /// <summary>
        /// The unity checks of the last design run; null before one or once the model changed.
        /// </summary>
        public PlateCheck Check { get; set; }

        /// <summary>
        /// The worst unity, or null without checks.
        /// </summary>
        public double? Unity => Check?.WorstUnity;
    }
}
