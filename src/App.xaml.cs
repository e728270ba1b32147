/*
 * Entry point: on a single-threaded apartment thread it creates the application, sets Window1.xaml
 * as the startup window and runs the WPF message loop.
 */
using System;
using System.Windows;

namespace WiiMoteTestingApplication
{
    public partial class App : System.Windows.Application
    {
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void InitializeComponent() {
            
            this.StartupUri = new System.Uri("Window1.xaml", System.UriKind.Relative);
            
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.STAThreadAttribute()]
        public static void Main() {
            App app = new App();
            app.InitializeComponent();
            app.Run();
        }
    }
}
