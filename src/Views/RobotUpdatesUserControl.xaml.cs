/*
 * Loads the control's XAML layout, then binds it to RobotUpdatesViewModel.Instance as its data
 * context.
 */
using System.Windows.Controls;

namespace GUI.Views
{
    public partial class RobotUpdatesUserControl : UserControl
    {
        public RobotUpdatesUserControl()
        {
            InitializeComponent();
            DataContext = View_Models.RobotUpdatesViewModel.Instance;
        }
    }
}
