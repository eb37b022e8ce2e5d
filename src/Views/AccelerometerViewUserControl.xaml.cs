/*
 * Loads the control's XAML layout, then binds it to the object from
 * AccelerometerViewViewModel.Instance.
 */
using System.Windows.Controls;

namespace GUI.Views
{
    public partial class AccelerometerViewUserControl : UserControl
    {
        public AccelerometerViewUserControl()
        {
            InitializeComponent();
            DataContext = View_Models.AccelerometerViewViewModel.Instance;
        }
    }
}
