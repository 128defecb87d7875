/*
 * Applies one progress change to the rows ticked in an image table: mark as diagnosed, undo
 * diagnosed, mark as cancelled, or undo cancelled. The constructor's mode picks the window title
 * and the OK button label, and OK collects the ticked rows and sends them to the matching helper.
 * Diagnosed changes move each data folder into or out of a "Diagnosed" subfolder. Cancel changes
 * write or delete a cancel-data XML file in the folder. Each helper updates the rows' Progress,
 * and some also update their path and visibility, so the bound table reflects the change.
 */
using CytoDetectViewer.core.fileio;
using CytoDetectViewer.core.model;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using System.Collections.ObjectModel;

namespace CytoDetectViewer.ui.dialog
{
    /// <summary>
    /// ImageListDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class ImageListDialog : Window
    {
        /// <summary>
        /// 診断済みに変更
        /// </summary>
        public static int MODE_DIAGNOSED = 0;
        /// <summary>
        /// 診断済みの解除
        /// </summary>
        public static int MODE_EXCEPT_DIAGNOSED = 1;
        /// <summary>
        /// キャンセルに変更
        /// </summary>
        public static int MODE_CANCEL = 2;
        /// <summary>
        /// キャンセルの解除
        /// </summary>
        public static int MODE_EXCEPT_CANCEL = 3;

        // 初期値は診断済みに変更
        public int mode = ImageListDialog.MODE_DIAGNOSED;

        /// <summary>
        /// The caller's collection itself, so Progress, path and visibility changes made here show
        /// up in the caller's rows.
        /// </summary>
        private ObservableCollection<ImageTableData> imageTableDataList;

        /// <summary>
        /// ImageListDialog
        /// </summary>
        public ImageListDialog(ObservableCollection<ImageTableData> imageTableDataList, int mode)
        {
            InitializeComponent();
            this.imageTableDataList = imageTableDataList;
            imageTable.ItemsSource = imageTableDataList;

            // モードによってUIのテキスト変更
            this.mode = mode;

            // 診断済みに変更
            if (mode == ImageListDialog.MODE_DIAGNOSED)
            {
                Title = "選択された項目の進捗を診断済みに変更";
                OkBtn.Content = "進捗を診断済みに変更";
            }
            // 診断済みの解除
            else if (mode == ImageListDialog.MODE_EXCEPT_DIAGNOSED)
            {
                Title = "選択された項目の進捗の診断済みを解除";
                OkBtn.Content = "進捗の診断済みを解除";

            }
            // キャンセルに変更
            else if (mode == ImageListDialog.MODE_CANCEL)
            {
                Title = "選択された項目の進捗をキャンセル済みに変更";
                OkBtn.Content = "進捗をキャンセル済みに変更";
            }
            // キャンセルの解除
            else if (mode == ImageListDialog.MODE_EXCEPT_CANCEL)
            {
                Title = "選択された項目の進捗のキャンセル済みを解除";
                OkBtn.Content = "進捗のキャンセル済みを解除";
            }
        }

        private void tooltip_Loaded(object sender, RoutedEventArgs e)
        {
            // The tooltip's content is a DataGrid whose DataContext is the hovered row, and its
            // details are bound when it loads.
            var dataGrid = ((ToolTip)sender).Content as DataGrid;

            List<DetailData> detailDataList = ((ImageTableData)dataGrid.DataContext).DetailDataList;
            // Height grows by 20 for each detail past five and is capped by MaxHeight. With 12
            // details the height is 150 + 20 × 7 = 290, and with 25 details 550 is set but 500 is
            // shown.
            int height = 150;
            if (detailDataList.Count > 5)
            {
                height = 150 + 20 * (detailDataList.Count - 5);
            }
            dataGrid.Height = height;
            dataGrid.MinHeight = 150;
            dataGrid.MaxHeight = 500;
            dataGrid.ItemsSource = detailDataList;
        }

        /// <summary>
        /// OKボタンクリック時
        /// </summary>
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // DialogResult is set before any work, so the caller sees true even when a helper
                // throws and the catch only logs.
                DialogResult = true;
                var targetList = new List<ImageTableData>();
                // Only ticked rows are changed. If none is ticked, each helper does nothing.
                foreach (var imageTabledata in imageTableDataList)
                {
                    if (imageTabledata.Check)
                    {
                        targetList.Add(imageTabledata);
                    }
                }

                // 診断済みに変更
                if (mode == ImageListDialog.MODE_DIAGNOSED)
                {
                    MoveDiagnosedData(targetList);
                }
                // 診断済みの解除
                else if (mode == ImageListDialog.MODE_EXCEPT_DIAGNOSED)
                {
                    ExceptDiagnosedData(targetList);
                }
                // キャンセルに変更
                else if (mode == ImageListDialog.MODE_CANCEL)
                {
                    ChangeCancelData(targetList);
                }
                // キャンセルの解除
                else if (mode == ImageListDialog.MODE_EXCEPT_CANCEL)
                {
                    ExceptCancelData(targetList);
                }

            }
            catch (System.Exception exception)
            {
                CytoDetectViewer.common.Logger.Instance.Error(exception.Message, exception);
            }
            this.Close();
        }

        /// <summary>
        /// キャンセルボタンクリック時
        /// </summary>
        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        /// <summary>
        /// キャンセルに変更
        /// </summary>
        /// <param name="targetList">キャンセル対象データリスト</param>
        private void ChangeCancelData(List<ImageTableData> targetList)
        {
            foreach (ImageTableData target in targetList)
            {
                // 選択データのステータスがキャンセルの場合、何もしない
                if (target.Progress == ImageTableData.ProgressState.canceled)
                {
                    continue;
                }

                // キャンセルデータ作成
                CancelInfoData cancelData = new CancelInfoData();
                cancelData.User = System.Environment.UserName;
                // The file records who cancelled the row, from the OS account name, and when,
                // formatted with MainWindow.FORMAT_DATE1.
                cancelData.Date = System.DateTime.Now.ToString(MainWindow.FORMAT_DATE1);

                // 保存ファイルパスを取得
                string cancelDataPath = Path.Combine(target.DirectoryPath, MainWindow.FILE_CANCEL_DATA);
                XmlFileUtility.SaveXmlFile(cancelDataPath, cancelData);

                target.Progress = ImageTableData.ProgressState.canceled;
            }
        }

        /// <summary>
        /// キャンセルの解除
        /// </summary>
        /// <param name="targetList">キャンセル対象データリスト</param>
        private void ExceptCancelData(List<ImageTableData> targetList)
        {
            foreach (ImageTableData target in targetList)
            {
                // Only cancelled rows are restored. Others are skipped untouched.
                if (target.Progress != ImageTableData.ProgressState.canceled)
                {
                    continue;
                }

                // キャンセルデータファイルを削除
                string cancelDataPath = Path.Combine(target.DirectoryPath, MainWindow.FILE_CANCEL_DATA);
                if (File.Exists(cancelDataPath))
                {
                    File.Delete(cancelDataPath);
                }
                // Progress is read again from the folder rather than guessed, because the state
                // before cancelling is not stored.
                target.Progress = MainWindow.ReadProgress(target);
            }
        }

        /// <summary>
        /// 診断済みに変更
        /// </summary>
        /// <param name="targetList">診断済みに変更する対象データリスト</param>
        private void MoveDiagnosedData(List<ImageTableData> targetList)
        {
            try
            {
                // The destination comes from the first ticked row's location, so at least one row
                // is required.
                if (targetList.Count < 1)
                {
                    return;
                }
                // 選択したデータのあるフォルダパス取得
                var parentDirPath = Path.Combine(Path.GetFullPath(Path.GetDirectoryName(targetList[0].DirectoryPath)), "Diagnosed");

                // 移動先ディレクトリが存在しない場合作成
                if (!Directory.Exists(parentDirPath))
                {
                    Directory.CreateDirectory(parentDirPath);
                }

                // 選択した項目のデータフォルダを移動
                foreach (var target in targetList)
                {
                    string dirName = Path.GetFileName(target.DirectoryPath);
                    string destPath = Path.Combine(parentDirPath, dirName);
                    // If a move throws, the rows already moved keep their new path and state, and
                    // the remaining rows are left unchanged.
                    Directory.Move(target.DirectoryPath, destPath);

                    target.DirectoryPath = destPath;
                    // Diagnosed rows are hidden from the table rather than removed from the
                    // collection.
                    target.Visible = Visibility.Collapsed;
                    target.Progress = ImageTableData.ProgressState.diagnosed;

                }
                this.Close();
            }
            catch (System.Exception e)
            {
                CytoDetectViewer.common.Logger.Instance.Error(e.Message, e);
            }
        }

        /// <summary>
        /// 診断済みの解除
        /// </summary>
        /// <param name="targetList">診断済みを解除する対象データリスト</param>
        private void ExceptDiagnosedData(List<ImageTableData> targetList)
        {
            if (targetList.Count < 1)
            {
                return;
            }
            // Two levels up from the first row, so C:\data\Diagnosed\A gives C:\data, where every
            // ticked row is moved back.
            var parentDirPath = Path.GetDirectoryName(Path.GetDirectoryName(targetList[0].DirectoryPath));

            foreach (var target in targetList)
            {
                // The folder name comes from the row's DirectoryName property. Failures here are
                // not caught locally and reach the catch in OkButton_Click.
                var destPath = Path.Combine(parentDirPath, target.DirectoryName);
                Directory.Move(target.DirectoryPath, destPath);

                target.DirectoryPath = destPath;
                // Progress is set straight to analyzed rather than read from the folder.
                target.Progress = ImageTableData.ProgressState.analyzed;
            }
        }
    }
}
