/*
 * Loads the control's XAML layout, then binds it to the object from
 * ExtraFunctionViewModel.Instance.
 */
using System.Windows.Controls;

namespace GUI.Views
{
    public partial class ExtraFunctionUserControl : UserControl
    {
        public ExtraFunctionUserControl()
        {
            InitializeComponent();
            DataContext = View_Models.ExtraFunctionViewModel.Instance;
        }
    }
}
