/*
 * Loads the control's XAML layout, then binds it to CustomDialogViewModel.Instance as its data
 * context.
 */
using System.Windows.Controls;

namespace GUI.Views
{
    public partial class CustomDialogUserControl : UserControl
    {
        public CustomDialogUserControl()
        {
            InitializeComponent();
            DataContext = View_Models.CustomDialogViewModel.Instance;
        }
    }
}
