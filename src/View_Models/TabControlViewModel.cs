/*
 * Tracks which main tab and sub tab are selected and switches the robot's data streams to match.
 * The bound tab indices are stored in properties. The selection-change command reads them and,
 * through Manager, turns telemetry, analog data and debug output on or off; it also decides
 * whether the drag and drop icon is shown. The size-change commands copy each tab's current height
 * and the system view width into shared properties. The drop command builds the user control named
 * by the dragged type, opens the system view flyout with it and announces both changes on
 * MainWindowViewModel. One shared instance is reached through Instance.
 */
using GalaSoft.MvvmLight.Command;
using System.Windows;
using Server;
using System.Windows.Controls;
using System.IO.Ports;
using System.Windows.Media;

namespace GUI.View_Models
{
    #region Singelton

    public class TabControlViewModel : ViewModelBase 
    {
        #region Singelton and Class Variables

        /// <summary>
        /// Volatile, so the unlocked null check in Instance never sees a half-built object.
        /// </summary>
        private static volatile TabControlViewModel instance;
        private static readonly object lockObj = new object();

        private int main_tab_control_index;
        private int information_tab_control_index;
        private int service_procedure_tab_control_index;
        private int settings_tab_control_index;
        private int tests_tab_control_index;

        /// <summary>
        /// Static, so the drag and drop icon's animation flag and visibility are shared by every
        /// instance of this class.
        /// </summary>
        static bool drag_drop_icon_animation;
        static Visibility drag_drop_icon_visibility;
        public static TabControlViewModel Instance
        {
            get
            {
                // Double-checked locking. The lock is taken only while no instance exists, and the
                // inner test stops two racing threads from both constructing one.
                if (instance == null)
                {
                    lock (lockObj)
                    {
                        if (instance == null)
                        {
                            instance = new TabControlViewModel();
                        }
                    }
                }
                return TabControlViewModel.instance;
            }
        }
        #endregion

        #region ICommands

        public RelayCommand Tab_control_selection_change_command {get; set;}
        public RelayCommand<double> Tab_information_size_changed_command { get; set; }
        public RelayCommand<double> Tab_settings_size_changed_command { get; set; }
        public RelayCommand<double> Tab_service_procedure_size_changed_command { get; set; }
        public RelayCommand<double> Tab_test_size_changed_command { get; set; }
        public RelayCommand<object> Drop_command { get; set; }
        public RelayCommand<double> System_view_width_changed_command { get; set; }
        #endregion

        #region Variables

        public int Main_tab_control_index { get => main_tab_control_index; set { main_tab_control_index = value; On_property_changed("Main_tab_control_index"); } }
        public int Information_tab_control_index { get => information_tab_control_index; set { information_tab_control_index = value; On_property_changed("Information_tab_control_index"); } }
        public int Service_procedure_tab_control_index { get => service_procedure_tab_control_index; set { service_procedure_tab_control_index = value; On_property_changed("Service_procedure_tab_control_index"); } }
        public int Settings_tab_control_index { get => settings_tab_control_index; set { settings_tab_control_index = value; On_property_changed("Settings_tab_control_index"); } }
        public int Tests_tab_control_index { get => tests_tab_control_index; set { tests_tab_control_index = value; On_property_changed("Tests_tab_control_index"); } }

        public bool Drag_drop_icon_animation { get => drag_drop_icon_animation; set { drag_drop_icon_animation = value; On_property_changed("Drag_drop_icon_animation"); } }
        public Visibility Drag_drop_icon_visibility { get => drag_drop_icon_visibility; set { drag_drop_icon_visibility = value; On_property_changed("Drag_drop_icon_visibility"); } }

        #endregion

        #region Functions

        /// <summary>
        /// Every command is bound to its handler here. The icon starts visible and not animated
        /// until the first selection change decides otherwise.
        /// </summary>
        public TabControlViewModel()
        {
            Tab_control_selection_change_command = new RelayCommand(tab_control_selection_change);
            Tab_information_size_changed_command = new RelayCommand<double>(Tab_information_size_changed);
            System_view_width_changed_command = new RelayCommand<double>(System_view_width_changed);
            Tab_settings_size_changed_command = new RelayCommand<double>(Tab_settings_size_changed);
            Tab_service_procedure_size_changed_command = new RelayCommand<double>(Tab_service_procedure_size_changed);
            Tab_test_size_changed_command = new RelayCommand<double>(Tab_test_size_changed);
            Drop_command = new RelayCommand<object>(DropTarget_Drop);

            Drag_drop_icon_animation = false;
            Drag_drop_icon_visibility = Visibility.Visible;

            
        }

        /// <summary>
        /// Stores the width reported by the view in System_view_actual_width. Nothing is recomputed
        /// here.
        /// </summary>
        void System_view_width_changed(double actual_width)
        {
            System_view_actual_width = actual_width;
        }

        /// <summary>
        /// Each tab's size handler follows this pattern: the reported height is stored in that
        /// tab's shared property and nothing else happens.
        /// </summary>
        void Tab_information_size_changed(double actual_height)
        {
            Tab_information_actual_height = actual_height;
        }

        void Tab_settings_size_changed(double actual_height)
        {
            Tab_settings_actual_height = actual_height;
        }

        void Tab_service_procedure_size_changed(double actual_height)
        {
            Tab_service_procedure_actual_height = actual_height;
        }

        void Tab_test_size_changed(double actual_height)
        {
            Tab_test_actual_height = actual_height;
        }

        /// <summary>
        /// Tab control selection change triggered on tab change.
        /// Responsible of handling events based on new tab and new sub tab selection.
        /// </summary>
        void tab_control_selection_change()
        {
            // Each flag starts false and is set only by the one sub tab that needs it. Leaving
            // that sub tab therefore turns its stream off on the next selection change.
            bool telemetry_requied = false;
            bool analog_data_required = false;
            bool debug_enable = false;

            // Takes no parameters and reads the index properties, so they must already hold the
            // new selection when the command runs.
            if(Robot_connected)
            {
                switch (Main_tab_control_index)
                {
                    case GuiVariables.MAIN_TAB_CONTROL_INFORMATION_TAB_INDEX:
                        switch (Information_tab_control_index)
                        {
                            // The system view sub tab needs telemetry. While a robot is connected,
                            // it is the only selection that shows the drag icon.
                            case GuiVariables.INFORMATION_TAB_CONTROL_SYSTEM_VIEW_TAB_INDEX:
                                telemetry_requied = true;
                                Drag_drop_icon_visibility = Visibility.Visible;
                                break;
                            // The remaining information sub tabs hide the icon. An information
                            // index that matches no case leaves the visibility as it was.
                            case GuiVariables.INFORMATION_TAB_CONTROL_LAST_ROBOT_OPERATION_TAB_INDEX:
                                Drag_drop_icon_visibility = Visibility.Collapsed;
                                break;
                            case GuiVariables.INFORMATION_TAB_CONTROL_OPERATION_LOG_TAB_INDEX:
                                Drag_drop_icon_visibility = Visibility.Collapsed;
                                break;
                            // Analog reading is the only tab that turns analog data on.
                            case GuiVariables.INFORMATION_TAB_CONTROL_ANALOG_READING_TAB_INDEX:
                                analog_data_required = true;
                                Drag_drop_icon_visibility = Visibility.Collapsed;
                                break;
                            case GuiVariables.INFORMATION_TAB_CONTROL_SPECIAL_INFORMATION_TAB_INDEX:
                                Drag_drop_icon_visibility = Visibility.Collapsed;
                                break;
                            // The real-time data tab is the only selection that enables debug
                            // output.
                            case GuiVariables.INFORMATION_TAB_CONTROL_REAL_TIME_DATA_TAB_INDEX:
                                debug_enable = true;
                                Drag_drop_icon_visibility = Visibility.Collapsed;
                                break;
                        }
                        break;
                    // Service procedure sub tabs leave the icon visibility unchanged. Only the
                    // extra functions sub tab does work: it reads EEPROM parameters through
                    // ExtraFunctionViewModel each time it is selected.
                    case GuiVariables.MAIN_TAB_CONTROL_SERVICE_PROCEDURE_TAB_INDEX:
                        switch (Service_procedure_tab_control_index)
                        {
                            case GuiVariables.SERVICE_PROCEDURE_TAB_CONTROL_ROBOT_UPDATES_TAB_INDEX:
                                break;
                            case GuiVariables.SERVICE_PROCEDURE_TAB_CONTROL_DEFAULT_SETTINGS_TAB_INDEX:
                                break;
                            case GuiVariables.SERVICE_PROCEDURE_TAB_CONTROL_EXTRA_FUNCTIONS_TAB_INDEX:
                                ExtraFunctionViewModel.Instance.Eeprom_param_read();
                                break;
                        }
                        break;

                    // Any other main tab hides the icon and sets no flag, so telemetry is off
                    // unless the flyout case below applies.
                    default:
                        Drag_drop_icon_visibility = Visibility.Collapsed;
                        break;
                }

                // Telemetry also stays on outside the system view tab while the flyout is open
                // with a part selected. For example, the analog reading tab with the flyout
                // showing Battery keeps telemetry on and turns analog data on as well.
                if ((System_view_flyout_is_open && Selected_system_view != GuiVariables.SystemViewParts.None) || telemetry_requied)
                {
                    Manager.Robot_enable_telemetry(true);
                }
                else
                    Manager.Robot_enable_telemetry(false);


                // Called on every change while connected, so analog data goes off as soon as
                // another tab is chosen.
                Manager.Robot_enable_analog_data(analog_data_required);
            }
            else 
            {
                // While disconnected, only the icon changes: it is shown on the information tab's
                // system view sub tab and hidden everywhere else. The telemetry and analog data
                // calls are skipped.
                if (Main_tab_control_index != GuiVariables.MAIN_TAB_CONTROL_INFORMATION_TAB_INDEX || Information_tab_control_index != GuiVariables.INFORMATION_TAB_CONTROL_SYSTEM_VIEW_TAB_INDEX)
                {
                    Drag_drop_icon_visibility = Visibility.Collapsed;
                }
                else
                {
                    Drag_drop_icon_visibility = Visibility.Visible;
                }
            }
            
            
            // Runs in both branches. While disconnected, debug_enable is still false, so debug
            // output is always switched off then.
            Manager.Robot_debug_enable(debug_enable);
        }

        void DropTarget_Drop(object x)
        {
            // The flyout is opened before the switch, so it opens even when the dragged name
            // matches no case.
            System_view_flyout_is_open = true;

            // Every control created below gets this white background and left-to-right flow.
            SolidColorBrush bckg = Brushes.White;
            FlowDirection flw = FlowDirection.LeftToRight;


            // The dragged type's name picks the control. Each case sets the matching
            // Selected_system_view and puts a new control instance in Droped_system_view. A name
            // that matches no case changes neither.
            switch (Drag_and_drop_type.Name)
            {
                case "FrontWheelUserControl":
                    Selected_system_view = GuiVariables.SystemViewParts.Front_Wheel;
                    Droped_system_view = new Views.FrontWheelUserControl() { Background = bckg, FlowDirection = flw };
                    break;
                case "SystemSwitchUserControl":
                    Selected_system_view = GuiVariables.SystemViewParts.System_Switch;
                    Droped_system_view = new Views.SystemSwitchUserControl() { Background = bckg, FlowDirection = flw };
                    break;
                case "BumperViewUserControl":
                    Selected_system_view = GuiVariables.SystemViewParts.Bumper;
                    Droped_system_view = new Views.BumperViewUserControl() { Background = bckg, FlowDirection =flw };
                    break;
                case "RainSensorUserControl":
                    Selected_system_view = GuiVariables.SystemViewParts.Rain_Sensor;
                    Droped_system_view = new Views.RainSensorUserControl() { Background = bckg, FlowDirection = flw };
                    break;
                case "AccelerometerViewUserControl":
                    Selected_system_view = GuiVariables.SystemViewParts.Accelerometer;
                    Droped_system_view = new Views.AccelerometerViewUserControl() { Background = bckg, FlowDirection = flw };
                    break;
                case "ButtonsViewUserControl":
                    Selected_system_view = GuiVariables.SystemViewParts.Buttons;
                    Droped_system_view = new Views.ButtonsViewUserControl() { Background = bckg, FlowDirection = flw };
                    break;
                case "BatteryViewUserControl":
                    Selected_system_view = GuiVariables.SystemViewParts.Battery;
                    Droped_system_view = new Views.BatteryViewUserControl() { Background = bckg, FlowDirection = flw };
                    break;
                case "ConfigurationViewUserControl":
                    Selected_system_view = GuiVariables.SystemViewParts.Configuration;
                    Droped_system_view = new Views.ConfigurationViewUserControl() { Background = bckg, FlowDirection = flw };
                    break;
                case "HandleViewUserControl":
                    Selected_system_view = GuiVariables.SystemViewParts.Handle;
                    Droped_system_view = new Views.HandleViewUserControl() { Background = bckg, FlowDirection = flw };
                    break;
                case "DriveViewUserControl":
                    Selected_system_view = GuiVariables.SystemViewParts.Drive;
                    Droped_system_view = new Views.DriveViewUserControl() { Background = bckg, FlowDirection = flw };
                    break;
                case "MowViewUserControl":
                    Selected_system_view = GuiVariables.SystemViewParts.Mow;
                    Droped_system_view = new Views.MowViewUserControl() { Background = bckg, FlowDirection = flw };
                    break;
                case "TemperaturesViewUserControl":
                    Selected_system_view = GuiVariables.SystemViewParts.Temperatures;
                    Droped_system_view = new Views.TemperaturesViewUserControl() { Background = bckg, FlowDirection = flw };
                    break;
                case "IrViewUserControl":
                    Selected_system_view = GuiVariables.SystemViewParts.IR;
                    Droped_system_view = new Views.IrViewUserControl() { Background = bckg, FlowDirection = flw };
                    break;
                case "WireViewUserControl":
                    Selected_system_view = GuiVariables.SystemViewParts.Wire;
                    Droped_system_view = new Views.WireViewUserControl() { Background = bckg, FlowDirection = flw };
                    break;
                case "ChargingViewUserControl":
                    Selected_system_view = GuiVariables.SystemViewParts.Charging;
                    Droped_system_view = new Views.ChargingViewUserControl() { Background = bckg, FlowDirection = flw };
                    break;
                // A dragged text block is not rebuilt. If its name is "DebugTextBox", the existing
                // instance becomes the content of the drop target x. x must then be a
                // ContentControl; otherwise the as-cast yields null and the assignment throws.
                // Selected_system_view and Droped_system_view keep their values.
                case "TextBlock":
                    switch (Drag_and_drop_text_block_instance.Name)
                    {
                        case "DebugTextBox":
                            (x as ContentControl).Content = Drag_and_drop_text_block_instance;
                            break;
                    }
                    break;
            }


            // Both notifications are raised on MainWindowViewModel's singleton, so bindings on
            // that view model pick up the new flyout state and the dropped control.
            MainWindowViewModel.Instance.On_property_changed("System_view_flyout_is_open");
            MainWindowViewModel.Instance.On_property_changed("Droped_system_view");
        }



        #endregion
    }

    #endregion
}
