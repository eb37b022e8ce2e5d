/*
 * Builds this WPF control from its XAML and binds it to AnalogReadingViewModel.Instance.
 */
using LiveCharts;
using System.Windows.Controls;

namespace GUI
{
    public partial class AnalogReadingUserControl : UserControl
    {
        public AnalogReadingUserControl()
        {
            InitializeComponent();

            DataContext = AnalogReadingViewModel.Instance;
        }
    }
}
