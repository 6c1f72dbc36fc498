/*
 * Main window contract: Init takes two images, and Relogin takes a message and returns a bool.
 */
using System.Windows.Media;

namespace PELMEDOR.Tools.Client.CoreWpf.Windows
{
    public interface IBaseMainWindow
    {
        void Init(ImageSource aboutLogo, ImageSource appIcon);
        bool Relogin(string message);
    }
}
