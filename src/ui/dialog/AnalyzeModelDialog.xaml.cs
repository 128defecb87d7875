/*
 * Lets the user review analysis models in three linked grids (organ, then stain, then device) and
 * remove models from a working list that the caller reads with GetResult. The constructor fills
 * changeList from the given list and shows its organ rows. DisplayStain_Click fills the stain grid
 * for the selected organ, and DisplayIde_Click or Delete_Click fill the device grid for the
 * selected stain. organToStain remembers, per organ, the stain last shown, so returning to that
 * organ restores its device grid. The check handlers link the check flags: checking a device
 * checks its stain, checking a stain checks its organ, and unchecking a stain or organ clears the
 * flags below it.
 */
using CytoDetectViewer.core.model;
using CytoDetectViewer.Properties;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace CytoDetectViewer.ui.dialog
{
	/// <summary>
	/// AnalyzeModelDialog.xaml の相互作用ロジック
	/// </summary>
	public partial class AnalyzeModelDialog : Window
	{
		/// <summary>
		/// 変更リスト
		/// </summary>
		AnalyzeModelList changeList = new AnalyzeModelList();

        /// <summary>
        /// 臓器名と染色名のDictionary
        /// </summary>
        Dictionary<string, string> organToStain = new Dictionary<string, string>();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="analyzeModelList">解析モデルリスト</param>
        public AnalyzeModelDialog(AnalyzeModelList analyzeModelList)
		{
            this.InitializeComponent();
            
            // ディープコピー
            foreach(var model in analyzeModelList)
            {
                // Each source model goes through the AnalyzeModel constructor that takes a model,
                // and the result is added here. All grids, removals and GetResult work on
                // changeList, never on analyzeModelList itself.
                changeList.Add(new AnalyzeModel(model));
            }

            // 臓器に関するListのデータグリッドにItemsSource指定
            OrganDataGrid.ItemsSource = changeList.GetOnlyOrganList();

            // Dictionaryの初期化
            foreach(var data in analyzeModelList)
            {
                // Organ names repeat across stain and device combinations, so only the first
                // occurrence adds a key. The empty value means no stain has been chosen for that
                // organ yet, which DisplayStain_Click tests. Keys are added only here, one per
                // organ of the list passed in.
                if(!organToStain.ContainsKey(data.OrganName))
                {
                    organToStain.Add(data.OrganName, string.Empty);
                }
            }
        }

        /// <summary>
        /// 染色機器名データグリッドのチェックボタンにチェックを入れた時のイベント
        /// </summary>
        /// <param name="sender">イベント発生インスタンス</param>
        /// <param name="e">イベントデータ</param>
        private void Ide_Checked(object sender, RoutedEventArgs e)
        {
            // The handler works from the grid's selected row rather than from sender, and does
            // nothing when no row is selected.
            AnalyzeModel selectModel = (AnalyzeModel)IdeDataGrid.SelectedItem;
            if (selectModel != null)
            {
                string stainName = selectModel.StainName;
                // 染色名に関するリストの選択名と同じなら、データグリッドのチェックボタンにチェックを入れる
                foreach (var model in StainDataGrid.ItemsSource)
                {
                    // Matching is by stain name only, so every row with that name in the stain
                    // grid currently shown is marked. For example, checking a device under stain
                    // HE marks the HE row.
                    if (((AnalyzeModel)model).StainName == stainName)
                    {
                        ((AnalyzeModel)model).StainCheck = true;
                    }
                }
            }
        }

        /// <summary>
        /// 染色機器名データグリッドのチェックボタンのチェックを外した時のイベント
        /// </summary>
        /// <param name="sender">イベント発生インスタンス</param>
        /// <param name="e">イベントデータ</param>
        private void Ide_Unchecked(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// 染色名データグリッドのチェックボタンにチェックを入れた時のイベント
        /// </summary>
        /// <param name="sender">イベント発生インスタンス</param>
        /// <param name="e">イベントデータ</param>
        private void Stain_Checked(object sender, RoutedEventArgs e)
        {
            AnalyzeModel selectModel = (AnalyzeModel)StainDataGrid.SelectedItem;
            if (selectModel != null)
            {
                string organName = selectModel.OrganName;
                // 臓器名に関するリストの選択名と同じなら、データグリッドのチェックボタンにチェックを入れる
                foreach (var model in OrganDataGrid.ItemsSource)
                {
                    // Every organ-grid row whose organ name matches the checked stain row's organ
                    // is marked.
                    if (((AnalyzeModel)model).OrganName == organName)
                    {
                        ((AnalyzeModel)model).OrganCheck = true;
                    }
                }
            }
        }

        /// <summary>
        /// 染色名データグリッドのチェックボタンのチェックを外した時のイベント
        /// </summary>
        /// <param name="sender">イベント発生インスタンス</param>
        /// <param name="e">イベントデータ</param>
        private void Stain_Unchecked(object sender, RoutedEventArgs e)
        {
            AnalyzeModel selectModel = (AnalyzeModel)StainDataGrid.SelectedItem;
            if (selectModel != null)
            {
                string stainName = selectModel.StainName;
                // 染色名に関するリストの選択名と同じなら、染色機器名に関するデータグリッドに紐づいているチェックボタンのチェックを外す
                foreach (var model in changeList)
                {
                    // The scan covers all of changeList, not just the rows on screen, so devices
                    // under this stain name in every organ lose their check.
                    if (model.StainName == stainName)
                    {
                        model.IdeCheck = false;
                    }
                }
            }
        }

        /// <summary>
        /// 臓器名データグリッドのチェックボタンにチェックを入れた時のイベント
        /// </summary>
        /// <param name="sender">イベント発生インスタンス</param>
        /// <param name="e">イベントデータ</param>
        private void Organ_Checked(object sender, RoutedEventArgs e)
        {
            
        }

        /// <summary>
        /// 臓器名データグリッドのチェックボタンのチェックを外した時のイベント
        /// </summary>
        /// <param name="sender">イベント発生インスタンス</param>
        /// <param name="e">イベントデータ</param>
        private void Organ_Unchecked(object sender, RoutedEventArgs e)
        {
            AnalyzeModel selectModel = (AnalyzeModel)OrganDataGrid.SelectedItem;
            if (selectModel != null)
            {
                string organName = selectModel.OrganName;
                // 臓器名に関するリストの選択名と同じなら、染色名に関するデータグリッドに紐づいているチェックボタンのチェックを外す
                foreach (var model in changeList)
                {
                    // Unchecking an organ clears both lower levels for every model of that organ
                    // in changeList, whether or not those rows are currently displayed.
                    if (model.OrganName == organName)
                    {
                        model.StainCheck = false;
                        model.IdeCheck = false;
                    }
                }
            }
        }

        /// <summary>
        /// ボタンを押した時の処理
        /// </summary>
        /// <param name="sender">イベント発生インスタンス</param>
        /// <param name="e">イベントデータ</param>
        private void DisplayStain_Click(object sender, RoutedEventArgs e)
        {
            // 臓器名データグリッドの選択している、臓器名をもとに
            // changeListから染色名を抽出する
            // With no organ row selected there is nothing to show.
            if (OrganDataGrid.SelectedValue == null)
            {
                return;
            }
            // The selected organ row drives everything below it. For example, organ Liver with
            // stored stain HE lists Liver's stains, refills the device grid with the Liver/HE
            // models and reselects the HE row.
            string organName = ((AnalyzeModel)OrganDataGrid.SelectedValue).OrganName;
            StainDataGrid.ItemsSource = changeList.GetSameStainAnalyzeModel(organName);
            string dicStain = organToStain[organName];
            // 染色を切り替えたことがあるとき
            if (!String.IsNullOrEmpty(dicStain))
            {
                // 染色機器名を表示
                IdeDataGrid.ItemsSource = changeList.GetAnalyzeModelInOrganAndStain(organName, dicStain);
                // 染色を切り替えた染色
                foreach (var data in StainDataGrid.ItemsSource)
                {
                    if (((AnalyzeModel)data).StainName == dicStain)
                    {
                        // If several stain rows carry the stored name, the last one in the list
                        // ends up selected.
                        StainDataGrid.SelectedItem = data;
                    }
                }
            }
            // 染色を切り替えたことがないとき
            else
            {
                // With no stored stain, the device grid is cleared so it does not keep showing
                // devices of a previously displayed organ.
                IdeDataGrid.ItemsSource = null;
            }
        }

        private void Change_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// 削除ボタンを押した時の処理
        /// </summary>
        /// <param name="sender">イベント発生インスタンス</param>
        /// <param name="e">イベントデータ</param>
        private void Delete_Click(object sender, RoutedEventArgs e)
        {
            // 選択中のモデルを削除
            // With no stain row selected nothing is removed.
            if (StainDataGrid.SelectedItem == null)
            {
                return;
            }
            // The row removed comes from the device grid. The stain row's organ and stain are then
            // used to rebuild that grid from what remains.
            AnalyzeModel model = (AnalyzeModel)IdeDataGrid.SelectedItem;
            changeList.Remove(model);
            string organName = ((AnalyzeModel)StainDataGrid.SelectedItem).OrganName;
            // Storing this stain for the organ lets DisplayStain_Click restore the same device
            // view later.
            string stainName = ((AnalyzeModel)StainDataGrid.SelectedItem).StainName;
            // 削除したデータ内での染色の種類を取得
            IdeDataGrid.ItemsSource = changeList.GetAnalyzeModelInOrganAndStain(organName, stainName);
            // Dictionary の更新
            organToStain[organName] = stainName;
        }

        /// <summary>
        /// 染色機器名表示ボタンを押した時の処理
        /// </summary>
        /// <param name="sender">イベント発生インスタンス</param>
        /// <param name="e">イベントデータ</param>
        private void DisplayIde_Click(object sender, RoutedEventArgs e)
        {
            // The device list is taken from the selected stain row, and that stain is remembered
            // for its organ. With no stain row selected there is nothing to show.
            if (StainDataGrid.SelectedItem == null)
            {
                return;
            }
            string organName = ((AnalyzeModel)StainDataGrid.SelectedItem).OrganName;
            // For example, selecting stain row Liver/HE shows the models with organ Liver and
            // stain HE, and organToStain["Liver"] becomes "HE".
            string stainName = ((AnalyzeModel)StainDataGrid.SelectedItem).StainName;
            // 表示した表示したもので切り替えたのち、
            // 臓器と染色に選択したものに関するリストを取得
            IdeDataGrid.ItemsSource = changeList.GetAnalyzeModelInOrganAndStain(organName, stainName);
            // Dictionary の更新
            organToStain[organName] = stainName;
        }

        /// <summary>
        /// 保存ボタンを押した時の処理
        /// </summary>
        /// <param name="sender">イベント発生インスタンス</param>
        /// <param name="e">イベントデータ</param>
        private void SaveBtn_Click(object sender, RoutedEventArgs e)
        {
            // OK
            this.DialogResult = true;
            // ダイアログを閉じる
            this.Close();
        }

        /// <summary>
        /// キャンセルボタンを押した時の処理
        /// </summary>
        /// <param name="sender">イベント発生インスタンス</param>
        /// <param name="e">イベントデータ</param>
		private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            // キャンセル
            this.DialogResult = false;
            // ダイアログを閉じる
            this.Close();
        }

        /// <summary>
        /// 解析モデルの変更リストを取得する
        /// </summary>
        /// <returns>解析モデルの変更リスト</returns>
        public AnalyzeModelList GetResult()
        {
            // Returns the working list itself, with removals and check flags as edited. Nothing
            // here consults DialogResult, so it is returned in that state even after Cancel.
            return changeList;
        }
	}
}
