/*
 * Pairs a fill colour and a border colour with value equality, and turns them into a brush and a
 * pen that the caller must dispose. Color.Empty in either slot means the default colour is used
 * when MakeDrawingStyle resolves the style for drawing.
 */
using System.Drawing;

namespace PELMEDOR.Tools.Client.CoreForms.Controls.Map
{
  public class ShapeStyle
  {
    public static readonly ShapeStyle Default = new ShapeStyle(Color.LightSteelBlue, Color.Black);
    public static readonly ShapeStyle Empty = new ShapeStyle(Color.Empty, Color.Empty);

    public Color FillColor;
    public Color BorderColor;

    public ShapeStyle(Color fillColor, Color borderColor)
    {
      FillColor = fillColor;
      BorderColor = borderColor;
    }
    public ShapeStyle(Color fillColor)
    {
      FillColor = fillColor;
      BorderColor = Color.Empty;
    }
    public ShapeStyle(ShapeStyle src)
    {
      FillColor = src.FillColor;
      BorderColor = src.BorderColor;
    }
    /// <summary>
    /// Empty colours are taken from defaultStyle. For example, (Red, Empty) resolved over Default
    /// gives (Red, Black).
    /// </summary>
    private ShapeStyle(ShapeStyle src, ShapeStyle defaultStyle)
    {
      FillColor = src.FillColor != Color.Empty ? src.FillColor : defaultStyle.FillColor;
      BorderColor = src.BorderColor != Color.Empty ? src.BorderColor : defaultStyle.BorderColor;
    }

    public Brush CreateFillBrush()
    {
      return new SolidBrush(FillColor);
    }
    public Pen CreateBorderPen(float penWidth)
    {
      return new Pen(BorderColor, penWidth);
    }
    public ShapeStyle Copy()
    {
      return new ShapeStyle(this);
    }
    /// <summary>
    /// Null for either argument means Default, so MakeDrawingStyle(null) yields a LightSteelBlue
    /// fill with a black border.
    /// </summary>
    public static ShapeStyle MakeDrawingStyle(ShapeStyle style, ShapeStyle defaultStyle = null)
    {
      return new ShapeStyle(style ?? Default, defaultStyle ?? Default);
    }

    public override int GetHashCode()
    {
      return FillColor.GetHashCode() ^ BorderColor.GetHashCode();
    }
    public override bool Equals(object obj)
    {
      var style = obj as ShapeStyle;
      return style != null && this == style;
    }
    /// <summary>
    /// Equality is defined through !=. Two nulls are equal, a single null is unequal, and otherwise
    /// both colours must match. GetHashCode combines the same two colours, which keeps it
    /// consistent with this.
    /// </summary>
    public static bool operator ==(ShapeStyle op1, ShapeStyle op2)
    {
      return !(op1 != op2);
    }
    public static bool operator !=(ShapeStyle op1, ShapeStyle op2)
    {
      if (ReferenceEquals(op1, op2))
        return false;
      if (ReferenceEquals(op1, null) != ReferenceEquals(op2, null))
        return true;
      return op1.FillColor != op2.FillColor ||
             op1.BorderColor != op2.BorderColor;
    }
  }
}
