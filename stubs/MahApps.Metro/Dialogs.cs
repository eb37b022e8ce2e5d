// Stand-in for the MahApps.Metro package (dialogs), written from how the GUI's view models call it.
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MahApps.Metro.Controls.Dialogs
{
    /// <summary>Shows dialogs over the window whose DataContext is the given context.</summary>
    public interface IDialogCoordinator
    {
        Task ShowMetroDialogAsync(object context, CustomDialog dialog);
        Task HideMetroDialogAsync(object context, CustomDialog dialog);
        Task<ProgressDialogController> ShowProgressAsync(object context, string title, string message);
    }

    /// <summary>
    /// Shows each dialog in its own borderless window, owned by and centred on the visible window
    /// whose DataContext is the context, else the main window. Every call may come from any thread;
    /// the work is done on the application's UI thread.
    /// </summary>
    public class DialogCoordinator : IDialogCoordinator
    {
        public static readonly IDialogCoordinator Instance = new DialogCoordinator();

        public Task ShowMetroDialogAsync(object context, CustomDialog dialog)
        {
            return Application.Current.Dispatcher.InvokeAsync(() => dialog.HostIn(Open(context, dialog))).Task;
        }

        /// <summary>Closes the window that shows the dialog, whichever context opened it.</summary>
        public Task HideMetroDialogAsync(object context, CustomDialog dialog)
        {
            return Application.Current.Dispatcher.InvokeAsync(() => (dialog.Parent as Window)?.Close()).Task;
        }

        public Task<ProgressDialogController> ShowProgressAsync(object context, string title, string message)
        {
            return Application.Current.Dispatcher.InvokeAsync(() => new ProgressDialogController(context, title, message)).Task;
        }

        internal static Window Open(object context, object content)
        {
            Window owner = Application.Current.Windows.OfType<Window>().FirstOrDefault(w => w.IsVisible && ReferenceEquals(w.DataContext, context))
                ?? Application.Current.MainWindow;
            Window window = new Window
            {
                Content = content,
                SizeToContent = SizeToContent.WidthAndHeight,
                WindowStyle = WindowStyle.None,
                ResizeMode = ResizeMode.NoResize,
                ShowInTaskbar = false,
                BorderBrush = Brushes.Gray,
                BorderThickness = new Thickness(1),
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
            };
            if (owner != null && owner.IsVisible)
            {
                window.Owner = owner;
                window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            window.Show();
            return window;
        }
    }

    /// <summary>A dialog whose Content the coordinator shows.</summary>
    public class CustomDialog : ContentControl
    {
        private Task unloaded = Task.CompletedTask;

        /// <summary>Completes when the window showing the dialog has closed (at once if it is not shown).</summary>
        public Task WaitUntilUnloadedAsync()
        {
            return unloaded;
        }

        internal void HostIn(Window window)
        {
            TaskCompletionSource<bool> closed = new TaskCompletionSource<bool>();
            unloaded = closed.Task;
            window.Closed += (sender, e) =>
            {
                // Frees the dialog so it can be shown again in a new window.
                window.Content = null;
                closed.TrySetResult(true);
            };
        }
    }

    /// <summary>
    /// A window with a title, a message, a progress bar and a Cancel button (hidden until
    /// SetCancelable(true)). Its members may be used from any thread.
    /// </summary>
    public class ProgressDialogController
    {
        private readonly Window window;
        private readonly TextBlock message = new TextBlock { TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 8, 0, 8) };
        private readonly ProgressBar bar = new ProgressBar { Height = 16 };
        private readonly Button cancel = new Button { Content = "Cancel", Visibility = Visibility.Collapsed, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 8, 0, 0), Padding = new Thickness(12, 2, 12, 2) };
        private volatile bool canceled;

        internal ProgressDialogController(object context, string title, string message)
        {
            this.message.Text = message;
            cancel.Click += (sender, e) => canceled = true;
            StackPanel panel = new StackPanel { Width = 400, Margin = new Thickness(16) };
            panel.Children.Add(new TextBlock { Text = title, FontSize = 18, FontWeight = FontWeights.Bold });
            panel.Children.Add(this.message);
            panel.Children.Add(bar);
            panel.Children.Add(cancel);
            window = DialogCoordinator.Open(context, panel);
        }

        public double Minimum
        {
            get { return window.Dispatcher.Invoke(() => bar.Minimum); }
            set { window.Dispatcher.Invoke(() => bar.Minimum = value); }
        }

        public double Maximum
        {
            get { return window.Dispatcher.Invoke(() => bar.Maximum); }
            set { window.Dispatcher.Invoke(() => bar.Maximum = value); }
        }

        /// <summary>True once Cancel was pressed.</summary>
        public bool IsCanceled
        {
            get { return canceled; }
        }

        public void SetIndeterminate()
        {
            window.Dispatcher.Invoke(() => bar.IsIndeterminate = true);
        }

        public void SetCancelable(bool value)
        {
            window.Dispatcher.Invoke(() => cancel.Visibility = value ? Visibility.Visible : Visibility.Collapsed);
        }

        /// <summary>Shows the value on the bar, which stops being indeterminate.</summary>
        public void SetProgress(double value)
        {
            window.Dispatcher.Invoke(() =>
            {
                bar.IsIndeterminate = false;
                bar.Value = value;
            });
        }

        public void SetMessage(string text)
        {
            window.Dispatcher.Invoke(() => message.Text = text);
        }

        public Task CloseAsync()
        {
            return window.Dispatcher.InvokeAsync(window.Close).Task;
        }
    }
}
