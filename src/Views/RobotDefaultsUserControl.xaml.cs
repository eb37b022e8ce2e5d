/*
 * Loads the control's XAML layout, then binds it to the object from
 * RobotDefaultsViewModel.Instance.
 */
using System.Windows.Controls;

namespace GUI.Views
{
    public partial class RobotDefaultsUserControl : UserControl
    {
        public RobotDefaultsUserControl()
        {
            InitializeComponent();
            DataContext = View_Models.RobotDefaultsViewModel.Instance;
        }
    }
}
