/*
 * Edits a single FTP server address. The constructor fills the text box from iniAddress, Save or
 * Cancel sets DialogResult, and GetResult returns the box's current text. Keys other than digits
 * and periods are swallowed, though text such as pasted input is not checked here.
 */
using System.Windows;
using System.Windows.Input;
using CytoDetectViewer.common;

namespace CytoDetectViewer.ui.dialog
{
    /// <summary>
    /// FtpServerDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class FtpServerDialog : Window
    {
        /// <summary>
        /// FtpServerDialog
        /// </summary>
        public FtpServerDialog(string iniAddress)
        {
            InitializeComponent();
            IpAddressTxt.Text = iniAddress;
        }

        private void SaveBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        /// <summary>
        /// 設定されているIPアドレスを取得
        /// </summary>
        /// <returns></returns>
        public string GetResult()
        {
            // The text is returned whether the dialog was saved or cancelled, so the caller must
            // check DialogResult first.
            return IpAddressTxt.Text;
        }

        private void IpAddressTxt_KeyDown(object sender, KeyEventArgs e)
        {
            if (!KeyInputCheck.CheckNumber(e) && !KeyInputCheck.CheckPeriod(e))
            {
                e.Handled = true;
            }
        }
    }
}
