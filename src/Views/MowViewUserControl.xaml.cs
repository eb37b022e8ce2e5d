/*
 * Loads the control's XAML layout, then binds it to MowViewViewModel.Instance as its data context.
 */
using System.Windows.Controls;

namespace GUI.Views
{
    public partial class MowViewUserControl : UserControl
    {
        public MowViewUserControl()
        {
            InitializeComponent();
            DataContext = View_Models.MowViewViewModel.Instance;
        }
    }
}
