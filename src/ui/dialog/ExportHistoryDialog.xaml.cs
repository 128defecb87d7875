/*
 * Shows export history newest-first in reverse of the given order and lets the user limit how many
 * rows appear. The reversed entries are kept as a list, so a typed count can take a prefix with
 * GetRange. The count box accepts digit keys only.
 */
using CytoDetectViewer.common;
using CytoDetectViewer.core.model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CytoDetectViewer.ui.dialog
{
    /// <summary>
    /// ExportHistoryDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class ExportHistoryDialog : Window
    {
        /// <summary>
        /// Entries in display order. The first N items are the ones shown when a count is typed.
        /// </summary>
        private List<ExportHistoryData> reverseList;

        /// <summary>
        /// ExportHistoryDialog
        /// </summary>
        public ExportHistoryDialog(ObservableCollection<ExportHistoryData> exportDataList)
        {
            InitializeComponent();
            var rev = exportDataList.Reverse();
            this.reverseList = rev.ToList();
            // Until the count box changes, the grid shows the whole reversed sequence.
            ExportTable.ItemsSource = rev;
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void DisplayNumText_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Empty or unparsable text throws here, so the catch logs it and leaves the table
                // as it was. With 10 entries, typing 3 shows the first 3, and typing 10 or more
                // shows all.
                int displayNum = int.Parse(DisplayNumText.Text);
                if (displayNum < this.reverseList.Count)
                {
                    ExportTable.ItemsSource = this.reverseList.GetRange(0, displayNum);
                }
                else
                {
                    ExportTable.ItemsSource = this.reverseList;
                }
            }
            catch (Exception exception)
            {
                CytoDetectViewer.common.Logger.Instance.Error(exception.Message, exception);
            }
        }

        /// <summary>
        /// 表示数テキストボックス用キー入力
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DisplayNumText_KeyDown(object sender, KeyEventArgs e)
        {
            if (!KeyInputCheck.CheckNumber(e))
            {
                e.Handled = true;
                return;
            }
        }
    }
}
