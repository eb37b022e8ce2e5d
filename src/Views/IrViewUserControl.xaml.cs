/*
 * Loads the control's XAML layout, then binds it to IrViewViewModel.Instance as its data context.
 */
using System.Windows.Controls;

namespace GUI.Views
{
    public partial class IrViewUserControl : UserControl
    {
        public IrViewUserControl()
        {
            InitializeComponent();
            DataContext = View_Models.IrViewViewModel.Instance;
        }
    }
}
