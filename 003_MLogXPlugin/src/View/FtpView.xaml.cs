/*
 * Code-behind of the FTP page; InitializeComponent loads its XAML.
 */
using System.Windows.Controls;

namespace MLogXPlugin.View
{
    public partial class FtpView : UserControl
    {
        public FtpView()
        {
            InitializeComponent();
        }
    }
}
