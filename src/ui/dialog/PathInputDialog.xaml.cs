/*
 * Lets the user set two viewer executable paths, one for NDPI and one for SVS slides, starting
 * from the constructor values. Each browse button opens a Windows Forms file dialog filtered to
 * .exe files and writes the chosen file into its own text box, or leaves the box unchanged on
 * cancel. Save accepts whatever is typed without checks. The paths are read back with
 * GetNDPIResult and GetSVSResult.
 */
using Microsoft.WindowsAPICodePack.Dialogs;
using System.Windows;

namespace CytoDetectViewer.ui.dialog
{
    /// <summary>
    /// ビューワパス設定するためのダイアログ
    /// </summary>
    public partial class PathInputDialog : Window
    {
        public PathInputDialog(string iniNdpiPath, string iniSvsPath)
        {
            InitializeComponent();

            this.NDPISystemPathTxt.Text = iniNdpiPath; 
            this.SVSSystemPathTxt.Text = iniSvsPath; 
        }

        private void NDPIPathBtn_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.OpenFileDialog ofd = new System.Windows.Forms.OpenFileDialog
            {
                InitialDirectory = @"C:\",
                Filter = "EXEファイル(*.exe)|*.exe|すべてのファイル(*.*)|*.*",
                FilterIndex = 1,
                Title = "バーチャルスライドに対応するアプリケーションの実行ファイルを選択して下さい",
                RestoreDirectory = true
            };

            // RestoreDirectory makes the file dialog put the process's current directory back
            // after it closes.
            if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                this.NDPISystemPathTxt.Text = ofd.FileName;
            }
        }

        private void SVSPathBtn_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.OpenFileDialog ofd = new System.Windows.Forms.OpenFileDialog
            {
                InitialDirectory = @"C:\",
                Filter = "EXEファイル(*.exe)|*.exe|すべてのファイル(*.*)|*.*",
                FilterIndex = 1,
                Title = "バーチャルスライドに対応するアプリケーションの実行ファイルを選択して下さい",
                RestoreDirectory = true
            };

            if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                this.SVSSystemPathTxt.Text = ofd.FileName;
            }
        }

        private void SaveBtn_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult to true ends ShowDialog. The text boxes may hold any string,
            // including empty or nonexistent paths.
            this.DialogResult = true;
            this.Close();
            return;
        }

        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        public string GetNDPIResult()
        {
            return this.NDPISystemPathTxt.Text;
        }

        public string GetSVSResult()
        {
            return this.SVSSystemPathTxt.Text;
        }
    }
}
