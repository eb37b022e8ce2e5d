/*
 * Loads the control's XAML layout, then binds it to the object from
 * RobotDiagnosticTestViewModel.Instance.
 */
using System.Windows.Controls;

namespace GUI.Views
{
    public partial class RobotDiagnosticTestUserControl : UserControl
    {
        public RobotDiagnosticTestUserControl()
        {
            InitializeComponent();
            DataContext = View_Models.RobotDiagnosticTestViewModel.Instance;
        }
    }
}
