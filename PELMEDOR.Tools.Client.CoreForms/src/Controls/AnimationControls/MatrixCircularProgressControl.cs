/*
 * Draws a spinning wait indicator. A WinForms timer advances the index of the leading spoke, and
 * each repaint draws twelve spokes around the client centre, each one fading by how far it lags
 * behind the leader. Start and Stop only switch the timer. Each tick wraps the index and
 * invalidates, so OnPaint reads the index, StartAngle, Rotation and TickColor afresh on every
 * frame. Spoke length and thickness follow the smaller side of the client area.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace PELMEDOR.Tools.Client.CoreForms.Controls.AnimationControls
{
    /// <summary>
    /// Круговой индикатор ожидания: штрихи по кругу, ведущий штрих ярче, следующие за ним гаснут;
    /// каждые Interval мс ведущий штрих сдвигается на одну позицию в сторону Rotation.
    /// </summary>
    public class MatrixCircularProgressControl : WaitingAnimation
    {
        public enum Direction
        {
            Clockwise,
            CounterClockwise,
        }

        /// <summary>
        /// Sets both the number of spokes and the angle between them: 360 / 12 gives 30 degrees
        /// between neighbours.
        /// </summary>
        private const int TickCount = 12;

        private readonly Timer _timer;
        /// <summary>
        /// Index of the leading spoke, kept in 0..TickCount-1 by the tick handler.
        /// </summary>
        private int _position;
        private Color _tickColor = Color.Black;
        private float _startAngle = 270F;

        public MatrixCircularProgressControl()
        {
            // Double buffering stops the frequent invalidations from flickering, and ResizeRedraw
            // repaints on resize so the geometry follows the new client size.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer
                     | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
            _timer = new Timer { Interval = 100 };
            _timer.Tick += _timer_Tick;
        }

        /// <summary>Период сдвига, мс.</summary>
        [DefaultValue(100)]
        public int Interval
        {
            get { return _timer.Interval; }
            set { _timer.Interval = value; }
        }

        /// <summary>
        /// Changing this does not invalidate; the new direction appears on the next repaint.
        /// </summary>
        [DefaultValue(Direction.Clockwise)]
        public Direction Rotation { get; set; }

        /// <summary>Угол первого штриха в градусах (270 - вверх).</summary>
        [DefaultValue(270F)]
        public float StartAngle
        {
            get { return _startAngle; }
            set { _startAngle = value; Invalidate(); }
        }

        public Color TickColor
        {
            get { return _tickColor; }
            set { _tickColor = value; Invalidate(); }
        }

        [Browsable(false)]
        public bool IsRunning
        {
            get { return _timer.Enabled; }
        }

        /// <summary>
        /// The position is not reset, so a stopped and restarted indicator resumes from the spoke
        /// it stopped on.
        /// </summary>
        public override void Start()
        {
            _timer.Start();
        }

        public override void Stop()
        {
            _timer.Stop();
        }

        private void _timer_Tick(object sender, EventArgs e)
        {
            // Wraps after the last spoke, so 11 becomes 0.
            _position = (_position + 1) % TickCount;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            float size = Math.Min(ClientSize.Width, ClientSize.Height);
            if (size < 4)
            {
                return;
            }

            // For a 48-pixel square the pen is 4, the outer radius 20 and the inner radius 10. The
            // pen width is subtracted so the round caps stay inside the control.
            float penWidth = Math.Max(1F, size / 12F);
            float outerRadius = size / 2F - penWidth;
            float innerRadius = outerRadius / 2F;
            var center = new PointF(ClientSize.Width / 2F, ClientSize.Height / 2F);
            // Экранная ось Y направлена вниз, поэтому рост угла - это движение по часовой стрелке.
            float step = (Rotation == Direction.Clockwise ? 360F : -360F) / TickCount;

            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            for (int i = 0; i < TickCount; i++)
            {
                // i - отставание штриха от ведущего: чем дальше, тем прозрачнее.
                int alpha = _tickColor.A * (TickCount - i) / TickCount;
                // With position 3 and clockwise rotation, the leader (i = 0) sits at 270 + 90 =
                // 360 degrees, pointing right, and i = 1 sits at 330 degrees. With alpha 255 the
                // leader is opaque and the last spoke gets 255 * 1 / 12 = 21 in integer
                // arithmetic.
                double angle = (_startAngle + (_position - i) * step) * Math.PI / 180.0;
                float cos = (float)Math.Cos(angle);
                float sin = (float)Math.Sin(angle);
                using (var pen = new Pen(Color.FromArgb(alpha, _tickColor), penWidth))
                {
                    pen.StartCap = pen.EndCap = LineCap.Round;
                    e.Graphics.DrawLine(pen,
                        center.X + innerRadius * cos, center.Y + innerRadius * sin,
                        center.X + outerRadius * cos, center.Y + outerRadius * sin);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _timer.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
