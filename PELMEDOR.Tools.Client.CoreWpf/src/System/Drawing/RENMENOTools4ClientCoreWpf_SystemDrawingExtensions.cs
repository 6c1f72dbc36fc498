/*
 * Converts System.Drawing icons and images to WPF ImageSource objects by saving them into a memory
 * stream and decoding from it; a null input gives null.
 */
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using PELMEDOR.Tools.Client.CoreWpf.Helpers;

namespace System.Drawing
{
    public static class RENMENOTools4ClientCoreWpf_SystemDrawingExtensions
    {
        public static ImageSource ToImageSource(this Icon icon)
        {
            if (icon == null)
            {
                return null;
            }

            using (var stream = new MemoryStream())
            {
                icon.Save(stream);

                // OnLoad decodes the whole stream immediately, before the using block disposes it.
                return BitmapFrame.Create(stream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
            }
        }

        public static ImageSource ToImageSource(this Image image)
        {
            if (image == null)
            {
                return null;
            }

            using (var stream = new MemoryStream())
            {
                // RawFormat keeps the image's original encoding, so the decoder sees the same
                // format.
                image.Save(stream, image.RawFormat);

                return WpfUtils.GetImageSource(stream, BitmapCacheOption.Default);
							}
        }
    }
}
