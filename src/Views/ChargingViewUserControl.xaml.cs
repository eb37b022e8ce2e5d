/*
 * Loads the control's XAML layout, then binds it to ChargingViewViewModel.Instance as its data
 * context.
 */
using System.Windows.Controls;

namespace GUI.Views
{
    public partial class ChargingViewUserControl : UserControl
    {
        public ChargingViewUserControl()
        {
            InitializeComponent();
            DataContext = View_Models.ChargingViewViewModel.Instance;
        }
    }
}
