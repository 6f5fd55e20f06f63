/*
 * Enumerations that select how pie chart slice edges are coloured and which shadow style is drawn.
 */
namespace System.Drawing.PieChart
{
  enum EdgeColorType
  {
    NoEdge,
    SystemColor,
    SurfaceColor,
    DarkerThanSurface,
    DarkerDarkerThanSurface,
    LighterThanSurface,
    LighterLighterThanSurface,
    Contrast,
    EnhancedContrast,
    FullContrast
  }

  enum ShadowStyle
  {
    NoShadow,
    UniformShadow,
    GradualShadow
  }
}
