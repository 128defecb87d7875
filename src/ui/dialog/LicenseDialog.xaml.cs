/*
 * Runs a two-step licence exchange. The request button saves a LicenseData as XML in a temporary
 * file. It holds the constructor's UUID and hospital name plus the current user name and time.
 * That file is passed to FileCipher.FileEncrypt with COMMON_KEY1 and the chosen .request path,
 * then deleted. The read button decrypts a chosen licence file with COMMON_KEY2. When the ASCII
 * text matches the UUID, it copies that file into the licence folder.
 */
using System;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using CytoDetectViewer.common;
using CytoDetectViewer.core.fileio;
using CytoDetectViewer.core.model;
using CytoDetectViewer.core.util;

/// ライセンス認証を行うダイアログ
namespace CytoDetectViewer.ui.dialog
{
    public partial class LicenseDialog : Window
    {
        public bool result;
        private string uuid = String.Empty;
        private string hospitalName = String.Empty;
        /// <summary>
        /// Holds the values written into the request file. Its UUID is also the text a licence file
        /// must decrypt to.
        /// </summary>
        LicenseData licenseData = new LicenseData();

        public LicenseDialog(string uuid, string hospitalName)
        {
            InitializeComponent();
            licenseData.UUID = uuid;
            licenseData.HospitalName = hospitalName;
        }

        /// ライセンス要求ファイルを作成するボタンが押されたら
        private void RequestBtn_Click(object sender, RoutedEventArgs e)
        {
            SaveFileDialog sfd = new SaveFileDialog
            {
                FileName = "ライセンス要求ファイル.request",
                InitialDirectory = @"C:\",
                Filter = "REQUESTファイル(*.request)|*.request",
                FilterIndex = 1,
                Title = "保存先を選択してください",
                RestoreDirectory = true
            };

            if (sfd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                licenseData.UserName = Environment.UserName;
                licenseData.Date = DateTime.Now.ToString();
                // 一時的な作業ディレクトリ作成
                var tmpFolder = System.IO.Path.Combine(Globals.AppDataFolder, "tmp");
                if (!Directory.Exists(tmpFolder))
                {
                    Directory.CreateDirectory(tmpFolder);
                }
                var file = tmpFolder;
                file = System.IO.Path.Combine(file, "tmp.tmp");
                // Any leftover temporary file from an earlier run is removed so the XML is written
                // fresh.
                if (File.Exists(file))
                {
                    File.Delete(file);
                }
                XmlFileUtility.SaveXmlFile(file, licenseData);
                FileCipher.FileEncrypt(file, sfd.FileName, FileCipher.COMMON_KEY1);
                // The plain XML is deleted once the output file is written. If saving or
                // encrypting throws, this line is not reached and the temporary file stays.
                File.Delete(file);
            }
        }

        /// ライセンス認証ファイルを読み込むボタンが押されたら
        private void ReadBtn_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            //タイトルを設定する
            ofd.Title = "ライセンス認証ファイルを指定してください。";
            //[ファイル形式]ダイアログボックスに表示する選択肢を設定する
            ofd.Filter = "Licenseファイル(*.license)|*.license|すべてのファイル(*.*)|*.*";
            if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // The chosen file is checked before it replaces the licence in place.
                var byteArray = FileCipher.FileDecrypt(ofd.FileName, FileCipher.COMMON_KEY2);
                var decryptUUID = Encoding.ASCII.GetString(byteArray);
                // The whole decrypted text must equal the UUID exactly, so any extra bytes such as
                // a trailing newline make the check fail.
                if (licenseData.UUID == decryptUUID)
                {
                    if (!Directory.Exists(Globals.AppLicenseFolder))
                    {
                        Directory.CreateDirectory(Globals.AppLicenseFolder);
                    }
                    var outfile = System.IO.Path.Combine(Globals.AppLicenseFolder, "License");
                    // The copy keeps the chosen file unchanged, not the decrypted bytes, and
                    // overwrites any existing License file.
                    File.Copy(ofd.FileName, outfile, true);
                    // Setting DialogResult ends a ShowDialog call with true. A failed match leaves
                    // the dialog open for another try.
                    this.DialogResult = true;
                    System.Windows.MessageBox.Show("ライセンス認証に成功しました", "ライセンス認証", MessageBoxButton.OK, MessageBoxImage.Information);

                }
                else
                {
                    System.Windows.MessageBox.Show("ライセンス認証に失敗しました", "ライセンス認証", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }
    }
}
