/*
 * Loads the control's XAML layout, then binds it to BumperViewViewModel.Instance as its data
 * context.
 */
using System.Windows.Controls;

namespace GUI.Views
{
    public partial class BumperViewUserControl : UserControl
    {
        public BumperViewUserControl()
        {
            InitializeComponent();
            DataContext = View_Models.BumperViewViewModel.Instance;
        }
    }
}
