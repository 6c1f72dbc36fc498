/*
 * Color helpers that clamp level to the range 0 to 1 and scale each channel. Brighter moves
 * channels toward 255, darker moves them toward 0, and merge blends two colors including alpha.
 */
namespace System.Windows.Media
{
  public static class RENMENOTools4ClientCoreWpf_SystemWindowsMediaExtensions
  {
    public static Color GetBrighterColor(this Color color, double level)
    {
      if (level < 0)
      {
        level = 0;
      }
      else if (level > 1)
      {
        level = 1;
      }

      // Each step is truncated: R=100 at level 0.5 gives 100 + (byte)77.5 = 177. FromRgb sets
      // alpha to 255.
      return Color.FromRgb((byte)(color.R + (byte)((255 - (double)color.R) * level)), (byte)(color.G + (byte)((255 - (double)color.G) * level)), (byte)(color.B + (byte)((255 - (double)color.B) * level)));
    }

    public static Color GetDarkerColor(this Color color, double level)
    {
      if (level < 0)
      {
        level = 0;
      }
      else if (level > 1)
      {
        level = 1;
      }

      // R=100 at level 0.5 gives 100 − 50 = 50; alpha becomes 255.
      return Color.FromRgb((byte)(color.R - (byte)(color.R * level)), (byte)(color.G - (byte)(color.G * level)), (byte)(color.B - (byte)(color.B * level)));
    }

    public static Color GetMergedColor(this Color color, Color mergeToColor, double level)
    {
      if (level < 0)
      {
        level = 0;
      }
      else if (level > 1)
      {
        level = 1;
      }
      
      // Linear blend: alpha 255 toward 0 at level 0.25 gives 191.25, truncated to 191.
      return Color.FromArgb((byte)(color.A * (1.0 - level) + mergeToColor.A * level),
        (byte)(color.R * (1.0 - level) + mergeToColor.R * level),
        (byte)(color.G * (1.0 - level) + mergeToColor.G * level),
        (byte)(color.B * (1.0 - level) + mergeToColor.B * level));
    }
  }
}
