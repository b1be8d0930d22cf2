using System.Drawing;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace BRADEZA.SolviMex.Controls.WPF.Dialogs.MessageBox
{
    /// <summary>
    /// Turns the icons of Windows into images of WPF.
    /// </summary>
    public static class IconUtilities
    {
        public static ImageSource ToImageSource(Icon icon)
        {
            return Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
        }
    }
}
