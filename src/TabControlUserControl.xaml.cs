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

        // SelectionChanged bubbles from every selector inside the tabs; only a tab control's own change counts.
        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e) { if (e.OriginalSource == sender) TabControlViewModel.Instance.Tab_control_selection_change_command.Execute(null); }
    }
}
