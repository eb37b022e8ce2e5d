/*
 * Loads the control's XAML layout, then binds it to WireViewViewModel.Instance as its data
 * context.
 */
using System.Windows.Controls;

namespace GUI.Views
{
    public partial class WireViewUserControl : UserControl
    {
        public WireViewUserControl()
        {
            InitializeComponent();
            DataContext = View_Models.WireViewViewModel.Instance;
        }
    }
}
