/*
 * Entry point that shows a splash image, then creates, initializes and runs App.
 */
using System;
using System.Diagnostics;
using System.Windows;

namespace CytoDetectViewer
{
    public partial class App
    {
        [STAThread]
        [DebuggerNonUserCode]
        public static void Main()
        {
            SplashScreen splashScrean = new SplashScreen("resources/cu-cyto%e3%83%ad%e3%82%b4.png");
            // Passing true makes the splash close on its own once the application has loaded.
            splashScrean.Show(true);
            var application = new App();
            application.InitializeComponent();
            application.Run();
        }
    }
}
