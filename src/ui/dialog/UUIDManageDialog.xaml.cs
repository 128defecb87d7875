/*
 * Shows a caller-owned collection of UUID entries in a table with a close button; the table binds
 * that same ObservableCollection, so items the caller adds or removes appear while the dialog is
 * open.
 */
using CytoDetectViewer.common;
using CytoDetectViewer.core.model;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace CytoDetectViewer.ui.dialog
{
    /// <summary>
    /// UUIDManageDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class UUIDManageDialog : Window
    {
        private ObservableCollection<UUIDManageData> uuidList = new ObservableCollection<UUIDManageData>();

        public UUIDManageDialog(ObservableCollection<UUIDManageData> uuidList)
        {
            InitializeComponent();
            this.uuidList = uuidList;
            UUIDTable.ItemsSource = uuidList;
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
