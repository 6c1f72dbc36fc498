// Stand-in for DevExpress.Utils.Drawing (DevExpress WinForms), written from the callers:
// a painter draws an ObjectInfoArgs through a GraphicsCache with plain GDI+.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils.Drawing
{
    /// <summary>A Graphics with cached pens and brushes.</summary>
    public class GraphicsCache : IDisposable
    {
        public GraphicsCache(Graphics graphics) { Graphics = graphics; }
        public GraphicsCache(PaintEventArgs e) : this(e.Graphics) { }
        public Graphics Graphics { get; }
        /// <summary>
        /// Every call builds a new brush that this stub neither keeps nor disposes. DevExpress's
        /// GraphicsCache instead reuses one brush per color and frees it itself. GetPen works the
        /// same way here.
        /// </summary>
        public Brush GetSolidBrush(Color color) => new SolidBrush(color);
        public Pen GetPen(Color color) => new Pen(color);
        public void FillRectangle(Color color, Rectangle r) { using (var b = new SolidBrush(color)) Graphics.FillRectangle(b, r); }
        public void DrawRectangle(Color color, Rectangle r) { using (var p = new Pen(color)) Graphics.DrawRectangle(p, r); }
        /// <summary>
        /// Does nothing in this stub, whereas the DevExpress cache frees the pens and brushes it
        /// holds when disposed.
        /// </summary>
        public void Dispose() { }
    }

    public enum ObjectState { Normal = 0, Hot = 1, Pressed = 2, Disabled = 4, Selected = 8 }

    public class ObjectInfoArgs
    {
        public ObjectInfoArgs() { }
        public ObjectInfoArgs(Rectangle bounds) { Bounds = bounds; }
        public ObjectInfoArgs(GraphicsCache cache, Rectangle bounds) { Cache = cache; Bounds = bounds; }
        public GraphicsCache Cache { get; set; }
        public Graphics Graphics => Cache?.Graphics;
        public Rectangle Bounds { get; set; }
        public ObjectState State { get; set; }
    }

    public class ObjectPainter
    {
        public virtual void DrawObject(ObjectInfoArgs e) { }
        public virtual Rectangle GetObjectClientRectangle(ObjectInfoArgs e) => e.Bounds;

        public static void DrawObject(GraphicsCache cache, ObjectPainter painter, ObjectInfoArgs e)
        {
            if (painter == null || e == null) return;
            var old = e.Cache;
            e.Cache = cache;
            try { painter.DrawObject(e); } finally { e.Cache = old; }
        }
    }

    public class BorderObjectInfoArgs : ObjectInfoArgs
    {
        public BorderObjectInfoArgs() { }
        public BorderObjectInfoArgs(Rectangle bounds) : base(bounds) { }
        public Color BorderColor { get; set; } = SystemColors.ControlDark;
    }

    /// <summary>Draws the one-pixel border of an element.</summary>
    public class BorderPainter : ObjectPainter
    {
        public virtual int BorderWidth => 1;
        public override void DrawObject(ObjectInfoArgs e)
        {
            if (e?.Cache == null || e.Bounds.Width <= 0 || e.Bounds.Height <= 0) return;
            var color = (e as BorderObjectInfoArgs)?.BorderColor ?? SystemColors.ControlDark;
            e.Cache.DrawRectangle(color, new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width - 1, e.Bounds.Height - 1));
        }
        public override Rectangle GetObjectClientRectangle(ObjectInfoArgs e) => Rectangle.Inflate(e.Bounds, -BorderWidth, -BorderWidth);
    }

    public class EmptyBorderPainter : BorderPainter
    {
        public override int BorderWidth => 0;
        public override void DrawObject(ObjectInfoArgs e) { }
    }
}
