using System;
using System.Drawing;

namespace PELMEDOR.Tools.Client.CoreForms.Controls.Map
{
  /// <summary>
  /// Ограничивающий прямоугольник фигуры карты в координатах SVG; растягивается, чтобы вместить
  /// новые точки или другой прямоугольник.
  /// </summary>
  public class Box
  {
    public float Left;
    public float Top;
    public float Right;
    public float Bottom;

    public Box(PointF point1, PointF point2)
    {
      Left = Math.Min(point1.X, point2.X);
      Right = Math.Max(point1.X, point2.X);
      Top = Math.Min(point1.Y, point2.Y);
      Bottom = Math.Max(point1.Y, point2.Y);
    }

    public Box(Box src)
    {
      Left = src.Left;
      Top = src.Top;
      Right = src.Right;
      Bottom = src.Bottom;
    }

    public float Width { get { return Right - Left; } }
    public float Height { get { return Bottom - Top; } }
    public PointF Center { get { return new PointF((Left + Right) / 2, (Top + Bottom) / 2); } }

    public void StretchTo(PointF point)
    {
      Left = Math.Min(Left, point.X);
      Right = Math.Max(Right, point.X);
      Top = Math.Min(Top, point.Y);
      Bottom = Math.Max(Bottom, point.Y);
    }

    public void StretchTo(PointF[] points)
    {
      foreach (var point in points)
        StretchTo(point);
    }

    /// <summary>
    /// Пустая группа провинций даёт null: такой прямоугольник ничего не добавляет.
    /// </summary>
    public void StretchTo(Box box)
    {
      if (box == null) return;
      StretchTo(new PointF(box.Left, box.Top));
      StretchTo(new PointF(box.Right, box.Bottom));
    }
  }
}
