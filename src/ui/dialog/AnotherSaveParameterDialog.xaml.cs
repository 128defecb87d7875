/*
 * Writes a model parameter to ModelParameter.sh under an organ/stain/device folder tree in the
 * common model parameter folder, either as a copy under new names or as a rename that also removes
 * the original set. The constructor records the initial three names in the ini fields and keeps
 * the combo item collections and the analysis model list it is given. Save and Delete change those
 * collections in place. Save creates missing folders, asks before overwriting an existing file and
 * stores the written path in paraPath, which GetParameterPath returns. Delete removes the initial
 * device folder and any stain or organ folder left without subfolders.
 */
using CytoDetectViewer.core;
using CytoDetectViewer.core.fileio;
using CytoDetectViewer.core.model;
using CytoDetectViewer.Properties;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using CytoDetectViewer.common;

namespace CytoDetectViewer.ui.dialog
{
    /// <summary>
    /// AnotherSaveParameterDialog.xaml の相互作用ロジック
    /// </summary>
	public partial class AnotherSaveParameterDialog : Window
	{
        /// <summary>
        /// 解析モデルのパラメータデータ
        /// </summary>
		private ModelParameter parameter;

        /// <summary>
        /// 解析モデルリスト
        /// </summary>
		private AnalyzeModelList analyzeModelList;

        /// <summary>
        /// どちらで開いたかのフラグ
        /// </summary>
        private bool rename_f;

        /// <summary>
        /// 初期状態の臓器名
        /// </summary>
        private string iniOrgan = string.Empty;

        /// <summary>
        /// 初期状態の染色名
        /// </summary>
        private string iniStain = string.Empty;

        /// <summary>
        /// 初期状態の染色機器名
        /// </summary>
        private string iniIde = string.Empty;

        /// <summary>
        /// 保存したパラメータファイルのパス格納変数
        /// </summary>
        private string paraPath = string.Empty;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="organItems">臓器名リスト</param>
        /// <param name="stainItems">染色名リスト</param>
        /// <param name="ideItems">染色機器名リスト</param>
        /// <param name="selectOrgan">選択中の臓器</param>
        /// <param name="selectStain">選択中の染色</param>
        /// <param name="selectIde">選択中の機器</param>
        /// <param name="parameter">解析モデルパラメータデータ</param>
        /// <param name="analyzeModelList">解析モデルリスト</param>
        /// <param name="rename_f">どちらで開いたかのフラグ</param>
		public AnotherSaveParameterDialog(
            ObservableCollection<string> organItems,
            ObservableCollection<string> stainItems,
            ObservableCollection<string> ideItems,
            string selectOrgan,
            string selectStain,
            string selectIde,
            ModelParameter parameter,
            AnalyzeModelList analyzeModelList,
            bool rename_f)
		{
            this.InitializeComponent();

            // 保存ボタンを活性化
            SaveBtn.IsEnabled = true;
            
            OrganCmb.ItemsSource = organItems;
            OrganCmb.Text = selectOrgan;
            // The ini values are assigned only in this constructor, so Delete always targets the
            // set the dialog opened with.
            iniOrgan = selectOrgan;

            StainCmb.ItemsSource = stainItems;
            StainCmb.Text = selectStain;
            iniStain = selectStain;

            IdeCmb.ItemsSource = ideItems;
            IdeCmb.Text = selectIde;
            iniIde = selectIde;

            this.parameter = parameter;
            this.analyzeModelList = analyzeModelList;
            // When true, Save writes the new set and then deletes the original. When false, it
            // only writes and closes.
            this.rename_f = rename_f;

            Title = selectOrgan + " / " + selectStain + " / " + selectIde;

            // リネームから開いたか
            if (rename_f) SaveBtn.Content = "リネーム";
            else SaveBtn.Content = "別名で保存";
        }

        /// <summary>
        /// 保存ボタンを押した時の処理
        /// </summary>
        /// <param name="sender">イベント発生インスタンス</param>
        /// <param name="e">イベントデータ</param>
        private void SaveBtn_Click(object sender, RoutedEventArgs e)
        {
            // リネームから開いたか
            if(rename_f)
            {
                // In rename mode the new set is written before the old one is removed, and the old
                // one goes only when the new set was written under other names. Choosing Cancel at
                // the overwrite prompt writes nothing and leaves this dialog open, as in copy mode.
                // An exception thrown by Save skips Delete, closes the dialog with false and is
                // logged.
                try
                {
                    // 保存
                    Save(false);
                    // paraPath is assigned only right before a file is written, so an empty value
                    // here means nothing was written.
                    if (paraPath == string.Empty)
                    {
                        return;
                    }
                    // 初期状態の奴、削除
                    if (OrganCmb.Text != iniOrgan || StainCmb.Text != iniStain || IdeCmb.Text != iniIde)
                    {
                        // This is skipped when all three names are unchanged, because the written
                        // file is the original and Delete would remove it. For example, renaming
                        // Liver/HE/DevA to Liver/HE/DevB deletes only the DevA folder.
                        Delete();
                    }

                    // Setting DialogResult closes the window and makes ShowDialog return true.
                    DialogResult = true;
                }
                catch(Exception ex)
                {
                    DialogResult = false;
                    Logger.Instance.Error(ex.Message, ex);
                }
            }
            else
            {
                // In copy mode the dialog closes only through Save after a file is written, so a
                // declined overwrite leaves it open for other names.
                Save(true);
            }
        }

        /// <summary>
        /// 解析パラメータを共通パラメータティレクトリに保存する
        /// </summary>
        /// <param name="exit_f">指定ダイアログを閉じる場合True,閉じない場合False</param>
        private void Save(bool exit_f)
        {
            // 上書き確認フラグ
            bool ow_f = true;

            // 共通パラメータパスでの臓器ディレクトリ
            string organDir_f = System.IO.Path.Combine(Globals.AppModelParameterFolder, OrganCmb.Text);
            // ow_f stays true only when the organ, stain and device folders and the file all
            // existed before this call. Any missing level is created and the set is treated as
            // new, with no prompt.
            if (!System.IO.Directory.Exists(organDir_f))
            {
                System.IO.Directory.CreateDirectory(organDir_f);
                ow_f = false;
            }
            // 染色ディレクトリ
            string stainDir_f = System.IO.Path.Combine(organDir_f, StainCmb.Text);
            if (!System.IO.Directory.Exists(stainDir_f))
            {
                System.IO.Directory.CreateDirectory(stainDir_f);
                ow_f = false;
            }
            // 機器ディレクトリ
            string ideDir_f = System.IO.Path.Combine(stainDir_f, IdeCmb.Text);
            if (!System.IO.Directory.Exists(ideDir_f))
            {
                System.IO.Directory.CreateDirectory(ideDir_f);
                ow_f = false;
            }

            // パラメータファイルパス
            string paraFile_f = System.IO.Path.Combine(ideDir_f, "ModelParameter.sh");
            if (!System.IO.File.Exists(paraFile_f))
            {
                ow_f = false;
            }

            // 上書き判定
            if (ow_f)
            {
                var result = MessageBox.Show("指定された解析パラメータは存在します。上書きしますか？", CytoDetectViewer.Properties.Resources.TITLE_QUESTION, MessageBoxButton.OKCancel, MessageBoxImage.Question);
                if (result == MessageBoxResult.OK)
                {
                    // パラメータファイルの保存
                    ModelParameterSerializer serializer = new ModelParameterSerializer();
                    // An overwritten set adds no entry to analyzeModelList. Only the new-set
                    // branch below adds one.
                    paraPath = paraFile_f;
                    serializer.Save(paraFile_f, parameter);
                    if(exit_f)
                        DialogResult = true;
                }
            }
            else
            {
                // File.Create returns an open stream, and closing it releases the file before the
                // serializer writes to the same path.
                System.IO.File.Create(paraFile_f).Close();
                // パラメータファイルの保存
                ModelParameterSerializer serializer = new ModelParameterSerializer();
                paraPath = paraFile_f;
                serializer.Save(paraFile_f, parameter);

                // The constructor arguments are given in the order device, organ, stain.
                analyzeModelList.Add(new AnalyzeModel(IdeCmb.Text, OrganCmb.Text, StainCmb.Text));
                if(exit_f)
                    DialogResult = true;
            }
        }

        /// <summary>
        /// 初期状態のディレクトリ/ファイルを削除する
        /// </summary>
        private void Delete()
        {
            try
            {
                // Paths are rebuilt from the ini names, so the current combo text plays no part in
                // what is deleted.
                string commParamPath_f = Globals.AppModelParameterFolder;
                string organDir_f = System.IO.Path.Combine(commParamPath_f, iniOrgan);
                string stainDir_f = System.IO.Path.Combine(organDir_f, iniStain);
                string ideDir_f = System.IO.Path.Combine(stainDir_f, iniIde);

                // 機器ディレクトリ
                if (System.IO.Directory.Exists(ideDir_f))
                {
                    ((ObservableCollection<string>)IdeCmb.ItemsSource).Remove(iniIde);
                    // The recursive delete removes ModelParameter.sh and everything else under the
                    // device folder. Its name was dropped from the device combo's collection just
                    // before.
                    System.IO.Directory.Delete(ideDir_f, true);
                }

                // なんもなかったら、染色ディレクトリと臓器ディレクトリの削除
                if (System.IO.Directory.GetDirectories(stainDir_f).Length == 0)
                {
                    // 染色
                    if (System.IO.Directory.Exists(stainDir_f))
                    {
                        ((ObservableCollection<string>)StainCmb.ItemsSource).Remove(iniStain);
                        // The stain folder is removed only when no device folders remain under it,
                        // for example after its last device was renamed away.
                        System.IO.Directory.Delete(stainDir_f, true);
                    }

                    // 臓器
                    if (System.IO.Directory.GetDirectories(organDir_f).Length == 0 && System.IO.Directory.Exists(organDir_f))
                    {
                        ((ObservableCollection<string>)OrganCmb.ItemsSource).Remove(iniOrgan);
                        // The organ folder is likewise removed only once it has no stain folders
                        // left.
                        System.IO.Directory.Delete(organDir_f, true);
                    }
                }

                // 解析モデルリストからも削除
                AnalyzeModel deleteModel = null;
                foreach (var model in analyzeModelList)
                {
                    // Only the first model matching all three initial names is removed.
                    if (model.IdeName == iniIde && model.StainName == iniStain && model.OrganName == iniOrgan)
                    {
                        deleteModel = model;
                        break;
                    }
                }
                if (deleteModel != null)
                    analyzeModelList.Remove(deleteModel);
            }
            catch (Exception ex)
            {
                // Any exception is logged and not rethrown, so callers carry on as if Delete had
                // finished. Folder and list removals made before the failure remain.
                Logger.Instance.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// キャンセルボタンを押した時の処理
        /// </summary>
        /// <param name="sender">イベント発生インスタンス</param>
        /// <param name="e">イベントデータ</param>
		private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            // Closes the dialog with a false result. Cancel itself writes and deletes nothing.
            DialogResult = false;
        }

        /// <summary>
        /// どちらかのコンボボックスの選択が切り替わった時の処理
        /// </summary>
        /// <param name="sender">イベント発生インスタンス</param>
        /// <param name="e">イベントデータ</param>
        private void CommonCmb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // 全部入力されていたら
            if (!String.IsNullOrEmpty(OrganCmb.Text) && !String.IsNullOrEmpty(StainCmb.Text) && !String.IsNullOrEmpty(IdeCmb.Text))
            {
                // Save is enabled only when all three names are non-empty. The constructor enables
                // it regardless of the initial names.
                SaveBtn.IsEnabled = true;
            }
            else
            {
                SaveBtn.IsEnabled = false;
            }
        }

        private void RenameBtn_Click(object sender, RoutedEventArgs e)
        {
            
        }

        public string GetParameterPath()
        {
            // Stays empty until a parameter file has been written by this dialog.
            return paraPath;
        }

        /// <summary>
        /// Removes the original set at once, without a prompt. The ini names are kept, so pressing
        /// again targets the same paths.
        /// </summary>
        private void DeleteBtn_Click(object sender, RoutedEventArgs e)
        {
            // 初期状態のディレクトリやファイルを削除し、入力欄を空にする
            Delete();

            OrganCmb.Text = String.Empty;
            StainCmb.Text = String.Empty;
            IdeCmb.Text = String.Empty;
        }
    }
}
