/*
 * Logs application start and exit, and on exit writes the user settings to disk.
 */
using CytoDetectViewer.common;
using System.Windows;

namespace CytoDetectViewer
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        #region methods

        /// <summary>
        /// アプリケーション起動時のログ出力
        /// </summary>
        /// <param name="sender">アプリケーションインスタンス</param>
        /// <param name="e">アプリケーションの起動イベント</param>
        private void Application_Startup(object sender, StartupEventArgs e) 
        {
             Logger.Instance.Info("App#Application_Startup()");
        }

        private void Application_Exit(object sender, ExitEventArgs e)
        {
            Logger.Instance.Info("App#Application_Exit()");
            // Saving here persists any Settings.Default values changed during the session; without
            // it they would be lost when the process ends.
            global::CytoDetectViewer.Properties.Settings.Default.Save();
        }

        #endregion
    }
}
