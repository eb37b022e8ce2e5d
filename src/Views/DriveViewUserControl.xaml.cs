/*
 * Loads the control's XAML layout, then binds it to DriveViewViewModel.Instance as its data
 * context.
 */
using System.Windows.Controls;

namespace GUI.Views
{
    public partial class DriveViewUserControl : UserControl
    {
        public DriveViewUserControl()
        {
            InitializeComponent();
            DataContext = View_Models.DriveViewViewModel.Instance;
        }
    }
}
