/*
 * Draws a legend panel into the top-left corner of a view box. Draw picks the panel height from
 * the legend type, scales the legend's own 100-unit-wide coordinate space to fit the box and
 * paints a white background. It then adds the ratio section for types 1 and 2, or the size section
 * for types 0 and 5, in the space below the base area. Type -1 draws nothing, and other type
 * values get the background with no section.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Security;

namespace PELMEDOR.Tools.Client.CoreForms.Controls.Map
{
    class MapLegend
    {
        /// <summary>
        /// These are the legend's size in its own units before scaling. The sections place their
        /// items from y = _height downward, so the extra height Draw adds is the room for them.
        /// </summary>
        static int _width = 100;
        static int _height = 150;

        public static void Draw(int point , string format, System.Drawing.Graphics graphics, Box viewBox , int legendType)
        {
            if (legendType == -1) return;
            int height = _height;
            int width = _width;
            // This reserves room for the section: 26 units for the two-row ratio section and 20
            // for the size section. Any other type keeps the base height of 150.
            switch (legendType)
            {
                case 1:
                case 2:
                    height += 26;
                    break;
                case 0:
                case 5:
                    height += 20;
                    break;
            }
            graphics.SmoothingMode = SmoothingMode.HighQuality;
            // This is a uniform scale that fits the whole panel into the view box. For a 200×400
            // box and type 1 (height 176), the factors are 2 and about 2.27, so sxy = 2.
            var sxy = Math.Min((viewBox.Right - viewBox.Left) / width, (viewBox.Bottom - viewBox.Top) / height);
            // A near-zero scale stops drawing before the Graphics transform or anything else is
            // changed.
            if (sxy < 0.0001) return;

            // The transform is reset rather than combined with the caller's. Both calls prepend,
            // so a legend point p maps to p·sxy + (Left, Top), which puts the panel origin on the
            // box's top-left corner. The Graphics keeps this transform after Draw returns.
            graphics.Transform = new Matrix();
            graphics.ScaleTransform(sxy, sxy);
            graphics.TranslateTransform(viewBox.Left / sxy, viewBox.Top / sxy);

            var points = new Point[]
            {
                new Point(0,0),
                new Point(width, 0),
                new Point(width , height),
                new Point(0, height)                                                  
            };

            // An opaque background fills the whole panel, so the map under it does not show
            // through the legend items.
            graphics.FillPolygon(Brushes.White, points);

            _Render(point, format, graphics);
           
            switch (legendType)
            {
                case 1:
                case 2:
                    _AddRatioLegend(graphics);
                    break;
                case 0:
                case 5:
                    _AddSizeLegend(graphics);
                    break;
            }
            
            
        }

        private static void _Render(int point , string format, System.Drawing.Graphics graphics)
        {
            
          
        }
        private static void _AddSizeLegend(System.Drawing.Graphics graphics)
        {
            var Size = 5;
            // This is the centre of the sample circle: with _width 100 and _height 150 it is
            // (13.5, 156), just left of the caption that starts at x = 20.
            var center = new PointF(_width / 10 + Size - 1.5f , _height + Size +1);
            using (var gradientBrush = new PathGradientBrush(InfoBox.CircleGradientPath, WrapMode.Tile))
            {
                gradientBrush.CenterPoint = new PointF(0.3f, -0.3f);
                gradientBrush.CenterColor = Color.FromArgb(200, Color.White);
                gradientBrush.SurroundColors = new[] { Color.FromArgb(200, Color.SteelBlue) };

                    // The brush transform is built like the Graphics one in Draw. Both calls
                    // prepend, so a path point q maps to q·Size + center, which places the
                    // gradient over the circle of radius Size drawn below.
                    gradientBrush.Transform = new Matrix();
                    gradientBrush.ScaleTransform(Size , Size);
                    gradientBrush.TranslateTransform(1f * center.X / Size, 1f * center.Y / Size);

                  graphics.FillEllipse(gradientBrush, center.X - Size, center.Y - Size, 2*Size, 2*Size);   
            }



            // The two-line caption uses a 5-point default font and is top-aligned at y = _height
            // beside the circle.
            graphics.DrawString("Размер соответсвует\nобъему генерации", Helpers.EditorHelpers.CreateDefaultFont(5, FontStyle.Regular), Brushes.Black
                , _width / 10 * 2, _height );
        }
        private static void _AddRatioLegend(System.Drawing.Graphics graphics)
        {
            using (var gridFont = Helpers.EditorHelpers.CreateDefaultFont(5, FontStyle.Regular))
            {
                // Each row is a 7×7 marker at x = 10 with its caption at x = 20. The rows sit at y
                // = 153 and 165, inside the 26 extra units Draw reserves.
                graphics.FillEllipse(Brushes.Red, _width / 10, _height +3, 7, 7);
                graphics.DrawString("Отношение меньше" , gridFont , Brushes.Black
                ,  _width / 10 * 2 , _height +3 );

                graphics.FillEllipse(Brushes.Blue, _width / 10, _height + 15, 7, 7);
                graphics.DrawString("Отношение больше" , gridFont , Brushes.Black
                , _width / 10 * 2 , _height + 15);
            }
        }
    }
}
