/*
 * Loads the control's XAML layout, then binds it to BatteryViewViewModel.Instance as its data
 * context.
 */
using System.Windows.Controls;

namespace GUI.Views
{
    public partial class BatteryViewUserControl : UserControl
    {
        public BatteryViewUserControl()
        {
            InitializeComponent();
            DataContext = View_Models.BatteryViewViewModel.Instance;
        }
    }
}
