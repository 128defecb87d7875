/*
 * Edits a list of camera entries in a table where exactly one row at a time can stay ticked. The
 * constructor fills its own collection with a new CameraInfoData for each caller entry, so adding
 * or removing rows here leaves the caller's collection as it was. The check handlers make the
 * ticked box inert and untick every other row, which gives radio-button behaviour. Save refuses to
 * close while any entry reports validation errors, and GetResult returns the dialog's own
 * collection.
 */
using CytoDetectViewer.common;
using CytoDetectViewer.core.model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CytoDetectViewer.ui.dialog
{
    /// <summary>
    /// ChangeCameraDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class ChangeCameraDialog : Window
    {
        /// <summary>
        /// Working collection bound to cameraTable. It is returned as-is by GetResult after Save.
        /// </summary>
        private ObservableCollection<CameraInfoData> newCameraList = new ObservableCollection<CameraInfoData>();

        /// <summary>
        /// ChangeCameraDialog
        /// </summary>
        /// <param name="cameraList">cameraList</param>
        public ChangeCameraDialog(ObservableCollection<CameraInfoData> cameraList)
        {
            InitializeComponent();
            foreach (var camera in cameraList)
            {
                this.newCameraList.Add(new CameraInfoData(camera));
            }
            cameraTable.ItemsSource = newCameraList;
        }

        private void Select_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox selectSender = (CheckBox)sender;
            // The ticked box cannot be clicked or tabbed to, so the user cannot untick it
            // directly. It is cleared only when another row is ticked and this loop sets its Check
            // to false.
            selectSender.IsHitTestVisible = false;
            selectSender.IsTabStop = false;
            // Every row but the ticked box's own is unticked, whichever row is selected.
            if (selectSender.DataContext != null)
            {
                foreach (var camera in newCameraList)
                {
                    if (selectSender.DataContext != camera)
                    {
                        camera.Check = false;
                    }
                }
            }
        }

        private void Select_Unchecked(object sender, RoutedEventArgs e)
        {
            CheckBox selectSender = (CheckBox)sender;
            // Once unticked, the box becomes clickable and focusable again, so it can be chosen
            // later.
            selectSender.IsHitTestVisible = true;
            selectSender.IsTabStop = true;
        }

        /// <summary>
        /// 「追加」ボタンクリック
        /// </summary>
        /// <param name="sender">送信オブジェクト</param>
        /// <param name="e">イベント</param>
        private void AddBtn_Click(object sender, RoutedEventArgs e)
        {
            // New rows start from the default CameraInfoData and are not checked for errors until
            // Save.
            this.newCameraList.Add(new CameraInfoData());
        }

        /// <summary>
        /// 「削除」ボタンクリック
        /// </summary>
        /// <param name="sender">送信オブジェクト</param>
        /// <param name="e">イベント</param>
        private void DeleteBtn_Click(object sender, RoutedEventArgs e)
        {
            object selected = this.cameraTable.SelectedItem;
            // The selected row is removed, or the last row when nothing is selected. An empty list
            // is left alone.
            if (selected != null)
            {
                this.newCameraList.Remove((CameraInfoData)selected);
            }
            else if (this.newCameraList.Count > 0)
            {
                this.newCameraList.Remove(this.newCameraList[this.newCameraList.Count - 1]);
            }

        }

        /// <summary>
        /// 「キャンセル」ボタンクリック
        /// </summary>
        /// <param name="sender">送信オブジェクト</param>
        /// <param name="e">イベント</param>
        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult on a modal window closes it, so no explicit Close is needed
            // here.
            DialogResult = false;
        }

        /// <summary>
        /// 「保存」ボタンクリック
        /// </summary>
        /// <param name="sender">送信オブジェクト</param>
        /// <param name="e">イベント</param>
        private void SaveBtn_Click(object sender, RoutedEventArgs e)
        {
            bool hasError = false;
            // The scan stops at the first entry whose HasErrors is true. One bad entry is enough
            // to block saving.
            foreach (var camera in newCameraList)
            {
                if (camera.HasErrors)
                {
                    hasError = camera.HasErrors;
                    break;
                }
            }

            if (hasError)
            {
                // The dialog stays open after this message, so the user can correct the flagged
                // cells.
                MessageBox.Show("入力項目にエラーがあるため、入力データは保存されません",
                    "エラー", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            else
            {
                this.DialogResult = true;
            }
        }

        /// <summary>
        /// 結果カメラリストを返す
        /// </summary>
        /// <returns>結果カメラリスト</returns>
        public ObservableCollection<CameraInfoData> GetResult()
        {
            return newCameraList;
        }

        private void cameraTable_KeyDown(object sender, KeyEventArgs e)
        {
            // Every column whose header starts with the resolution label accepts digits and
            // periods only. Without a current cell every key passes.
            if (cameraTable.CurrentColumn != null && ((string)cameraTable.CurrentColumn.Header).StartsWith("解像度"))
            {
                if (!KeyInputCheck.CheckNumber(e) && !KeyInputCheck.CheckPeriod(e))
                {
                    e.Handled = true;
                }
            }
        }
    }
}
