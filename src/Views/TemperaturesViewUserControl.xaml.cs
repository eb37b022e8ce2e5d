/*
 * Loads the control's XAML layout, then binds it to the object from
 * TemperaturesViewViewModel.Instance.
 */
using System.Windows.Controls;

namespace GUI.Views
{
    public partial class TemperaturesViewUserControl : UserControl
    {
        public TemperaturesViewUserControl()
        {
            InitializeComponent();
            DataContext = View_Models.TemperaturesViewViewModel.Instance;
        }
    }
}
