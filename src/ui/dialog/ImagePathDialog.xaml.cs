/*
 * Lets the user choose a watched folder and an image folder, starting from the constructor values
 * and changed through folder pickers or by typing. Save accepts the dialog when both paths are
 * empty, or when they differ and each non-empty one is an existing directory. Otherwise an error
 * box is shown and the dialog stays open. After ShowDialog returns, callers read the two paths
 * with GetWatchingResult and GetImageResult.
 */
using Microsoft.WindowsAPICodePack.Dialogs;
using System.IO;
using System.Windows;

namespace CytoDetectViewer.ui.dialog
{
    /// <summary>
    /// イメージパスの所得
    /// </summary>
    public partial class ImagePathDialog : Window
    {
        public ImagePathDialog(string watchingIniPath, string imageIniPath)
        {
            InitializeComponent();

            this.WatchingPathTxt.Text = watchingIniPath;
            this.ImagePathTxt.Text = imageIniPath;
        }

        private void WatchingPathBtn_Click(object sender, RoutedEventArgs e)
        {
            CommonOpenFileDialog dialog = new CommonOpenFileDialog("監視するディレクトリの設定");
            dialog.IsFolderPicker = true;

            // Cancelling the picker leaves the current text as it was. Activate then brings this
            // window back to the front once the picker closes.
            if (dialog.ShowDialog() == CommonFileDialogResult.Ok)
            {
                this.WatchingPathTxt.Text = dialog.FileName;
            }
            this.Activate();
        }

        private void ImagePathBtn_Click(object sender, RoutedEventArgs e)
        {
            CommonOpenFileDialog dialog = new CommonOpenFileDialog("イメージディレクトリの設定");
            dialog.IsFolderPicker = true;

            if (dialog.ShowDialog() == CommonFileDialogResult.Ok)
            {
                this.ImagePathTxt.Text = dialog.FileName;
            }
            this.Activate();
        }



        private void SaveBtn_Click(object sender, RoutedEventArgs e)
        {
            // When both paths are cleared, the dialog is accepted without any checks, so an empty
            // pair can be saved.
            if (string.IsNullOrEmpty(this.WatchingPathTxt.Text) && string.IsNullOrEmpty(this.ImagePathTxt.Text))
            {
                this.DialogResult = true;
                return;
            }

            // This is reached only when at least one path is non-empty, and the two paths are
            // compared as exact strings.
            if (this.ImagePathTxt.Text == this.WatchingPathTxt.Text)
            {
                MessageBox.Show("監視フォルダと画像フォルダに同一パスを設定することはできません。", "エラー", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            // An empty image path is allowed. Only a non-empty path must name an existing
            // directory.
            if (!Directory.Exists(this.ImagePathTxt.Text) && !string.IsNullOrEmpty(this.ImagePathTxt.Text))
            {
                MessageBox.Show("画像フォルダに設定したパスにアクセスできません。", "エラー", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            if (!Directory.Exists(this.WatchingPathTxt.Text) && !string.IsNullOrEmpty(this.WatchingPathTxt.Text))
            {
                MessageBox.Show("監視フォルダに設定したパスにアクセスできません。", "エラー", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            this.DialogResult = true;
            return;
        }

        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        public string GetWatchingResult()
        {
            return this.WatchingPathTxt.Text;
        }
        public string GetImageResult()
        {
            return this.ImagePathTxt.Text;
        }
    }
}
