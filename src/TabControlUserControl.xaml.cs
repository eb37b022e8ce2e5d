using System.Windows;
using System.Windows.Controls;
using GUI.View_Models;

namespace GUI
{
    public partial class TabControlUserControl : UserControl
    {
        public TabControlUserControl()
        {
            InitializeComponent();
            // DataContext comes from the static Instance property rather than a per-control view
            // model.
            DataContext = TabControlViewModel.Instance;
        }
    }
}
