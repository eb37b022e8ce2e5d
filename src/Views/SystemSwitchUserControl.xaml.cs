/*
 * Loads the control's XAML layout, then binds it to SystemSwitchViewModel.Instance as its data
 * context.
 */
using System.Windows.Controls;

namespace GUI.Views
{
    public partial class SystemSwitchUserControl : UserControl
    {
        public SystemSwitchUserControl()
        {
            InitializeComponent();
            DataContext = View_Models.SystemSwitchViewModel.Instance;
        }
    }
}
