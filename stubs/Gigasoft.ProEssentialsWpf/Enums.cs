// Stand-in for the outside chart control (Gigasoft.ProEssentials), written from its callers: the setting values,
// with the members the callers use.
namespace Gigasoft.ProEssentials.Enums {
    public enum AllowZooming { HorzAndVert }

    public enum BevelStyle { MediumSmooth }

    public enum DataPrecision { NoDecimals, OneDecimal }

    public enum DataShadows { None, Shadows, ThreeDimensional }

    public enum ExportDestDef { Clipboard }

    public enum ExportSizeDef { NoSizeOrPixel }

    public enum ExportTypeDef { Jpeg }

    public enum GridLineControl { Both }

    public enum GridStyle { Thin, Thick, Dot, Dash }

    public enum LegendStyle { OneLine }

    public enum LineType { MediumSolid }

    public enum MultiAxisStyle { GroupAllAxes }

    public enum PlotGradientStyle { HorizontalAscentInverse }

    public enum PointType { DotSolid }

    public enum QuickStyle { LightShadow }

    public enum RenderEngine { GdiPlus }

    public enum SGraphPlottingMethod { Line, PointsPlusLine, SplineArea }

    public enum SplineBevelStyle { MediumSmooth }

    public enum TextShadows { Shadows }

    public enum ZoomStyle { FramedRect }
}
