/*
 * Parses SVG path and polygon elements from XML nodes into GDI+ geometry, recording the bounding
 * box as coordinates are read, and draws them with a resolved ShapeStyle. Load must run before
 * Draw or Region is used. Region is built from the geometry on first access and then cached, so it
 * reflects the geometry present at that moment.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using PELMEDOR.Tools.Common.Core.Helpers;

namespace PELMEDOR.Tools.Client.CoreForms.Controls.Map
{
  abstract class SvgShape
  {
    /// <summary>
    /// Path data and point lists must separate tokens with spaces and join each coordinate pair
    /// with a comma, as in "M 10,20 L 30,40".
    /// </summary>
    protected static readonly char[] SpaceSeparator = new[] { ' ' };
    protected static readonly char[] CommaSeparator = new[] { ',' };

    Region _region;

    public string ID { get; protected set; }
    public Box DrawBox { get; protected set; }
    public Region Region
    {
      get
      {
        if (_region == null)
          _region = MakeRegion();
        return _region;
      }
    }

    public SvgShape()
    {
      ID = string.Empty;
    }

    /// <summary>
    /// This builds the hit-test region from the loaded geometry and is called once per shape
    /// through Region.
    /// </summary>
    protected abstract Region MakeRegion();

    public abstract void Load(SafeXmlNode node);
    public abstract void Draw(Graphics graphics, ShapeStyle shapeStyle, float penWidth);
  }

  class SvgPath : SvgShape
  {
    GraphicsPath _path;

    #region Создание

    /// <summary>
    /// An empty path lets Draw and Region work before anything is loaded.
    /// </summary>
    public SvgPath()
    {
      _path = new GraphicsPath();
    }
    public SvgPath(SafeXmlNode node)
    {
      Load(node);
    }

    protected override Region MakeRegion()
    {
      return new Region(_path);
    }

    #endregion

    #region Загрузка/создание

    /// <summary>
    /// A token is a command only if it is a single letter in either case. Every other token is an
    /// argument of the preceding command.
    /// </summary>
    bool _IsCommand(string s)
    {
      return s.Length == 1 && char.ToUpper(s[0]) >= 'A' && char.ToUpper(s[0]) <= 'Z';
    }
    /// <summary>
    /// This returns the index of the next command after index, or description.Length when none
    /// remains, which ends the loop in Load. Any argument tokens a case did not consume are skipped
    /// this way.
    /// </summary>
    int _GetNextCommandIndex(string[] description, int index)
    {
      index++;
      while (index < description.Length && !_IsCommand(description[index])) index++;
      return index;
    }

    /// <summary>
    /// Builds the path in one pass over the tokens. tail is the current point and first is the
    /// start of the current subpath. isClosed records whether first is already fixed: only an M
    /// seen while it is false sets first, and Z clears it for the next subpath.
    /// </summary>
    public override void Load(SafeXmlNode node)
    {
      ID = node.ToString("./@id", string.Empty);
      var description = node.ToString("./@d", string.Empty).Split(SpaceSeparator, StringSplitOptions.RemoveEmptyEntries);

      _path = new GraphicsPath();

      var tail = PointF.Empty;
      var first = PointF.Empty;
      var isClosed = false;

      for (var i = 0; i < description.Length; i = _GetNextCommandIndex(description, i))
      {
        // Commands are matched in upper case. Each case checks the original letter to decide
        // whether its coordinates are relative to tail.
        var index = Char.ToUpper(description[i][0]);
        switch (index)
        {
          // This closes the subpath with a line back to first and makes first the current point.
          // It then starts a new figure, so the next subpath is not joined to this one.
          case 'Z':
            _path.AddLine(tail, first);
            if (DrawBox == null)
              DrawBox = new Box(tail, first);
            else
              DrawBox.StretchTo(tail);
            tail = first;
            isClosed = false;
            _path.StartFigure();
            break;

          case 'M':
            // Only the first pair after M is read. For example, with tail at (10,20), "m 5,5"
            // moves to (15,25), while "M 5,5" moves to (5,5).
            var aPoint = description[i + 1].Split(CommaSeparator, StringSplitOptions.RemoveEmptyEntries);
            // Lowercase commands give coordinates relative to the current point.
            var moveOrigin = description[i][0] == 'm' ? tail : PointF.Empty;
            tail = new PointF(moveOrigin.X + Convert.ToSingle(aPoint[0], CultureInfo.InvariantCulture), moveOrigin.Y + Convert.ToSingle(aPoint[1], CultureInfo.InvariantCulture));
            if (DrawBox == null)
              DrawBox = new Box(tail, tail);
            else
              DrawBox.StretchTo(tail);
            // first is set only when no start is fixed, so a later M before the next Z keeps the
            // earlier start.
            if (!isClosed)
            {
              first = tail;
              isClosed = true;
            }
            break;

          case 'L':
            {
              isClosed = true;
              var j = 1;
              // This consumes pairs until the next command or the end of the tokens, drawing one
              // segment per pair. For "l", each pair is relative to the previous endpoint: from
              // (0,0), "l 10,0 0,10" reaches (10,0) and then (10,10). The box is stretched with
              // each segment's start point.
              while (!_IsCommand(description[i + j]))
              {
                var aPoint2 = description[i + j].Split(CommaSeparator, StringSplitOptions.RemoveEmptyEntries);
                var lineOrigin = description[i][0] == 'l' ? tail : PointF.Empty;
                var newTail = new PointF(lineOrigin.X + Convert.ToSingle(aPoint2[0], CultureInfo.InvariantCulture), lineOrigin.Y + Convert.ToSingle(aPoint2[1], CultureInfo.InvariantCulture));
                _path.AddLine(tail, newTail);
                if (DrawBox == null)
                  DrawBox = new Box(tail, tail);
                else
                  DrawBox.StretchTo(tail);
                tail = newTail;
                j++;
                if (i + j >= description.Length) break;
              }
              break;
            }

          case 'C':
            {
              isClosed = true;
              var j = 1;
              // This consumes tokens in threes: two control points, then the endpoint, all
              // relative to the segment's start for "c". The box takes the endpoint and both
              // control points, which bound the curve. For "C" at index 0 followed by six tokens,
              // two curves are read, j ends at 7 and the loop stops.
              while (!_IsCommand(description[i + j]))
              {
                var aPoint2 = description[i + j + 0].Split(CommaSeparator, StringSplitOptions.RemoveEmptyEntries);
                var aPoint3 = description[i + j + 1].Split(CommaSeparator, StringSplitOptions.RemoveEmptyEntries);
                var aPoint4 = description[i + j + 2].Split(CommaSeparator, StringSplitOptions.RemoveEmptyEntries);
                var curveOrigin = description[i][0] == 'c' ? tail : PointF.Empty;
                var point2 = new PointF(curveOrigin.X + Convert.ToSingle(aPoint2[0], CultureInfo.InvariantCulture), curveOrigin.Y + Convert.ToSingle(aPoint2[1], CultureInfo.InvariantCulture));
                var point3 = new PointF(curveOrigin.X + Convert.ToSingle(aPoint3[0], CultureInfo.InvariantCulture), curveOrigin.Y + Convert.ToSingle(aPoint3[1], CultureInfo.InvariantCulture));
                var point4 = new PointF(curveOrigin.X + Convert.ToSingle(aPoint4[0], CultureInfo.InvariantCulture), curveOrigin.Y + Convert.ToSingle(aPoint4[1], CultureInfo.InvariantCulture));
                _path.AddBezier(tail, point2, point3, point4);
                tail = point4;
                if (DrawBox == null)
                  DrawBox = new Box(tail, tail);
                else
                  DrawBox.StretchTo(new[] { tail, point2, point3 });
                j += 3;
                if (i + j + 2 >= description.Length) break;
              }
              break;
            }

          case 'H':
            {
              isClosed = true;
              var sHor = description[i + 1];
              // This takes one value and keeps the current Y. For "h" the value is added to
              // tail.X, so from (10,5) "h 3" reaches (13,5).
              var newTail = new PointF((description[i][0] == 'h' ? tail.X : 0) + Convert.ToSingle(sHor, CultureInfo.InvariantCulture), Convert.ToSingle(tail.Y, CultureInfo.InvariantCulture));
              _path.AddLine(tail, newTail);
              if (DrawBox == null)
                DrawBox = new Box(tail, tail);
              else
                DrawBox.StretchTo(tail);
              tail = newTail;
              break;
            }

          case 'V':
            {
              isClosed = true;
              var sVer = description[i + 1];
              // This mirrors H on the other axis: only Y changes, by an offset for "v" or to the
              // value for "V".
              var newTail = new PointF(Convert.ToSingle(tail.X, CultureInfo.InvariantCulture), (description[i][0] == 'v' ? tail.Y : 0) + Convert.ToSingle(sVer, CultureInfo.InvariantCulture));
              _path.AddLine(tail, newTail);
              if (DrawBox == null)
                DrawBox = new Box(tail, tail);
              else
                DrawBox.StretchTo(tail);
              tail = newTail;
              break;
            }

          default:
            // Any other letter, such as Q, S, T or A, aborts loading with an exception and leaves
            // the path partly built.
            throw new Exception("Ошибка импорта SVG: неизвестная комманда.");
        }
      }
    }

    #endregion

    public override void Draw(Graphics graphics, ShapeStyle shapeStyle, float penWidth)
    {

      // Empty colours are resolved against Default. The fill is painted after the outline, so it
      // covers the inner half of the stroke.
      var drawingStyle = ShapeStyle.MakeDrawingStyle(shapeStyle);

      using (var pen = drawingStyle.CreateBorderPen(penWidth))
        graphics.DrawPath(pen, _path);
      using (var brush = drawingStyle.CreateFillBrush())
        graphics.FillPath(brush, _path);
    }
  }

  class SvgPolygon : SvgShape
  {
    PointF[] _points;

    #region Создание

    public SvgPolygon()
    {
    }

    protected override Region MakeRegion()
    {
      using (var path = new GraphicsPath())
      {
        // The lines form an open figure, but the Region still treats the outline as closed when
        // testing points.
        path.AddLines(_points);
        return new Region(path);
      }
    }

    #endregion

    #region Загрузка/создание

    public override void Load(SafeXmlNode node)
    {
      ID = node.ToString("./@id", string.Empty);
      // Each space-separated token is one "x,y" pair. A token with fewer than two comma-separated
      // parts is skipped, while a non-numeric part throws from Convert.ToSingle.
      var points = node.ToString("./@points", string.Empty).Split(SpaceSeparator, StringSplitOptions.RemoveEmptyEntries);

      var pts = new List<PointF>(points.Length);
      for (int i = 0; i < points.Length; i++)
      {
        var sPoint = points[i].Split(CommaSeparator, StringSplitOptions.RemoveEmptyEntries);
        if (sPoint.Length > 1)
          pts.Add(new PointF(Convert.ToSingle(sPoint[0], CultureInfo.InvariantCulture), Convert.ToSingle(sPoint[1], CultureInfo.InvariantCulture)));
      }
      // With no parsed points, DrawBox stays unset and is not stretched.
      if (pts.Count > 0)
        DrawBox = new Box(pts[0], pts[0]);
      _points = pts.ToArray();
      if (DrawBox != null)
        DrawBox.StretchTo(_points);
    }

    #endregion

    public override void Draw(Graphics graphics, ShapeStyle shapeStyle, float penWidth)
    {
      // Drawing returns early when there are no points. DrawPolygon joins the last point back to
      // the first, so the outline is closed even though the point list is not.
      if (_points == null || _points.Length == 0) return;

      var drawingStyle = ShapeStyle.MakeDrawingStyle(shapeStyle);

      using (var pen = drawingStyle.CreateBorderPen(penWidth))
        graphics.DrawPolygon(pen, _points);
      using (var brush = drawingStyle.CreateFillBrush())
        graphics.FillPolygon(brush, _points);
    }
  }
}
