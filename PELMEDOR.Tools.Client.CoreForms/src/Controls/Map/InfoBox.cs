using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace PELMEDOR.Tools.Client.CoreForms.Controls.Map
{
  /// <summary>
  /// Подпись провинции на карте: рамка с названием в центре провинции. Стиль -1 - без подписи
  /// (как у легенды, MapLegend).
  /// </summary>
  static class InfoBox
  {
    const int CirclePointCount = 36;
    const float BaseFontSize = 6;

    /// <summary>
    /// Единичная окружность (радиус 1, центр в 0,0) для градиентных кистей маркеров;
    /// перед рисованием её масштабируют на радиус и переносят в центр.
    /// </summary>
    public static readonly PointF[] CircleGradientPath = _MakeUnitCircle();

    static PointF[] _MakeUnitCircle()
    {
      var points = new PointF[CirclePointCount];
      for (int i = 0; i < CirclePointCount; i++)
      {
        double angle = 2 * Math.PI * i / CirclePointCount;
        points[i] = new PointF((float)Math.Cos(angle), (float)Math.Sin(angle));
      }
      return points;
    }

    /// <summary>
    /// Подпись в центре прямоугольника с масштабом, как у легенды (100x150 единиц на прямоугольник).
    /// </summary>
    public static void Draw(Graphics graphics, ProvinceInfo info, int infoRenderStyle, Box viewBox)
    {
      if (viewBox == null) return;
      var sxy = Math.Min(viewBox.Width / 100, viewBox.Height / 150);
      Draw(graphics, info, infoRenderStyle, viewBox.Center, sxy);
    }

    public static void Draw(Graphics graphics, ProvinceInfo info, int infoRenderStyle, PointF center, float sxy)
    {
      if (infoRenderStyle == -1 || info == null || string.IsNullOrEmpty(info.Name) || sxy < 0.0001) return;

      var state = graphics.Save();
      try
      {
        graphics.SmoothingMode = SmoothingMode.HighQuality;
        graphics.ResetTransform();
        using (var font = Helpers.EditorHelpers.CreateDefaultFont(BaseFontSize * sxy, FontStyle.Regular))
        {
          var size = graphics.MeasureString(info.Name, font);
          var rect = new RectangleF(center.X - size.Width / 2, center.Y - size.Height / 2, size.Width, size.Height);
          using (var back = new SolidBrush(Color.FromArgb(200, Color.White)))
            graphics.FillRectangle(back, rect);
          graphics.DrawRectangle(Pens.DimGray, rect.X, rect.Y, rect.Width, rect.Height);
          graphics.DrawString(info.Name, font, Brushes.Black, rect.Location);
        }
      }
      finally
      {
        graphics.Restore(state);
      }
    }
  }
}
