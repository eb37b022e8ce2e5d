/*
 * Code-behind for a WPF user control. After InitializeComponent loads the XAML, the control's
 * DataContext becomes LawnOptionsViewModel.Instance, and all of its bindings resolve against that
 * object.
 */
using System.Windows;
using System.Windows.Controls;

namespace GUI
{
    /// <summary>
    /// Interaction logic for LawnOptionsUserControl.xaml
    /// </summary>
    public partial class LawnOptionsUserControl : System.Windows.Controls.UserControl
    {
        
        /// <summary>
        /// constructor.
        /// </summary>
        public LawnOptionsUserControl()
        {
            InitializeComponent();

            this.DataContext = LawnOptionsViewModel.Instance;
        }
       
    }
}
