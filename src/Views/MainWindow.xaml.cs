using System.Windows;
using System.Windows.Input;

namespace GUI.Views
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            DataContext = MainWindowViewModel.Instance;
        }

        // Drag the window from anywhere outside the tab control.
        private void Window_MouseDown(object sender, MouseButtonEventArgs e) => MainWindowViewModel.Instance.MetroWindow_MouseDown(sender, e);

        // Keeps the actual size and the size offset (maximized window) up to date.
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e) => MainWindowViewModel.Instance.MetroWindow_SizeChanged(sender, e);
    }
}
