/*
 * Shows the robot's mainboard, battery and mowing temperatures. A single shared instance
 * subscribes to the server publisher, and Process_event_core sends telemetry events to one handler
 * and robot change events to another. The robot change handler picks the background image and
 * which temperature fields are visible. The telemetry handler fills the fields that the current
 * Connected_robot_type provides and sets the state from the mainboard reading alone. String
 * setters skip the change notification for null, other setters always raise it, and
 * double-clicking the border toggles its height between "Auto" and GuiVariables.MIN_BORDER_HEIGHT.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using GalaSoft.MvvmLight.Command;
using GUI.View_Models;
using GUI.Views;
using MahApps.Metro.Controls;
using Server;
using Server.Events;
using GlobalVariables = Server.GlobalVariables;

namespace GUI.View_Models
{
    public class TemperaturesViewViewModel : ViewModelBase
    {
        private static readonly Object lockObj = new Object();
        private static volatile TemperaturesViewViewModel instance;
        /// <summary>
        /// Same double-checked lazy creation as the other panel view models. The public constructor
        /// can still build extra instances, and each one subscribes its own handler to the
        /// publisher.
        /// </summary>
        public static TemperaturesViewViewModel Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (lockObj)
                    {
                        if (instance == null)
                        {
                            instance = new TemperaturesViewViewModel();
                        }
                    }
                }

                return instance;
            }
        }
        public RelayCommand<object> Border_double_click_command { get; set; }
        /// <summary>
        /// Starts with the RS image and the disabled state. The three visibility properties are not
        /// set here, so they hold the enum default Visible, and every temperature field shows until
        /// the first robot change event.
        /// </summary>
        public TemperaturesViewViewModel()
        {
            Server.Publisher.Instance.Raise_custom_event += new EventHandler<BaseEventArgs>(Process_event_core);
            Border_double_click_command = new RelayCommand<object>(Border_resize);
            Background_image_path = GuiVariables.SYSTEM_VIEW_DEFAULT_PATH + "RS Temperature.png";
            Grid_default_background_image_alignment_x = System.Windows.Media.AlignmentX.Left;
            Grid_default_background_image_alignment_y = System.Windows.Media.AlignmentY.Bottom;
            Grid_default_background_image_stretch = Stretch.None;
            Grid_default_background_image_tile_mode = System.Windows.Media.TileMode.Tile;
            Grid_default_background_image_opacity = GuiVariables.GRID_DEFAULT_BACKGROUND_IMAGE_OPACITY;
            State = GuiVariables.ComponentState.disable;
            Temperatures_border_height = "Auto";
        }

        /// <summary>
        /// Field toggled by Border_resize; the getter maps null to "Auto" for the binding.
        /// </summary>
        private string temperatures_border_height;
        public string Temperatures_border_height
        {
            get
            {
                return temperatures_border_height ?? "Auto";
            }
            set
            {
                temperatures_border_height = value;
                On_property_changed("Temperatures_border_height");
            }
        }

        /// <summary>
        /// Backing field for State: disable until telemetry arrives, then enable or error depending
        /// on the mainboard reading only.
        /// </summary>
        private GuiVariables.ComponentState temperatures_state;
        public GuiVariables.ComponentState State
        {
            get
            {
                return temperatures_state;
            }
            set
            {
                temperatures_state = value;
                On_property_changed("State");
            }
        }
        /// <summary>
        /// Filled from "mow_left_temperature" for RS and from the single "mow_temperature" key for
        /// RC. RX never updates it, so it keeps its last text.
        /// </summary>
        private string temperatures_left_mow;
        public string Temperatures_left_mow
        {
            get
            {
                return temperatures_left_mow;
            }
            set
            {
                temperatures_left_mow = value;
                if (value != null)
                {
                    On_property_changed("Temperatures_left_mow");
                }
            }
        }

        /// <summary>
        /// Only RS telemetry fills this. For RC and RX it keeps its last value, and its visibility
        /// is collapsed for both.
        /// </summary>
        private string temperatures_right_mow;
        public string Temperatures_right_mow
        {
            get
            {
                return temperatures_right_mow;
            }
            set
            {
                temperatures_right_mow = value;
                if (value != null)
                {
                    On_property_changed("Temperatures_right_mow");
                }
            }
        }

        /// <summary>
        /// Filled for RS and RC from "battery_temperature". RX leaves it untouched and hides it.
        /// </summary>
        private string temperatures_battery;
        public string Temperatures_battery
        {
            get
            {
                return temperatures_battery;
            }
            set
            {
                temperatures_battery = value;
                if (value != null)
                {
                    On_property_changed("Temperatures_battery");
                }
            }
        }

        /// <summary>
        /// The only temperature filled for every robot type, because it is read before the type
        /// switch.
        /// </summary>
        private string temperatures_mainboard;
        public string Temperatures_mainboard
        {
            get
            {
                return temperatures_mainboard;
            }
            set
            {
                temperatures_mainboard = value;
                if (value != null)
                {
                    On_property_changed("Temperatures_mainboard");
                }
            }
        }

        /// <summary>
        /// Visible for RS and RC and collapsed for RX. Only the robot change handler sets it.
        /// </summary>
        private Visibility mow_temperature_visibility;
        public Visibility Mow_temperature_visibility
        {
            get
            {
                return mow_temperature_visibility;
            }
            set
            {
                mow_temperature_visibility = value;
                On_property_changed("Mow_temperature_visibility");
            }
        }

        private Visibility battery_temperature_visibility;
        public Visibility Battery_temperature_visibility
        {
            get
            {
                return battery_temperature_visibility;
            }
            set
            {
                battery_temperature_visibility = value;
                On_property_changed("Battery_temperature_visibility");
            }
        }

        /// <summary>
        /// Visible only for RS. This matches the telemetry handler, which fills the right mow value
        /// only for RS.
        /// </summary>
        private Visibility mow_right_temperature_visibility;
        public Visibility Mow_right_temperature_visibility
        {
            get
            {
                return mow_right_temperature_visibility;
            }
            set
            {
                mow_right_temperature_visibility = value;
                On_property_changed("Mow_right_temperature_visibility");
            }
        }

        private string background_image_path;
        public string Background_image_path
        {
            get
            {
                return background_image_path;
            }
            set
            {
                background_image_path = value;
                if (value != null)
                {
                    On_property_changed("Background_image_path");
                }
            }
        }

        /// <summary>
        /// Static, so every instance of this class shares the value. Only the instance whose setter
        /// runs raises the notification.
        /// </summary>
        private static AlignmentX grid_default_background_image_alignment_x;

        public AlignmentX Grid_default_background_image_alignment_x
        {
            get
            {
                return grid_default_background_image_alignment_x;
            }
            set
            {
                grid_default_background_image_alignment_x = value;
                On_property_changed("Grid_default_background_image_alignment_x");
            }
        }

        private static AlignmentY grid_default_background_image_alignment_y;

        public AlignmentY Grid_default_background_image_alignment_y
        {
            get
            {
                return grid_default_background_image_alignment_y;
            }
            set
            {
                grid_default_background_image_alignment_y = value;
                On_property_changed("Grid_default_background_image_alignment_y");
            }
        }

        private static Stretch grid_default_background_image_stretch;

        public Stretch Grid_default_background_image_stretch
        {
            get
            {
                return grid_default_background_image_stretch;
            }
            set
            {
                grid_default_background_image_stretch = value;
                On_property_changed("Grid_default_background_image_stretch");
            }
        }

        private static System.Windows.Media.TileMode grid_default_background_tile_mode;

        public System.Windows.Media.TileMode Grid_default_background_image_tile_mode
        {
            get
            {
                return grid_default_background_tile_mode;
            }
            set
            {
                grid_default_background_tile_mode = value;
                On_property_changed("Grid_default_background_image_tile_mode");
            }
        }

        private static double grid_default_background_opacity;
        public double Grid_default_background_image_opacity
        {
            get
            {
                return grid_default_background_opacity;
            }
            set
            {
                grid_default_background_opacity = value;
                On_property_changed("Grid_default_background_image_opacity");
            }
        }

        /// <summary>
        /// Uses else-if, so one event reaches at most one handler; other event types are dropped.
        /// </summary>
        private void Process_event_core(object sender, BaseEventArgs event_to_process)
        {
            if (event_to_process is TelemetryResponseEvent)
            {
                Handle_telemetry_response_event(event_to_process as TelemetryResponseEvent);
            }
            else if (event_to_process is ConnectedRobotChangeEvent)
            {
                Handle_selected_robot_change_event(event_to_process as ConnectedRobotChangeEvent);
            }
        }
        /// <summary>
        /// Each handled case sets the image and all three visibilities together, so switching robot
        /// type never leaves a visibility from the previous type. The mainboard reading has no
        /// visibility property and always shows.
        /// </summary>
        private void Handle_selected_robot_change_event(ConnectedRobotChangeEvent selected_robot_change_event)
        {
            // Only RS, RC and RX are handled. RobotType.None and any other value leave the image
            // and the visibility as they were.
            switch (selected_robot_change_event.Robot_type)
            {
                case GlobalVariables.RobotType.RS:
                {
                    Background_image_path = GuiVariables.SYSTEM_VIEW_DEFAULT_PATH + "RS Temperature.png";
                    Mow_temperature_visibility = Visibility.Visible;
                    Battery_temperature_visibility = Visibility.Visible;
                    Mow_right_temperature_visibility = Visibility.Visible;
                    break;
                }
                case GlobalVariables.RobotType.RC:
                {
                    Background_image_path = GuiVariables.SYSTEM_VIEW_DEFAULT_PATH + "RC Temperature.png";
                    Mow_temperature_visibility = Visibility.Visible;
                    Battery_temperature_visibility = Visibility.Visible;
                    Mow_right_temperature_visibility = Visibility.Collapsed;
                    break;
                }
                case GlobalVariables.RobotType.RX:
                {
                    Background_image_path = GuiVariables.SYSTEM_VIEW_DEFAULT_PATH + "RX Temperature.png";
                    Mow_temperature_visibility = Visibility.Collapsed;
                    Battery_temperature_visibility = Visibility.Collapsed;
                    Mow_right_temperature_visibility = Visibility.Collapsed;
                    break;
                }
            }
        }
        /// <summary>
        /// Reads raw values from the "telemetry" message slot, using the event's dictionary to map
        /// names to parameter positions, and converts each with
        /// GlobalFunctions.Convert_robot_temperature_to_string. It switches on
        /// Connected_robot_type, not on any field of the event, so the robot type last known to the
        /// view model decides which values are read. A missing key or a bad index throws and goes
        /// to Manager.Catch_exception. That skips every later assignment, including the State
        /// update.
        /// </summary>
        public void Handle_telemetry_response_event(TelemetryResponseEvent telemetry_response_event)
        {
            try
            {
                var robot_response_info = new ObservableCollection<GlobalVariables.ResponseInfoType>(telemetry_response_event.Response_info);
                var telemetry_message_id = Manager.Get_robot_api_message_id(robot_message: "telemetry");
                var telemetry_dictionary = telemetry_response_event.Telemetry_data_dictionary;
                // Read before the switch, so the mainboard value updates even for RX and when the
                // type is None.
                Temperatures_mainboard = GlobalFunctions.Convert_robot_temperature_to_string(robot_response_info[telemetry_message_id].api_parameters[telemetry_dictionary["mainboard_temperature"]].parameter);
                // None or any unlisted value matches no case, so only the mainboard value and the
                // state change.
                switch (Connected_robot_type)
                {
                    case GlobalVariables.RobotType.RS:
                    {
                        Temperatures_battery = GlobalFunctions.Convert_robot_temperature_to_string(robot_response_info[telemetry_message_id].api_parameters[telemetry_dictionary["battery_temperature"]].parameter);
                        Temperatures_left_mow = GlobalFunctions.Convert_robot_temperature_to_string(robot_response_info[telemetry_message_id].api_parameters[telemetry_dictionary["mow_left_temperature"]].parameter);
                        Temperatures_right_mow = GlobalFunctions.Convert_robot_temperature_to_string(robot_response_info[telemetry_message_id].api_parameters[telemetry_dictionary["mow_right_temperature"]].parameter);
                        break;
                    }
                    case GlobalVariables.RobotType.RC:
                    {
                        Temperatures_battery = GlobalFunctions.Convert_robot_temperature_to_string(robot_response_info[telemetry_message_id].api_parameters[telemetry_dictionary["battery_temperature"]].parameter);
                        // RC has one mow temperature under its own key, and it is shown in the
                        // left mow field.
                        Temperatures_left_mow = GlobalFunctions.Convert_robot_temperature_to_string(robot_response_info[telemetry_message_id].api_parameters[telemetry_dictionary["mow_temperature"]].parameter);
                        break;
                    }
                    case GlobalVariables.RobotType.RX:
                    {
                        break;
                    }
                }

                // Tests the raw parameter, not the converted string: 100 gives enable and 101
                // gives error. Battery and mow readings never affect the state.
                if (robot_response_info[telemetry_message_id].api_parameters[telemetry_dictionary["mainboard_temperature"]].parameter <= 100)
                    State = GuiVariables.ComponentState.enable;
                else
                    State = GuiVariables.ComponentState.error;
            }
            catch (Exception exception)
            {
                Manager.Catch_exception(exception, "Handle_telemetry_response_event");
            }
        }
        /// <summary>
        /// Toggles the stored height. A null field counts as a non-"Auto" value and resets to
        /// "Auto".
        /// </summary>
        private void Border_resize(object name)
        {
            if (temperatures_border_height == "Auto")
                Temperatures_border_height = GuiVariables.MIN_BORDER_HEIGHT;
            else
                Temperatures_border_height = "Auto";
        }
    }
}
