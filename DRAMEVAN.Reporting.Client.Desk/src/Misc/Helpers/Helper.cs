/*
 * Small WinForms helpers: a storage-file link built from a server URI template, an image stretched
 * onto a new bitmap, and a key/text pair for list controls.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DRAMEVAN.Reporting.Client.DataSource;
using DRAMEVAN.Reporting.Client.Desk.Forms;

namespace DRAMEVAN.Reporting.Client.Desk.Misc.Helpers
{
    static class Helper
    {
        /// <summary>
        ///     Возвращает гиперссылку на файл (с циферкой GUID в костре)
        /// </summary>
        /// <param name="file">Файл</param>
        /// <returns></returns>
        public static string GetStorageFileLink(StorageFile file)
        {
            // The {GUID} placeholder in the server's DocumentStoreUri is replaced with the file's
            // Guid; a template without the placeholder comes back unchanged.
            return MainForm.GetServer(file).DocumentStoreUri.Replace("{GUID}", file.Guid);
        }
        public static Image ResizeImg(Image b, int nWidth, int nHeight)
        {
            // Stretches the image to exactly nWidth x nHeight without keeping its aspect ratio;
            // the caller owns the new bitmap, and b is not disposed.
            Image newsize = new Bitmap(nWidth, nHeight);
            using (Graphics graphics = Graphics.FromImage(newsize)) {
                graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                graphics.DrawImage(b, 0, 0, nWidth, nHeight);
                graphics.Dispose();
            }
            return newsize;
        }
    }
    internal class ComboBoxKeyValuePair<T>
    {
        public T Key;
        public string Value;

        public ComboBoxKeyValuePair(T key, string value)
        {
            Key = key;
            Value = value;
        }

        /// <summary>
        /// Combo boxes show items through ToString, so only Value is displayed while Key stays on
        /// the item.
        /// </summary>
        public override string ToString()
        {
            return Value;
        }
    }

}
