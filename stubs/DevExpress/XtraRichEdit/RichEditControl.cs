// Stand-in for DevExpress.XtraRichEdit (DevExpress WinForms), written from the callers: a rich
// text editor over a WinForms RichTextBox, loading and giving back RTF or plain text.
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using DevExpress.XtraRichEdit.API.Native;

namespace DevExpress.XtraRichEdit
{
    public enum DocumentFormat { Undefined, PlainText, Rtf, Html, OpenXml, Doc, Mht, WordML, OpenDocument }
    public enum RichEditRulerVisibility { Auto, Visible, Hidden }
    public enum RichEditViewType { Simple, Draft, PrintLayout }

    public class RulerOptions { public RichEditRulerVisibility Visibility { get; set; } }
    public class FieldOptions { public bool UseCurrentCultureDateTimeFormat { get; set; } = true; }
    public class MailMergeOptions { public bool KeepLastParagraph { get; set; } = true; }

    public class RichEditControlOptions
    {
        /// <summary>
        /// Ruler visibility is only stored; no ruler is ever drawn here, unlike DevExpress.
        /// </summary>
        public RulerOptions HorizontalRuler { get; } = new RulerOptions();
        public RulerOptions VerticalRuler { get; } = new RulerOptions();
        public FieldOptions Fields { get; } = new FieldOptions();
        public MailMergeOptions MailMerge { get; } = new MailMergeOptions();
    }

    public class RichEditControl : Control
    {
        internal readonly RichTextBox Box = new RichTextBox { Dock = DockStyle.Fill, BorderStyle = BorderStyle.None, DetectUrls = true };

        public RichEditControl()
        {
            Document = new Document(this);
            Box.TextChanged += (s, e) => OnTextChanged(e);
            // A click focuses the editor, as DevExpress's does: mono's click alone leaves it unfocused
            // while the form holds no focus (after a modal dialog closes).
            Box.MouseDown += (s, e) => Box.Focus();
            Controls.Add(Box);
            Size = new Size(300, 200);
        }

        public RichEditControlOptions Options { get; } = new RichEditControlOptions();
        /// <summary>
        /// The view type is kept but changes nothing shown here, unlike DevExpress, where it
        /// switches the editor's layout.
        /// </summary>
        public RichEditViewType ActiveViewType { get; set; } = RichEditViewType.PrintLayout;
        public Document Document { get; }
        public object MenuManager { get; set; }

        public override string Text { get => Box.Text; set => Box.Text = value ?? string.Empty; }
        public bool ReadOnly { get => Box.ReadOnly; set => Box.ReadOnly = value; }

        public void LoadDocument(Stream stream, DocumentFormat format)
        {
            using (var reader = new StreamReader(stream, Encoding.UTF8, true, 4096, true))
            {
                string content = reader.ReadToEnd();
                // Any format except Rtf is read here as plain UTF-8 text, and Undefined counts as
                // RTF only when the content opens with an RTF header; DevExpress parses Html,
                // OpenXml, Doc and its other formats as documents.
                if (format == DocumentFormat.Rtf || (format == DocumentFormat.Undefined && content.TrimStart().StartsWith("{\\rtf"))) Box.Rtf = content;
                else Box.Text = content;
            }
        }
        public void LoadDocument(string fileName, DocumentFormat format) { using (var fs = File.OpenRead(fileName)) LoadDocument(fs, format); }
        public void LoadDocument(string fileName) => LoadDocument(fileName, DocumentFormat.Undefined);


        /// <summary>A print preview of the text, page by page.</summary>
        public void ShowPrintPreview()
        {
            string text = Box.Text;
            int pos = 0;
            using (var doc = new PrintDocument())
            using (var dialog = new PrintPreviewDialog { Document = doc })
            {
                doc.BeginPrint += (s, e) => pos = 0;
                doc.PrintPage += (s, e) =>
                {
                    using (var sf = new StringFormat(StringFormatFlags.LineLimit))
                    {
                        // The preview lays out the raw text in the box's single font and black, so
                        // bold, colors and other formatting are lost, unlike DevExpress, whose
                        // preview shows the formatted document.
                        e.Graphics.MeasureString(text.Substring(pos), Box.Font, e.MarginBounds.Size, sf, out int chars, out int lines);
                        e.Graphics.DrawString(text.Substring(pos, chars), Box.Font, Brushes.Black, e.MarginBounds, sf);
                        pos += Math.Max(1, chars);
                        e.HasMorePages = pos < text.Length;
                    }
                };
                dialog.ShowDialog(FindForm());
            }
        }
    }
}

namespace DevExpress.XtraRichEdit.API.Native
{
    /// <summary>A span of the document's characters.</summary>
    public class DocumentRange
    {
        internal DocumentRange(int start, int length) { Start = start; Length = length; }
        public int Start { get; }
        public int Length { get; }
    }

    /// <summary>The content of a RichEditControl.</summary>
    public class Document
    {
        readonly RichEditControl owner;
        internal Document(RichEditControl owner) { this.owner = owner; }
        RichTextBox Box => owner.Box;

        public DocumentRange Range => new DocumentRange(0, Box.TextLength);
        public string Text { get => Box.Text; set => Box.Text = value ?? string.Empty; }

        public string GetText(DocumentRange range) => Box.Text.Substring(range.Start, Math.Min(range.Length, Box.TextLength - range.Start));

        public string GetRtfText(DocumentRange range)
        {
            string rtf;
            if (range.Start == 0 && range.Length >= Box.TextLength) rtf = Box.Rtf;
            else
            {
                int selStart = Box.SelectionStart, selLength = Box.SelectionLength;
                Box.Select(range.Start, range.Length);
                rtf = Box.SelectedRtf;
                Box.Select(selStart, selLength);
            }
            // Mono's RTF writer mangles characters beyond Latin-1 (its reader is right): when the
            // RTF does not read back as the same text, the text is written as plain RTF instead.
            string text = GetText(range);
            using (var check = new RichTextBox { Rtf = rtf })
                if (check.Text.TrimEnd('\n') != text.TrimEnd('\n')) rtf = PlainRtf(text, Box.Font);
            return rtf;
        }

        static string PlainRtf(string text, Font font)
        {
            var sb = new StringBuilder(@"{\rtf1\ansi\deff0{\fonttbl{\f0\fnil " + font.Name + @";}}\f0\fs" + (int)Math.Round(font.SizeInPoints * 2) + " ");
            foreach (char ch in text)
            {
                if (ch == '\\' || ch == '{' || ch == '}') sb.Append('\\').Append(ch);
                else if (ch == '\n') sb.Append("\\par\r\n");
                else if (ch == '\r') continue;
                else if (ch > 127) sb.Append("\\u").Append((int)(short)ch).Append('?');
                else sb.Append(ch);
            }
            return sb.Append('}').ToString();
        }

    }
}

namespace DevExpress.XtraRichEdit.Commands
{
    /// <summary>Editor commands (imported by callers, no member used).</summary>
    internal static class RichEditCommands { }
}

namespace DevExpress.XtraRichEdit.Model
{
    /// <summary>The document model (imported by callers, no member used).</summary>
    internal static class DocumentModelInfo { }
}

namespace DevExpress.XtraRichEdit.Layout.Export
{
    /// <summary>Layout export (imported by callers, no member used).</summary>
    internal static class LayoutExportInfo { }
}
