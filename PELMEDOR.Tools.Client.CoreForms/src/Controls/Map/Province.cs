/*
 * Models a map province as a tree node. A leaf draws, bounds and hit-tests its own SVG shape. A
 * node with nested provinces, keyed by code, does all of these by recursing into them and ignores
 * its own shape. Styles cascade downward, with a node's own style winning over the one passed in,
 * and enumerating a province yields its direct nested provinces.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace PELMEDOR.Tools.Client.CoreForms.Controls.Map
{
  public class Province : IEnumerable<Province>
  {
    SvgShape _shape;
    ShapeStyle _style;

    /// <summary>
    /// Entries are keyed by Code, so adding a second province with the same code replaces the
    /// first. A non-empty map is what makes this province a group.
    /// </summary>
    readonly Dictionary<string, Province> _nestedProvinceRefs;

    public string Code { get; private set; }
    public ProvinceInfo Info { get; set; }
    public bool Visible;
    public PointF CenterPoint;

    public bool IsProvinceGroup { get { return _nestedProvinceRefs.Count > 0; } }

    public bool AllowHotTrack { get; private set; }

    /// <summary>
    /// Changes are detected by value through ShapeStyle's != operator. A private copy is stored so
    /// later edits to the caller's object do not leak in. For a group, each direct child gets its
    /// own copy written straight to its field, so the child's setter does not run.
    /// </summary>
    public ShapeStyle ShapeStyle
    {
      get { return _style; }
      set
      {
        if (_style != value)
        {
          _style = value == null ? null : value.Copy();
          if (IsProvinceGroup)
            foreach (var province in _nestedProvinceRefs.Values)
              province._style = value == null ? null : value.Copy();
        }
      }
    }

    public Province(string code, bool allowHotTrack = false)
    {
      AllowHotTrack = allowHotTrack;
      Code = code;
      Visible = true;
      CenterPoint = PointF.Empty;
      _nestedProvinceRefs = new Dictionary<string, Province>();
    }
    /// <summary>
    /// This copy constructor clones Info, shares the shape object and does not carry over nested
    /// references. The dictionary must exist before ShapeStyle is assigned, because the setter
    /// reads IsProvinceGroup.
    /// </summary>
    public Province(Province province)
    {
      Code = province.Code;
      if (province.Info != null)
        Info = new ProvinceInfo(province.Info);
      Visible = province.Visible;
      CenterPoint = province.CenterPoint;
      _nestedProvinceRefs = new Dictionary<string, Province>();
      ShapeStyle = province.ShapeStyle;
      AllowHotTrack = province.AllowHotTrack;
      _shape = province._shape;
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
      return _nestedProvinceRefs.Values.GetEnumerator();
    }
    public IEnumerator<Province> GetEnumerator()
    {
      return _nestedProvinceRefs.Values.GetEnumerator();
    }

    /// <summary>
    /// When isCenter is set and both provinces have Info, the group's Center name is taken from
    /// this child. Clearing _shape leaves the group to depend only on its children.
    /// </summary>
    public void AddNestedProvinceRef(Province province, bool isCenter)
    {
      if (province == null) return;
      _nestedProvinceRefs[province.Code] = province;
      if (isCenter && Info != null && province.Info != null)
        Info.Center = province.Info.Center;
      _shape = null;
    }
    public void AddNestedProvinceRef(Province province)
    {
      if (province == null) return;
      _nestedProvinceRefs[province.Code] = province;
      _shape = null;
    }
    internal void SetShape(SvgShape shape)
    {
      _shape = shape;
    }

    /// <summary>
    /// A group's box is the union of its children's boxes. The first box is wrapped in a new Box,
    /// so stretching it does not change that child's own box. A leaf without a shape returns null.
    /// </summary>
    internal Box GetDrawBox()
    {
      Box box = null;
      if (IsProvinceGroup)
      {
        foreach (var nestedProvince in _nestedProvinceRefs.Values)
        {
          if (box != null)
            box.StretchTo(nestedProvince.GetDrawBox());
          else
            box = new Box(nestedProvince.GetDrawBox());
        }
      }
      else if (_shape != null)
        box = _shape.DrawBox;
      return box;
    }
    /// <summary>
    /// For a group, its own style, if set, replaces the inherited one for every descendant that has
    /// none. A leaf uses its own style first, then the one passed in.
    /// </summary>
    internal void Draw(Graphics graphics, ShapeStyle shapeStyle, float penWidth)
    {
      if (IsProvinceGroup)
      {
        shapeStyle = ShapeStyle ?? shapeStyle;
        foreach (var nestedProvince in _nestedProvinceRefs.Values)
        {
          nestedProvince.Draw(graphics, shapeStyle, penWidth);
        }
      }
      else if (_shape != null)
        _shape.Draw(graphics, ShapeStyle ?? shapeStyle, penWidth);
    }
    /// <summary>
    /// Both overloads hand this province's Info to InfoBox. One places it within a view box, the
    /// other at a given centre and scale.
    /// </summary>
    internal void DrawInfo(Graphics graphics, int infoRenderStyle, Box viewBox)
    {
      InfoBox.Draw(graphics, Info, infoRenderStyle, viewBox);
    }
    internal void DrawInfo(Graphics graphics, int infoRenderStyle, PointF center, float sxy)
    {
      InfoBox.Draw(graphics, Info, infoRenderStyle, center, sxy);
    }

    /// <summary>
    /// A group is hit when any child is hit; children are checked in dictionary order, stopping at
    /// the first hit. A leaf tests its shape's cached Region, and a leaf without a shape is never
    /// hit.
    /// </summary>
    internal bool CalcHitTest(float x, float y)
    {
      if (IsProvinceGroup)
      {
        foreach (var nestedProvince in _nestedProvinceRefs.Values)
        {
          if (nestedProvince.CalcHitTest(x, y))
            return true;
        }
        return false;
      }

      return _shape != null && _shape.Region.IsVisible(x, y);
    }
  }
}
