/*
 * Loads the control's XAML layout, then binds it to DebugWindowViewModel.Instance as its data
 * context.
 */
using System.Windows.Controls;

namespace GUI.Views
{
    public partial class DebugWindowUserControl : UserControl
    {
        public DebugWindowUserControl()
        {
            InitializeComponent();
            DataContext = DebugWindowViewModel.Instance;
        }
    }
}
