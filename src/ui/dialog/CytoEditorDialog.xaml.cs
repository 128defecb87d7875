/*
 * Dialog that binds to its own Editor string, becoming its own DataContext on load, and closes
 * with a true DialogResult on accept.
 */
using System.Windows;



namespace CytoDetectViewer.ui.dialog
{
    /// <summary>
    /// cytoEditorDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class CytoEditorDialog : System.Windows.Window
    {
        public string Editor { get; set; }



        public CytoEditorDialog()
        {
            InitializeComponent();
        }
        void InitializeDialog()
        {
            // Editor has no change notification, so bindings read its value when this runs.
            this.DataContext = this;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            InitializeDialog();
        }



        private void acceptButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

    }
}
