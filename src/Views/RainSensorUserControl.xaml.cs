/*
 * Loads the control's XAML layout, then binds it to RainSensorViewModel.Instance as its data
 * context.
 */
using System.Windows.Controls;

namespace GUI.Views
{
    public partial class RainSensorUserControl : UserControl
    {
        public RainSensorUserControl()
        {
            InitializeComponent();
            DataContext = View_Models.RainSensorViewModel.Instance;
        }
    }
}
