// Stand-in for the MahApps.Metro package (controls), written from how the GUI's views use them.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/controls", "MahApps.Metro.Controls")]

namespace MahApps.Metro.Controls
{
    /// <summary>A plain TabControl.</summary>
    public class MetroAnimatedSingleRowTabControl : TabControl
    {
    }

    /// <summary>
    /// A text box that shows SelectedTime in Culture's short time pattern (e.g. "3:05 PM" for en-US,
    /// "15:05" for sv-SE). Edited text is read back on Enter or when focus leaves; text that does not
    /// parse is replaced by the current time again.
    /// </summary>
    public class TimePicker : TextBox
    {
        public static readonly DependencyProperty SelectedTimeProperty = DependencyProperty.Register(
            nameof(SelectedTime), typeof(TimeSpan?), typeof(TimePicker),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((TimePicker)d).ShowTime()));

        public static readonly DependencyProperty CultureProperty = DependencyProperty.Register(
            nameof(Culture), typeof(CultureInfo), typeof(TimePicker),
            new PropertyMetadata(null, (d, e) => ((TimePicker)d).ShowTime()));

        public TimeSpan? SelectedTime
        {
            get { return (TimeSpan?)GetValue(SelectedTimeProperty); }
            set { SetValue(SelectedTimeProperty, value); }
        }

        /// <summary>The culture whose time pattern is shown and parsed; the current culture when null.</summary>
        public CultureInfo Culture
        {
            get { return (CultureInfo)GetValue(CultureProperty); }
            set { SetValue(CultureProperty, value); }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Key == Key.Enter)
                ReadTime();
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);
            ReadTime();
        }

        private void ReadTime()
        {
            if (DateTime.TryParse(Text, Culture ?? CultureInfo.CurrentCulture, DateTimeStyles.NoCurrentDateDefault, out DateTime time))
                SelectedTime = time.TimeOfDay;
            ShowTime();
        }

        private void ShowTime()
        {
            Text = SelectedTime is TimeSpan time ? new DateTime(time.Ticks).ToString("t", Culture ?? CultureInfo.CurrentCulture) : string.Empty;
        }
    }
}
