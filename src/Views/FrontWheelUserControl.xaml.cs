/*
 * Loads the control's XAML layout, then binds it to FrontWheelViewModel.Instance as its data
 * context.
 */
using System.Windows.Controls;

namespace GUI.Views
{
    public partial class FrontWheelUserControl : UserControl
    {
        public FrontWheelUserControl()
        {
            InitializeComponent();
            DataContext = View_Models.FrontWheelViewModel.Instance;
        }
    }
}
