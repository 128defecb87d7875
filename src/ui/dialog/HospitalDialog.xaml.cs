/*
 * Edits the hospital name shown in a single text box. The box starts from iniName, Save or Cancel
 * sets DialogResult, and GetResult returns the box's current text for the caller to use after a
 * saved result.
 */
using System.Windows;

namespace CytoDetectViewer.ui.dialog
{
    /// <summary>
    /// HospitalDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class HospitalDialog : Window
    {
        /// <summary>
        /// HospitalDialog
        /// </summary>
        public HospitalDialog(string iniName)
        {
            InitializeComponent();
            HostpitalText.Text = iniName;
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
        /// 設定されている病院名を返す
        /// </summary>
        /// <returns></returns>
        public string GetResult()
        {
            // The text is returned regardless of which button closed the dialog.
            return HostpitalText.Text;
        }
    }
}
