/*
 * Edits a single management number. The text box starts with the given value fully selected and
 * gets keyboard focus on load, so typing replaces it. Save or Enter sets DialogResult to true and
 * Cancel sets it to false. GetResult returns the box's current text either way, so callers go by
 * the dialog result.
 */
using System.Windows;
using System.Windows.Input;

namespace CytoDetectViewer.ui.dialog
{
    /// <summary>
    /// ManageChangeDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class ManageChangeDialog : Window
    {
        private string manageNo = string.Empty;
        private string iniNo = string.Empty;

        public ManageChangeDialog(string iniNo)
        {
            this.InitializeComponent();
            this.manageNoTxt.Text = iniNo;
            this.iniNo = iniNo;
            this.manageNoTxt.SelectAll();
        }

        private void SaveBtn_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            return;
        }

        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        public string GetResult()
        {
            return this.manageNoTxt.Text;
        }

        private void ManageWindow_Loaded(object sender, RoutedEventArgs e)
        {
            Keyboard.Focus(this.manageNoTxt);
        }

        private void manageNoTxt_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter accepts the dialog just like Save, and other keys pass through to the text
            // box.
            if (e.Key == Key.Enter)
            {
                this.DialogResult = true;
            }
        }
    }
}
