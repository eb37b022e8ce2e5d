/*
 * Binds the system view control to the shared view-model singleton, so every instance shows the
 * same panel visibility.
 */
using System.Windows;
using System.Windows.Controls;

namespace GUI
{
    /// <summary>
    /// Interaction logic for SystemViewUserControl.xaml
    /// </summary>
    public partial class SystemViewUserControl : UserControl
    {
        public SystemViewUserControl()
        {
            InitializeComponent();
            DataContext = SystemViewViewModel.Instance;
        }
    }
}
