/*
 * Picks a small, medium or large picture for a file extension given without a leading dot, so
 * ".xls" would fall to the last branch. Excel, PDF, Word-like and common image extensions map to
 * bundled resource images. Other extensions get an icon from IconReader for a made-up file name
 * carrying that extension. Matching ignores case, and a null extension throws at ToLower.
 */
using DRAMEVAN.Reporting.Client.Desk.Misc.Helpers;
using System.Drawing;
using DRAMEVAN.Reporting.Client.Desk.Properties;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Pages
{
    internal static class FileIcon
    {
        internal static Image GetIconByExtension(string extension, FileIconSize size)
        {
            switch (extension.ToLower())
            {
                // Excel
                case "xls":
                case "xlsx": 
                case "xlsm":  
                case "xlsb":  
                    // Any size other than Size16 or Size32 gets the 48 image; the other groups
                    // follow the same rule.
                    if (size == FileIconSize.Size16) return Resources.file_xls_16;
                    else if (size == FileIconSize.Size32) return Resources.file_xls_32;
                    else return Resources.file_xls_48;

                // PDF
                case "pdf":
                    if (size == FileIconSize.Size16) return Resources.file_pdf_16;
                    else if (size == FileIconSize.Size32) return Resources.file_pdf_32;
                    else return Resources.file_pdf_48;

                // DOC
                case "doc":
                case "docx":
                case "rtf":
                    if (size == FileIconSize.Size16) return Resources.file_doc_16;
                    else if (size == FileIconSize.Size32) return Resources.file_doc_32;
                    else return Resources.file_doc_48;

                // images
                case "bmp": case "jpg": case "jpeg": case "jp2":
                case "png": case "gif": case "tif": case "tiff":
                case "psd":
                    if (size == FileIconSize.Size16) return Resources.file_image_16;
                    else if (size == FileIconSize.Size32) return Resources.file_image_32;
                    else return Resources.file_image_48;
                    
                // default case
                default:
                {
                    // IconReader is given a file name, not an extension, so a dummy base name is
                    // added, e.g. "dwg" becomes "temp.dwg".
                    string fileName = "temp." + extension.ToLower();
                    // Only Size16 maps to Small; Size32 and Size48 both map to Large, and the
                    // returned icon is converted to a bitmap.
                    return IconReader.GetFileIcon(fileName, size == FileIconSize.Size16
                                                                ? IconReader.IconSize.Small
                                                                : IconReader.IconSize.Large, false).ToBitmap();
                }
            }
        }
    }
}
