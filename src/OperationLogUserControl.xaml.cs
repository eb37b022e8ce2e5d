/*
 * Code-behind for a WPF user control. After InitializeComponent builds the XAML tree, the
 * DataContext is set to OperationLogViewModel.Instance, which every binding in the control then
 * reads from.
 */
using System.Windows;
using System.Windows.Controls;

namespace GUI
{
    /// <summary>
    /// Interaction logic for OperationLogUserControl.xaml
    /// </summary>
    public partial class OperationLogUserControl : System.Windows.Controls.UserControl
    {
        
        /// <summary>
        /// constructor.
        /// </summary>
        public OperationLogUserControl()
        {
            InitializeComponent();

            this.DataContext = OperationLogViewModel.Instance;            
        }

    }
}
