/*
 * Loads the control's XAML layout, then binds it to HandleViewViewModel.Instance as its data
 * context.
 */
using System.Windows.Controls;

namespace GUI.Views
{
    public partial class HandleViewUserControl : UserControl
    {
        public HandleViewUserControl()
        {
            InitializeComponent();
            DataContext = View_Models.HandleViewViewModel.Instance;
        }
    }
}
