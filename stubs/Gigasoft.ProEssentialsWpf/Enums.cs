// Stand-in for the outside chart control (Gigasoft.ProEssentials), written from its callers: the setting values,
// with the members the callers use.
namespace Gigasoft.ProEssentials.Enums {
    public enum AllowZooming { HorzAndVert }

    public enum BevelStyle { MediumSmooth }

    public enum DataPrecision { NoDecimals, OneDecimal, ThreeDecimals }

    public enum DataShadows { None, Shadows, ThreeDimensional }

    public enum ExportDestDef { Clipboard }

    public enum FontSize { Small, Medium, Large }

    public enum ExportSizeDef { NoSizeOrPixel }

    public enum ExportTypeDef { Jpeg }

    public enum GridLineControl { Both }

    public enum GridStyle { Thin, Thick, Dot, Dash }

    public enum LegendStyle { OneLine }

    public enum LineType { MediumSolid }

    public enum MultiAxisStyle { GroupAllAxes }

    public enum PlotGradientStyle { HorizontalAscentInverse }

    public enum PointType { DotSolid }

    public enum QuickStyle { LightShadow, LightInset }

    public enum RenderEngine { GdiPlus, Direct2D }

    public enum SGraphPlottingMethod { Line, PointsPlusLine, SplineArea, PointsPlusSpline }

    public enum SplineBevelStyle { MediumSmooth }

    public enum TextShadows { Shadows, BoldText }

    public enum TABorder { NoBorder, SingleLine }

    public enum ZoomStyle { FramedRect }
}
