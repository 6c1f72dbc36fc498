// Stand-in helper for DevExpress text drawing (DevExpress WinForms), written from the callers:
// draws plain text or the suite's small HTML subset (<b>, <i>, <u>, <color=...>, <size=...>, <br>)
// with wrapping, alignment and trimming.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace DevExpress.Utils.Text
{
    public static class TextPainter
    {
        class Run { public string Text; public Font Font; public Color Color; public bool NewLine; }
        class Line { public List<KeyValuePair<Run, RectangleF>> Parts = new List<KeyValuePair<Run, RectangleF>>(); public float Width, Height; }

        static readonly Regex tag = new Regex(@"<(/?)(\w+)\s*(?:=\s*([^>]*))?>", RegexOptions.Compiled);

        /// <summary>The text without its HTML tags (line breaks kept).</summary>
        public static string StripHtml(string text)
        {
            if (string.IsNullOrEmpty(text)) return text ?? string.Empty;
            return tag.Replace(text, m => m.Groups[2].Value.ToLowerInvariant() == "br" ? "\n" : string.Empty);
        }

        static List<Run> Parse(string text, Font font, Color color, bool html)
        {
            var runs = new List<Run>();
            var fonts = new Stack<Font>(); var colors = new Stack<Color>();
            Font f = font; Color c = color;
            int pos = 0;
            void Add(string s)
            {
                var lines = s.Replace("\r\n", "\n").Split('\n');
                for (int i = 0; i < lines.Length; i++)
                {
                    if (i > 0) runs.Add(new Run { NewLine = true, Font = f });
                    if (lines[i].Length > 0) runs.Add(new Run { Text = lines[i], Font = f, Color = c });
                }
            }
            if (html)
            {
                foreach (Match m in tag.Matches(text))
                {
                    Add(text.Substring(pos, m.Index - pos));
                    pos = m.Index + m.Length;
                    bool close = m.Groups[1].Value == "/";
                    string name = m.Groups[2].Value.ToLowerInvariant(), arg = m.Groups[3].Value.Trim();
                    if (name == "br") { runs.Add(new Run { NewLine = true, Font = f }); continue; }
                    if (name == "color" || name == "forecolor")
                    {
                        if (close) { if (colors.Count > 0) c = colors.Pop(); }
                        else { colors.Push(c); c = ParseColor(arg, c); }
                        continue;
                    }
                    // This stub drops any tag other than b, i, u, s, size, color, forecolor and br
                    // with no effect. So markup such as backcolor, href or image, which DevExpress
                    // HTML text formatting renders, leaves only its plain text here.
                    FontStyle style = name == "b" ? FontStyle.Bold : name == "i" ? FontStyle.Italic : name == "u" ? FontStyle.Underline : name == "s" ? FontStyle.Strikeout : FontStyle.Regular;
                    if (style != FontStyle.Regular || name == "size")
                    {
                        if (close) { if (fonts.Count > 0) f = fonts.Pop(); }
                        else
                        {
                            fonts.Push(f);
                            float size = f.Size;
                            if (name == "size" && float.TryParse(arg.TrimStart('+', '-'), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var v))
                                size = arg.StartsWith("+") ? f.Size + v : arg.StartsWith("-") ? f.Size - v : v;
                            f = new Font(f.FontFamily, Math.Max(1f, size), f.Style | style, f.Unit);
                        }
                    }
                }
            }
            Add(text.Substring(pos));
            return runs;
        }

        static Color ParseColor(string arg, Color fallback)
        {
            var parts = arg.Split(',');
            try
            {
                if (parts.Length >= 3) return Color.FromArgb(int.Parse(parts[0].Trim()), int.Parse(parts[1].Trim()), int.Parse(parts[2].Trim()));
                if (arg.StartsWith("#")) return ColorTranslator.FromHtml(arg);
                var named = Color.FromName(arg);
                return named.IsKnownColor ? named : fallback;
            }
            catch { return fallback; }
        }

        static List<Line> Layout(Graphics g, List<Run> runs, float maxWidth, bool wrap)
        {
            var lines = new List<Line>(); var line = new Line(); lines.Add(line);
            float x = 0;
            var sf = StringFormat.GenericTypographic;
            sf.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
            void Place(Run r, string s)
            {
                var size = g.MeasureString(s, r.Font, PointF.Empty, sf);
                line.Parts.Add(new KeyValuePair<Run, RectangleF>(new Run { Text = s, Font = r.Font, Color = r.Color }, new RectangleF(x, 0, size.Width, size.Height)));
                x += size.Width; line.Width = x; line.Height = Math.Max(line.Height, size.Height);
            }
            foreach (var r in runs)
            {
                if (r.NewLine)
                {
                    if (line.Height == 0) line.Height = r.Font.GetHeight(g);
                    line = new Line(); lines.Add(line); x = 0; continue;
                }
                if (!wrap || maxWidth <= 0) { Place(r, r.Text); continue; }
                foreach (Match w in Regex.Matches(r.Text, @"\S+\s*|\s+"))
                {
                    var size = g.MeasureString(w.Value.TrimEnd(), r.Font, PointF.Empty, sf);
                    if (x > 0 && x + size.Width > maxWidth) { line = new Line(); lines.Add(line); x = 0; }
                    Place(r, w.Value);
                }
            }
            foreach (var l in lines) if (l.Height == 0) l.Height = (runs.Count > 0 ? runs[0].Font : Control.DefaultFont).GetHeight(g);
            return lines;
        }

        /// <summary>The size the text needs; maxWidth &lt;= 0 means no wrapping.</summary>
        public static Size Measure(Graphics g, string text, Font font, bool html, int maxWidth)
        {
            if (string.IsNullOrEmpty(text)) return new Size(0, (int)Math.Ceiling(font.GetHeight(g)));
            var lines = Layout(g, Parse(text, font, Color.Black, html), maxWidth, maxWidth > 0);
            float w = 0, h = 0;
            foreach (var l in lines) { w = Math.Max(w, l.Width); h += l.Height; }
            return new Size((int)Math.Ceiling(w) + 1, (int)Math.Ceiling(h));
        }

        public static Size Measure(string text, Font font, bool html, int maxWidth)
        {
            using (var bmp = new Bitmap(1, 1))
            using (var g = Graphics.FromImage(bmp))
                return Measure(g, text, font, html, maxWidth);
        }

        /// <summary>Draws the text in bounds with the given alignment; wraps unless told not to; clips what does not fit.</summary>
        public static void Draw(Graphics g, string text, Font font, Color color, Rectangle bounds, HorzAlignment h, VertAlignment v, bool wrap, bool html)
        {
            if (string.IsNullOrEmpty(text) || bounds.Width <= 0 || bounds.Height <= 0) return;
            var lines = Layout(g, Parse(text, font, color, html), bounds.Width, wrap);
            float total = 0; foreach (var l in lines) total += l.Height;
            float y = v == VertAlignment.Top ? bounds.Top : v == VertAlignment.Bottom ? bounds.Bottom - total : bounds.Top + (bounds.Height - total) / 2f;
            var state = g.Save();
            g.SetClip(bounds);
            var sf = StringFormat.GenericTypographic;
            sf.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
            foreach (var l in lines)
            {
                float x0 = l.Width > bounds.Width ? bounds.Left : h == HorzAlignment.Center ? bounds.Left + (bounds.Width - l.Width) / 2f : h == HorzAlignment.Far ? bounds.Right - l.Width : bounds.Left;
                foreach (var p in l.Parts)
                    using (var b = new SolidBrush(p.Key.Color))
                        g.DrawString(p.Key.Text, p.Key.Font, b, x0 + p.Value.X, y + (l.Height - p.Value.Height), sf);
                y += l.Height;
            }
            g.Restore(state);
        }
    }
}
