/*
 * Code-behind for a WPF user control. InitializeComponent first builds the element tree from the
 * XAML, and then the DataContext is set to LastRobotOperationViewModel.Instance, so every binding
 * in the control reads from that object.
 */
using System.Windows;
using System.Windows.Controls;

namespace GUI
{
    /// <summary>
    /// Interaction logic for LastRobotOperationUserControl.xaml
    /// </summary>
    public partial class LastRobotOperationUserControl : System.Windows.Controls.UserControl
    {
        
        /// <summary>
        /// constructor.
        /// </summary>
        public LastRobotOperationUserControl()
        {
            InitializeComponent();

            this.DataContext = LastRobotOperationViewModel.Instance;            
        }

    }
}
