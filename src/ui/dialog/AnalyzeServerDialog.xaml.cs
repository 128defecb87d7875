/*
 * Lets the user edit a table of analysis servers and hand the edited list back to the caller. The
 * constructor builds a fresh AnalyzeServerDataList from the given one and binds it to IpTable, and
 * rows flagged with an error start unticked and red. Add and Delete change that bound list in
 * place. Save or Cancel sets DialogResult, and the caller then reads the list through GetResult.
 * Key handling limits which characters each column accepts.
 */
using CytoDetectViewer.common;
using CytoDetectViewer.core.model;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CytoDetectViewer.ui.dialog
{
    /// <summary>
    /// AnalyzeServerDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class AnalyzeServerDialog : Window
    {
        /// <summary>
        /// AnalyzeServerDialog
        /// </summary>
        public AnalyzeServerDialog(AnalyzeServerDataList iniList)
        {
            InitializeComponent();
            // The table is bound to this new list, not to iniList, and every later handler reaches
            // it by casting IpTable.ItemsSource back.
            var serverList = new AnalyzeServerDataList(iniList);
            IpTable.ItemsSource = serverList;
            foreach (var server in serverList)
            {
                // Error rows are shown unticked in red. Ticking them again runs Select_Checked,
                // which clears the flag and turns them black.
                if (server.Error)
                {
                    server.Check = false;
                    server.Color = System.Windows.Media.Brushes.Red;
                }
            }
        }

        /// <summary>
        /// 「追加」ボタンクリック
        /// </summary>
        /// <param name="sender">送信オブジェクト</param>
        /// <param name="e">イベント</param>
        private void AddBtn_Click(object sender, RoutedEventArgs e)
        {
            var data = new AnalyzeServerData();
            var serverList = (AnalyzeServerDataList)IpTable.ItemsSource;
            // The new ServerNum is one more than the largest existing number. For numbers 1 and 3
            // the new row gets 4, and an empty list gives 1.
            int num = 0;
            foreach (var server in serverList)
            {
                if (num < server.ServerNum)
                {
                    num = server.ServerNum;
                }
            }
            // If no row has a number above zero, the count starts at 1 rather than at max plus
            // one.
            if (num < 1)
            {
                num = 1;
            }
            else
            {
                num++;
            }

            data.ServerNum = num;
            serverList.Add(data);
        }

        /// <summary>
        /// 「削除」ボタンクリック
        /// </summary>
        /// <param name="sender">送信オブジェクト</param>
        /// <param name="e">イベント</param>
        private void DeleteBtn_Click(object sender, RoutedEventArgs e)
        {
            var serverList = (AnalyzeServerDataList)IpTable.ItemsSource;
            object selected = IpTable.SelectedItem;
            // The selected row is removed if there is one. Otherwise the last row goes, and an
            // empty list is left unchanged.
            if (selected != null)
            {
                serverList.RemoveData((AnalyzeServerData)selected);
            }
            else if (serverList.Count > 0)
            {
                serverList.RemoveData(serverList[serverList.Count - 1]);
            }
        }

        /// <summary>
        /// 「保存」ボタンクリック
        /// </summary>
        /// <param name="sender">送信オブジェクト</param>
        /// <param name="e">イベント</param>
        private void SaveBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        /// <summary>
        /// 「キャンセル」クリック
        /// </summary>
        /// <param name="sender">送信オブジェクト</param>
        /// <param name="e">イベント</param>
        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        /// <summary>
        /// 設定されているIP情報を取得
        /// </summary>
        /// <returns></returns>
        public AnalyzeServerDataList GetResult()
        {
            // The result is a new list built with AddData in table order, so the bound list itself
            // is not handed out.
            var outList = new AnalyzeServerDataList();
            var serverList = (AnalyzeServerDataList)IpTable.ItemsSource;
            foreach (var server in serverList)
            {
                if (!string.IsNullOrEmpty(server.ServerNum.ToString()))
                {
                    outList.AddData(server);
                }
            }

            return outList;
        }

        /// <summary>
        /// Ticking a row clears its error state and resets its colour from the constructor's red
        /// back to black.
        /// </summary>
        private void Select_Checked(object sender, RoutedEventArgs e)
        {
            var data = (AnalyzeServerData)((CheckBox)sender).DataContext;
            data.Error = false;
            data.Color = System.Windows.Media.Brushes.Black;
        }

        private void Select_Unchecked(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// サーバー情報リスト
        /// </summary>
        private void IpTable_KeyDown(object sender, KeyEventArgs e)
        {
            // Keys are filtered by the header text of the current column, so the headers in the
            // XAML must keep these exact strings. Server and port numbers accept digits only. The
            // IP address column also accepts periods. Without a current cell every key passes.
            if ((string)IpTable.CurrentColumn?.Header == "サーバ番号" ||
                (string)IpTable.CurrentColumn?.Header == "ポート番号")
            {
                // A rejected key is marked Handled, so the cell never receives it.
                if (!KeyInputCheck.CheckNumber(e))
                {
                    e.Handled = true;
                }
            }
            else if ((string)IpTable.CurrentColumn?.Header == "IPアドレス")
            {
                if (!KeyInputCheck.CheckNumber(e) && !KeyInputCheck.CheckPeriod(e))
                {
                    e.Handled = true;
                }
            }
        }
    }
}
