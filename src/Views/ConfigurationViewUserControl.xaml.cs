/*
 * Loads the control's XAML layout, then binds it to the object from
 * ConfigurationViewViewModel.Instance.
 */
using System.Windows.Controls;

namespace GUI.Views
{
    public partial class ConfigurationViewUserControl : UserControl
    {
        public ConfigurationViewUserControl()
        {
            InitializeComponent();
            DataContext = View_Models.ConfigurationViewViewModel.Instance;
        }
    }
}
