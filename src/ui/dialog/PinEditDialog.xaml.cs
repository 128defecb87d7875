using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using CytoDetectViewer.common;
using CytoDetectViewer.core;
using CytoDetectViewer.core.model;

namespace CytoDetectViewer.ui.dialog
{
    /// <summary>
    /// PinEditDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class PinEditDialog : Window
    {
        /// <summary>
        /// get(set) Cyto JudgementData
        /// 対象数情報
        /// </summary>
        public Annotation Annotation { get; set; }
        /// <summary>
        /// get(set) 確率が編集可能か不可能かを示す
        /// </summary>
        public bool IsProbabilityReadOnly { get; set; }
        /// <summary>
        /// get(set) 作成者が編集可能か不可能かを示す
        /// </summary>
        public bool IsPersonReadOnly { get; set; }
        /// <summary>
        /// get(set) Cyto名が新規作成かを示す
        /// </summary>
        public bool IsNewCytoName { get; set; }
        #region Constractor
        /// <summary>
        /// new PinEditDialog
        /// </summary>
        public PinEditDialog()
        {
            // The flags default to editable, with the name not treated as new.
            this.InitializeComponent();
            this.IsProbabilityReadOnly = false;
            this.IsPersonReadOnly = false;
            this.IsNewCytoName = false;
        }
        #endregion
        #region Private Method
        /// <summary>
        /// Initilaize Dialog.
        /// </summary>
        private void InitializeDialog()
        {
            // The lists are built on Loaded. Annotation and the read-only flags must be set after
            // construction and before the dialog is shown, because later changes are not applied.
            CellNameDataList cytoNameDataList = Globals.GetOrganToCellNameList(Globals.OrganName);
            List<string> cytoNames = new List<string>();
            // In Mixed mode each entry picks its own column by its check flags, in the order
            // English, Japanese, Abbreviation, and falls back to English if none is set. The other
            // modes use one fixed column for all entries. Any other encoding leaves the list
            // empty.
            if (Globals.CytoEncoding == Annotation.CytoEncoding.Mixed)
            {
                foreach (CellNameData cytoName in cytoNameDataList)
                {
                    if (cytoName.CheckEn == true)
                        cytoNames.Add(cytoName.English);
                    else if (cytoName.CheckJp == true)
                        cytoNames.Add(cytoName.Japanese);
                    else if (cytoName.CheckAb == true)
                        cytoNames.Add(cytoName.Abbreviation);
                    else
                        cytoNames.Add(cytoName.English);
                }
            }
            else if (Globals.CytoEncoding == Annotation.CytoEncoding.English)
            {
                foreach (CellNameData cytoName in cytoNameDataList)
                    cytoNames.Add(cytoName.English);
            }
            else if (Globals.CytoEncoding == Annotation.CytoEncoding.Japanese)
            {
                foreach (CellNameData cytoName in cytoNameDataList)
                    cytoNames.Add(cytoName.Japanese);
            }
            else if (Globals.CytoEncoding == Annotation.CytoEncoding.Abbreviation)
            {
                foreach (CellNameData cytoName in cytoNameDataList)
                    cytoNames.Add(cytoName.Abbreviation);
            }

            // 設定ファイルに登録されている細胞名コンボボックスの設定
            this.judgement.ItemsSource = cytoNames;
            // 色コンボボックスの設定
            this.pinColor.ItemsSource = PinColorConverter.ColorNames;
            // TextBoxの編集可能可否
            this.probability.IsReadOnly = this.IsProbabilityReadOnly;
            this.person.IsReadOnly = this.IsPersonReadOnly;
            // 対象数データの設定
            this.DataContext = this.Annotation;
        }
        #endregion
        #region Event of Window
        #region Window_Loaded
        /// <summary>
        /// Window Loaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Initialize Dialog
            this.InitializeDialog();
        }
        #endregion
        #endregion
        #region Event of Control
        #region ValidationError
        /// <summary>
        /// ValidationError. 各TextBoxの入力内容にエラーがあるかどうかをチェックする.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ValidationError(object sender, ValidationErrorEventArgs e)
        {
            // Both text boxes are checked again on every error event. Clearing one box's error
            // must not enable OK while the other still has one.
            this.EnableAcceptButton();
        }
        #endregion
        #region Click - Button
        #region acceptButton_Click
        /// <summary>
        /// Click - acceptButton. 「OK」ボタンをクリックすると細胞名が新規入力かどうかを設定し、
        /// ダイアログを閉じる。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void acceptButton_Click(object sender, RoutedEventArgs e)
        {
            // No list entry is selected (index -1), so the name is flagged as new. This must
            // happen before DialogResult is set, because the caller reads the flag after the
            // dialog closes.
            if (this.judgement.SelectedIndex == -1)
                this.IsNewCytoName = true;
            // Setting DialogResult to true closes the dialog, and ShowDialog then returns true.
            this.DialogResult = true;
        }
        #endregion
        #endregion
        #region SelectionChanged
        /// <summary>
        /// SelectionChanged. 追加対象細胞名変更
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void judgement_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
        #endregion
        #endregion
        #region Private Method
        #region EnableAcceptButton
        /// <summary>
        /// Enable or Disable OK Button.
        /// </summary>
        private void EnableAcceptButton()
        {
            // Set if either text box has a validation error. OK stays disabled until both are
            // error free.
            bool hasError = false;
            // 対象数の数値入力
            if (Validation.GetHasError(this.probability) == true)
            {
                hasError = true;
            }
            if (Validation.GetHasError(this.person) == true)
            {
                hasError = true;
            }
            // OKボタンを入力内容によって使用可能にするか、使用不可にするか
            this.acceptButton.IsEnabled = (hasError == true) ? false : true;
        }
        #endregion
        #endregion
    }
}
