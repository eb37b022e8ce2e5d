/*
 * Loads the control's XAML layout, then binds it to ButtonsViewViewModel.Instance as its data
 * context.
 */
using System.Windows.Controls;

namespace GUI.Views
{
    public partial class ButtonsViewUserControl : UserControl
    {
        public ButtonsViewUserControl()
        {
            InitializeComponent();
            DataContext = View_Models.ButtonsViewViewModel.Instance;
        }
    }
}
