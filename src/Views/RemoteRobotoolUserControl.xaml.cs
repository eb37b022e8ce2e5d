/*
 * Loads the control's XAML layout, then binds it to the object from
 * RemoteRobotoolViewModel.Instance.
 */
using System.Windows.Controls;

namespace GUI.Views
{
    public partial class RemoteRobotoolUserControl : UserControl
    {
        public RemoteRobotoolUserControl()
        {
            InitializeComponent();
            DataContext = View_Models.RemoteRobotoolViewModel.Instance;
        }
    }
}
