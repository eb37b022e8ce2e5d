/*
 * Loads the control's XAML layout, then binds it to RobotTestsViewModel.Instance as its data
 * context.
 */
using System.Windows.Controls;

namespace GUI.Views
{
    public partial class RobotTestsUserControl : UserControl
    {
        public RobotTestsUserControl()
        {
            InitializeComponent();
            DataContext = View_Models.RobotTestsViewModel.Instance;
        }
    }
}
