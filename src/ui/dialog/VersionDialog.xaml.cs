/*
 * Displays the running program's file version details through data binding; the details are
 * exposed as a dependency property, and the window is its own DataContext.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows;
using CytoDetectViewer.common;


namespace CytoDetectViewer.ui.dialog {
    /// <summary>
    /// VersionDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class VersionDialog : Window {
        /// <summary>
        /// Registered as a dependency property with a null default, so bindings in the window
        /// update when the property is set.
        /// </summary>
        public static readonly DependencyProperty FileVersionInfoProperty = DependencyProperty.Register(
            "FileVersionInfo",
            typeof( FileVersionInfo ),
            typeof( VersionDialog ),
            new UIPropertyMetadata( null ) );

        public FileVersionInfo FileVersionInfo {
            get {
                return ( FileVersionInfo )GetValue( FileVersionInfoProperty );
            }
            set {
                SetValue( FileVersionInfoProperty, value );
            }
        }

        public VersionDialog() {
            this.InitializeComponent();

            DataContext = this;

            // The first command-line argument is the program's own path, so this reads the version
            // resource of the running executable.
            FileVersionInfo = FileVersionInfo.GetVersionInfo( Environment.GetCommandLineArgs()[ 0 ] );
            object[] attributes = Assembly.GetEntryAssembly().GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
            if (attributes != null && attributes.Length != 0)
            {
                var copyright = ((AssemblyCopyrightAttribute)attributes[0]).Copyright;
            }
        }
    }
}
