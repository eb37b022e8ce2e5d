/*
 * Closes the server manager's COM port when the WPF application raises its Exit event.
 */
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Media.Media3D;
using System.Windows.Media.TextFormatting;

namespace GUI {
    /// <summary>
    /// App
    /// </summary>
    public partial class App : System.Windows.Application {

        private void Application_Exit(object sender, ExitEventArgs e)
        {
            // Passes true to Close_com_port. Runs during shutdown, after the windows have closed.
            Server.Manager.Close_com_port(true);
        }
    }
}
