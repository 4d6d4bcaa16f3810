using System.Windows;

namespace ConUI
{
    /// <summary>
    /// The console program: opens the main window, Window1.
    /// </summary>
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            Window1 main = new Window1();
            // Assigned before Show, so MainWindow is already set while the window loads.
            MainWindow = main;
            main.Show();
        }
    }
}
