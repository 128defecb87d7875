/*
 * During setup, this code records the licence-agreement result, passed in the AUTH parameter, as
 * an empty marker file in the user's application data folder. On the first install only, it also
 * creates a machine-wide registry key holding a random identifier. RunInstaller lets installer
 * tooling find and run the class. Install reads AUTH, clears the folder, picks the marker name,
 * writes the registry key, then recreates the folder and creates the marker.
 */
using Microsoft.Win32;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration.Install;
using System.IO;
using System.Security.AccessControl;
using System.Windows.Forms;

namespace CytoDetectViewer.installer
{
    [RunInstaller(true)]
    public class Installer : System.Configuration.Install.Installer
    {
        public const string REGISTRY_KEY_NAME = @"SOFTWARE\ExampleVendor\Cu-Cyto viewer";
        public const string REGISTY_KEY = "KeyName";

        public static string InstallInfo = "Cu-Cyto Viewer Install";
        public static string AgreeFile = "Agree";
        public static string NonAgreeFile = "NonAgree";

        private System.ComponentModel.IContainer components;

        public Installer()
        {
            this.InitializeComponent();
        }
        /// <summary>
        /// Rebuilds the info folder each run so that only one marker, Agree or NonAgree, remains;
        /// int.Parse throws if AUTH is not an integer.
        /// </summary>
        public override void Install(IDictionary stateSaver)
        {
            base.Install(stateSaver);


            //引数の同意結果
            int resultAgree = int.Parse(this.Context.Parameters["AUTH"]);

            //情報フォルダパス
            String ellazoFolderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), InstallInfo);


            //フォルダ存在確認
            if (Directory.Exists(ellazoFolderPath))
            {
                // Removes any earlier marker before the new result is written.
                Directory.Delete(ellazoFolderPath, true);
            }

            //ファイル名
            string fileName = Path.Combine(ellazoFolderPath, NonAgreeFile);

            // AUTH "1" (DialogResult.OK) selects Agree. "3" (Abort) throws after the folder is
            // already deleted. Any other value keeps NonAgree.
            switch (resultAgree)
            {
                //同意
                case (int)DialogResult.OK:
                    fileName = AgreeFile;
                    break;
                //エラー
                case (int)DialogResult.Abort:
                    throw new InstallException("インストールに失敗しました。");
            }

            //以下レジストリ書き込み

            //キーの取得
            RegistryKey regist = Registry.LocalMachine.OpenSubKey(REGISTRY_KEY_NAME, false);
            try
            {
                // Only a missing key is created, so a reinstall keeps the existing identifier.
                if (regist == null)
                {
                    //keyの作成
                    RegistryKey tempKey = Registry.LocalMachine.OpenSubKey(
                      REGISTRY_KEY_NAME,
                      RegistryKeyPermissionCheck.ReadWriteSubTree,
                      RegistryRights.FullControl);

                    RegistryKey createkey = Registry.LocalMachine.CreateSubKey(REGISTRY_KEY_NAME);

                    //ラン数字生成
                    string guidStr = Guid.NewGuid().ToString("N");

                    createkey.SetValue(REGISTY_KEY, guidStr);

                }
            }
            catch (Exception)
            {
                // Any registry failure is reported as a missing administrator right, since writing
                // under LocalMachine requires it.
                throw new InstallException("インストールに失敗しました。管理者権限でセットアップを実行して下さい。");
            }

            Directory.CreateDirectory(ellazoFolderPath);


            // For NonAgree, fileName is already a rooted path, so Path.Combine returns it
            // unchanged.
            string ellazoFilePath = Path.Combine(ellazoFolderPath, fileName);

            if (!File.Exists(ellazoFilePath))
            {
                // Dispose closes the handle at once, leaving an empty file whose name alone
                // carries the result.
                File.Create(ellazoFilePath).Dispose();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }
}
