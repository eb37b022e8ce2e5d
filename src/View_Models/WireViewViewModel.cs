/*
 * Shows the boundary wire sensor readings for the left and right channels. A single shared
 * instance subscribes to the server publisher, and Process_event_core sends telemetry events to
 * the telemetry handler and robot change events to the robot change handler. The telemetry handler
 * turns each raw parameter of the "telemetry" message into text, sets the component state from the
 * wire state parameter, and then reads extra fields that depend on Connected_robot_type. The robot
 * change handler picks the background image and shows either the AGC voltage fields or the
 * relative amplitude fields. Double-clicking the border toggles its height.
 */
using System;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Timers;
using System.Windows.Threading;
using GalaSoft.MvvmLight.Command;
using GUI.View_Models;
using GUI.Views;
using LiveCharts;
using LiveCharts.Wpf;
using MahApps.Metro.Controls;
using Server.Events;
using GlobalVariables = Server.GlobalVariables;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace GUI.View_Models
{
    public class WireViewViewModel : ViewModelBase
    {
        private static readonly Object lockObj = new Object();
        private static volatile WireViewViewModel instance;
        /// <summary>
        /// Double-checked lazy creation under lockObj, like the other panel view models. Because
        /// the constructor is public, direct calls still create separate subscribed instances.
        /// </summary>
        public static WireViewViewModel Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (lockObj)
                    {
                        if (instance == null)
                        {
                            instance = new WireViewViewModel();
                        }
                    }
                }

                return instance;
            }

        }

        public RelayCommand<object> Border_double_click_command { get; set; }
        /// <summary>
        /// Starts disabled with the RS image. Neither visibility property is set here, so both hold
        /// the enum default Visible. Until the first robot change event, the AGC voltage and
        /// relative amplitude fields both show.
        /// </summary>
        public WireViewViewModel()
        {
            Server.Publisher.Instance.Raise_custom_event += new EventHandler<BaseEventArgs>(Process_event_core);
            State = GuiVariables.ComponentState.disable;
            Border_double_click_command = new RelayCommand<object>(Border_resize);
            Background_image_path = GuiVariables.SYSTEM_VIEW_DEFAULT_PATH + "RS Wire.png";
            Grid_default_background_image_alignment_x = System.Windows.Media.AlignmentX.Left;
            Grid_default_background_image_alignment_y = System.Windows.Media.AlignmentY.Bottom;
            Grid_default_background_image_stretch = Stretch.None;
            Grid_default_background_image_tile_mode = System.Windows.Media.TileMode.Tile;
            Grid_default_background_image_opacity = GuiVariables.GRID_DEFAULT_BACKGROUND_IMAGE_OPACITY;
            Wire_border_height = "Auto";
        }

        /// <summary>
        /// Toggled by Border_resize between "Auto" and GuiVariables.MIN_BORDER_HEIGHT; the getter
        /// maps null to "Auto".
        /// </summary>
        private string wire_border_height;
        public string Wire_border_height
        {
            get
            {
                return wire_border_height ?? "Auto";
            }
            set
            {
                wire_border_height = value;
                On_property_changed("Wire_border_height");
            }
        }

        private int text_boxes_min_width;
        /// <summary>
        /// Each read computes GuiVariables.TEXT_BOXES_DEFAULT_MIN_WIDTH plus
        /// Slider_size_added_value, so the width follows the slider value. Assigning raises the
        /// notification that makes bound controls read the new sum.
        /// </summary>
        public int Text_boxes_min_width1
        {
            get
            {
                return GuiVariables.TEXT_BOXES_DEFAULT_MIN_WIDTH + Slider_size_added_value;
            }
            set
            {
                text_boxes_min_width = value;
                On_property_changed("Text_boxes_min_width1");
            }
        }
        private string wire_left_state;
        /// <summary>
        /// Text from Server.GlobalFunctions.Convert_robot_wire_state_to_string with channel
        /// argument 0. It is taken from the same "Wire_state" parameter as the right state.
        /// </summary>
        public string Wire_left_state
        {
            get
            {
                return wire_left_state;
            }
            set
            {
                wire_left_state = value;
                if (value != null)
                {
                    On_property_changed("Wire_left_state");
                }
            }
        }
        private string wire_left_amlitude;
        /// <summary>
        /// Raw "wire_left_amplitude" value as text, set for every robot type. Like every string
        /// here, a null assignment is stored without a notification.
        /// </summary>
        public string Wire_left_amlitude
        {
            get
            {
                return wire_left_amlitude;
            }
            set
            {
                wire_left_amlitude = value;
                if (value != null)
                {
                    On_property_changed("Wire_left_amlitude");
                }
            }
        }

        private string wire_left_relative_amplitude;
        /// <summary>
        /// Filled only by RS and RC telemetry. Under RX it keeps its last text and its visibility
        /// is collapsed.
        /// </summary>
        public string Wire_left_relative_amplitude
        {
            get
            {
                return wire_left_relative_amplitude;
            }
            set
            {
                wire_left_relative_amplitude = value;
                if (value != null)
                {
                    On_property_changed("Wire_left_relative_amplitude");
                }
            }
        }

        private string wire_left_linear_amplitude;
        /// <summary>
        /// Filled for every robot type from "wire_left_linear_amplitude"; it is the first value the
        /// telemetry handler assigns.
        /// </summary>
        public string Wire_left_linear_amplitude
        {
            get
            {
                return wire_left_linear_amplitude;
            }
            set
            {
                wire_left_linear_amplitude = value;
                if (value != null)
                {
                    On_property_changed("Wire_left_linear_amplitude");
                }
            }
        }
        private string wire_left_gain;
        /// <summary>
        /// For RS and RC the gain comes from "wire_gain_left", but for RX it comes from
        /// "wire_left_gain". Both keys write this same property.
        /// </summary>
        public string Wire_left_gain
        {
            get
            {
                return wire_left_gain;
            }
            set
            {
                wire_left_gain = value;
                if (value != null)
                {
                    On_property_changed("Wire_left_gain");
                }
            }
        }

        private string wire_left_count;
        /// <summary>
        /// Raw "wire_left_in_out_count" value as text, set for every robot type.
        /// </summary>
        public string Wire_left_count
        {
            get
            {
                return wire_left_count;
            }
            set
            {
                wire_left_count = value;
                if (value != null)
                {
                    On_property_changed("Wire_left_count");
                }
            }
        }

        private string wire_right_state;
        /// <summary>
        /// Same converter and the same "Wire_state" parameter as the left state, but with channel
        /// argument 1.
        /// </summary>
        public string Wire_right_state
        {
            get
            {
                return wire_right_state;
            }
            set
            {
                wire_right_state = value;
                if (value != null)
                {
                    On_property_changed("Wire_right_state");
                }
            }
        }
        private string wire_right_amplitude;
        public string Wire_right_amplitude
        {
            get
            {
                return wire_right_amplitude;
            }
            set
            {
                wire_right_amplitude = value;
                if (value != null)
                {
                    On_property_changed("Wire_right_amplitude");
                }
            }
        }
        private string wire_right_relative_amplitude;
        /// <summary>
        /// Like the left relative amplitude, filled only under RS and RC and hidden under RX.
        /// </summary>
        public string Wire_right_relative_amplitude
        {
            get
            {
                return wire_right_relative_amplitude;
            }
            set
            {
                wire_right_relative_amplitude = value;
                if (value != null)
                {
                    On_property_changed("Wire_right_relative_amplitude");
                }
            }
        }
        private string wire_right_linear_amplitude;
        public string Wire_right_linear_amplitude
        {
            get
            {
                return wire_right_linear_amplitude;
            }
            set
            {
                wire_right_linear_amplitude = value;
                if (value != null)
                {
                    On_property_changed("Wire_right_linear_amplitude");
                }
            }
        }

        private string wire_right_gain;
        /// <summary>
        /// For RS and RC this comes from "wire_gain_right"; for RX it comes from "wire_right_gain".
        /// </summary>
        public string Wire_right_gain
        {
            get
            {
                return wire_right_gain;
            }
            set
            {
                wire_right_gain = value;
                if (value != null)
                {
                    On_property_changed("Wire_right_gain");
                }
            }
        }
        private string wire_right_count;
        public string Wire_right_count
        {
            get
            {
                return wire_right_count;
            }
            set
            {
                wire_right_count = value;
                if (value != null)
                {
                    On_property_changed("Wire_right_count");
                }
            }
        }

        /// <summary>
        /// The frequency magnitudes, double frequency magnitudes and phase shifts of both channels
        /// are filled for every robot type, from keys spelled like the properties in lower case.
        /// </summary>
        private string wire_left_frequency_magnitude;
        public string Wire_left_frequency_magnitude
        {
            get
            {
                return wire_left_frequency_magnitude;
            }
            set
            {
                wire_left_frequency_magnitude = value;
                if (value != null)
                {
                    On_property_changed("Wire_left_frequency_magnitude");
                }
            }
        }

        private string wire_right_frequency_magnitude;
        public string Wire_right_frequency_magnitude
        {
            get
            {
                return wire_right_frequency_magnitude;
            }
            set
            {
                wire_right_frequency_magnitude = value;
                if (value != null)
                {
                    On_property_changed("Wire_right_frequency_magnitude");
                }
            }
        }
        private string wire_left_double_frequency_magnitude;
        public string Wire_left_double_frequency_magnitude
        {
            get
            {
                return wire_left_double_frequency_magnitude;
            }
            set
            {
                wire_left_double_frequency_magnitude = value;
                if (value != null)
                {
                    On_property_changed("Wire_left_double_frequency_magnitude");
                }
            }
        }
        private string wire_right_double_frequency_magnitude;
        public string Wire_right_double_frequency_magnitude
        {
            get
            {
                return wire_right_double_frequency_magnitude;
            }
            set
            {
                wire_right_double_frequency_magnitude = value;
                if (value != null)
                {
                    On_property_changed("Wire_right_double_frequency_magnitude");
                }
            }
        }

        private string wire_left_phase_shift;
        public string Wire_left_phase_shift
        {
            get
            {
                return wire_left_phase_shift;
            }
            set
            {
                wire_left_phase_shift = value;
                if (value != null)
                {
                    On_property_changed("Wire_left_phase_shift");
                }
            }
        }

        private string wire_right_phase_shift;
        public string Wire_right_phase_shift
        {
            get
            {
                return wire_right_phase_shift;
            }
            set
            {
                wire_right_phase_shift = value;
                if (value != null)
                {
                    On_property_changed("Wire_right_phase_shift");
                }
            }
        }

        private string wire_left_agc_voltage;
        /// <summary>
        /// The AGC voltages are filled only under RX. Under RS and RC they keep their last text,
        /// and their visibility is collapsed.
        /// </summary>
        public string Wire_left_agc_voltage
        {
            get
            {
                return wire_left_agc_voltage;
            }
            set
            {
                wire_left_agc_voltage = value;
                if (value != null)
                {
                    On_property_changed("Wire_left_agc_voltage");
                }
            }
        }

        private string wire_right_agc_voltage;
        public string Wire_right_agc_voltage
        {
            get
            {
                return wire_right_agc_voltage;
            }
            set
            {
                wire_right_agc_voltage = value;
                if (value != null)
                {
                    On_property_changed("Wire_right_agc_voltage");
                }
            }
        }

        /// <summary>
        /// Backing field for State: disable until telemetry arrives. After that it is enable only
        /// when the "Wire_state" parameter equals exactly 3, and error for any other value.
        /// </summary>
        private GuiVariables.ComponentState wire_signal_detect;
        public GuiVariables.ComponentState State
        {
            get
            {
                return wire_signal_detect;
            }
            set
            {
                wire_signal_detect = value;
                On_property_changed("State");
            }
        }

        private Visibility wire_agc_volltage_visibility;
        /// <summary>
        /// Visible only for RX and collapsed for RS and RC. For every handled robot type it is the
        /// opposite of the relative amplitude visibility.
        /// </summary>
        public Visibility Wire_agc_volltage_visibility
        {
            get
            {
                return wire_agc_volltage_visibility;
            }
            set
            {
                wire_agc_volltage_visibility = value;
                On_property_changed("Wire_agc_volltage_visibility");
            }
        }

        private Visibility wire_relative_amplitude_visibility;
        public Visibility Wire_relative_amplitude_visibility
        {
            get
            {
                return wire_relative_amplitude_visibility;
            }
            set
            {
                wire_relative_amplitude_visibility = value;
                On_property_changed("Wire_relative_amplitude_visibility");
            }
        }

        private string background_image_path;
        /// <summary>
        /// Path chosen per robot type by the robot change handler. A null value is stored without a
        /// notification.
        /// </summary>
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
        /// Static like the other background layout fields, so all instances share the value. Only
        /// the instance written to raises the notification.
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

        private static TileMode grid_default_background_tile_mode;

        public TileMode Grid_default_background_image_tile_mode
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
        /// Uses else-if, so one event reaches at most one handler; other event types are ignored.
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
        /// Copies Response_info into an indexable collection, finds the "telemetry" message slot,
        /// and maps each name to a parameter position through the event's dictionary. Most values
        /// are shown as the raw parameter's ToString(), with no unit conversion. A missing key or a
        /// bad index throws and goes to Server.Manager.Catch_exception. Fields assigned before the
        /// throw keep their new text, and the rest keep their old text.
        /// </summary>
        public void Handle_telemetry_response_event(TelemetryResponseEvent telemetry_response_event)
        {
            try
            {
                var robot_response_info = new ObservableCollection<GlobalVariables.ResponseInfoType>(telemetry_response_event.Response_info);
                var telemetry_id = Server.Manager.Get_robot_api_message_id(robot_message: "telemetry");
                var telemetry_dictionary = telemetry_response_event.Telemetry_data_dictionary;
                // The common fields come first, so they update even if a type-specific key further
                // down is missing.
                Wire_left_linear_amplitude = robot_response_info[telemetry_id].api_parameters[telemetry_dictionary["wire_left_linear_amplitude"]].parameter.ToString();
                Wire_right_linear_amplitude = robot_response_info[telemetry_id].api_parameters[telemetry_dictionary["wire_right_linear_amplitude"]].parameter.ToString();
                Wire_left_state = Server.GlobalFunctions.Convert_robot_wire_state_to_string(robot_response_info[telemetry_id].api_parameters[telemetry_dictionary["Wire_state"]].parameter, 0);
                Wire_right_state = Server.GlobalFunctions.Convert_robot_wire_state_to_string(robot_response_info[telemetry_id].api_parameters[telemetry_dictionary["Wire_state"]].parameter, 1);
                Wire_left_amlitude = robot_response_info[telemetry_id].api_parameters[telemetry_dictionary["wire_left_amplitude"]].parameter.ToString();
                Wire_left_count = robot_response_info[telemetry_id].api_parameters[telemetry_dictionary["wire_left_in_out_count"]].parameter.ToString();
                Wire_right_amplitude = robot_response_info[telemetry_id].api_parameters[telemetry_dictionary["wire_right_amplitude"]].parameter.ToString();
                Wire_right_count = robot_response_info[telemetry_id].api_parameters[telemetry_dictionary["wire_right_in_out_count"]].parameter.ToString();
                Wire_left_frequency_magnitude = robot_response_info[telemetry_id].api_parameters[telemetry_dictionary["wire_left_frequency_magnitude"]].parameter.ToString();
                Wire_right_frequency_magnitude = robot_response_info[telemetry_id].api_parameters[telemetry_dictionary["wire_right_frequency_magnitude"]].parameter.ToString();
                Wire_left_double_frequency_magnitude = robot_response_info[telemetry_id].api_parameters[telemetry_dictionary["wire_left_double_frequency_magnitude"]].parameter.ToString();
                Wire_right_double_frequency_magnitude =robot_response_info[telemetry_id].api_parameters[telemetry_dictionary["wire_right_double_frequency_magnitude"]].parameter.ToString();
                Wire_left_phase_shift =      robot_response_info[telemetry_id].api_parameters[telemetry_dictionary["wire_left_phase_shift"]].parameter.ToString();
                Wire_right_phase_shift = robot_response_info[telemetry_id].api_parameters[telemetry_dictionary["wire_right_phase_shift"]].parameter.ToString();
                // The state is decided before the type-specific reads, so a missing relative
                // amplitude, gain or AGC key cannot keep it stale. Example: a parameter of 3 gives
                // enable, while 2 or 4 give error.
                if (robot_response_info[telemetry_id].api_parameters[telemetry_dictionary["Wire_state"]].parameter == 3)
                    State = GuiVariables.ComponentState.enable;
                else
                {
                    State = GuiVariables.ComponentState.error;
                }
                // The robot type comes from Connected_robot_type, not from the event. None or any
                // unlisted value reads nothing more, so the relative amplitude, gain and AGC
                // fields keep their previous text.
                switch (Connected_robot_type)
                {
                    case GlobalVariables.RobotType.RS:
                    // RS and RC share one branch and read the same keys.
                    case GlobalVariables.RobotType.RC:
                    {
                        Wire_left_relative_amplitude = robot_response_info[telemetry_id].api_parameters[telemetry_dictionary["wire_left_relative_amplitude"]].parameter.ToString();
                        Wire_right_relative_amplitude = robot_response_info[telemetry_id].api_parameters[telemetry_dictionary["wire_right_relative_amplitude"]].parameter.ToString();
                        Wire_left_gain = robot_response_info[telemetry_id].api_parameters[telemetry_dictionary["wire_gain_left"]].parameter.ToString();
                        Wire_right_gain = robot_response_info[telemetry_id].api_parameters[telemetry_dictionary["wire_gain_right"]].parameter.ToString();
                        break;
                    }
                    // RX reads AGC voltages instead of relative amplitudes and uses its own gain
                    // key names.
                    case GlobalVariables.RobotType.RX:
                    {
                        Wire_left_agc_voltage = robot_response_info[telemetry_id].api_parameters[telemetry_dictionary["wire_left_agc_voltage"]].parameter.ToString();
                        Wire_right_agc_voltage = robot_response_info[telemetry_id].api_parameters[telemetry_dictionary["wire_right_agc_voltage"]].parameter.ToString();
                        Wire_left_gain = robot_response_info[telemetry_id].api_parameters[telemetry_dictionary["wire_left_gain"]].parameter.ToString();
                        Wire_right_gain = robot_response_info[telemetry_id].api_parameters[telemetry_dictionary["wire_right_gain"]].parameter.ToString();
                        break;
                    }
                }
            }
            catch (Exception exception)
            {
                Server.Manager.Catch_exception(exception, "Handle_telemetry_response_event");
            }
        }
        /// <summary>
        /// Each handled case sets the image and both visibilities together, so a type switch leaves
        /// no visibility from the previous type. The fields shown for each type are the ones the
        /// telemetry handler fills for that type.
        /// </summary>
        private void Handle_selected_robot_change_event(ConnectedRobotChangeEvent selected_robot_change_event)
        {
            // Only RS, RC and RX are handled. RobotType.None or any other value leaves the image
            // and the visibility unchanged.
            switch (selected_robot_change_event.Robot_type)
            {
                case GlobalVariables.RobotType.RS:
                    {
                        Background_image_path = GuiVariables.SYSTEM_VIEW_DEFAULT_PATH + "RS Wire.png";
                        Wire_agc_volltage_visibility = Visibility.Collapsed;
                        Wire_relative_amplitude_visibility = Visibility.Visible;
                        break;
                    }
                case GlobalVariables.RobotType.RC:
                    {
                        Background_image_path = GuiVariables.SYSTEM_VIEW_DEFAULT_PATH + "RC Wire.png";
                        Wire_agc_volltage_visibility = Visibility.Collapsed;
                        Wire_relative_amplitude_visibility = Visibility.Visible;
                        break;
                    }
                case GlobalVariables.RobotType.RX:
                    {
                        Background_image_path = GuiVariables.SYSTEM_VIEW_DEFAULT_PATH + "RX Wire.png";
                        Wire_agc_volltage_visibility = Visibility.Visible;
                        Wire_relative_amplitude_visibility = Visibility.Collapsed;
                        break;
                    }
            }
        }
        /// <summary>
        /// Toggles between "Auto" and GuiVariables.MIN_BORDER_HEIGHT. A null field counts as
        /// non-"Auto" and resets to "Auto".
        /// </summary>
        private void Border_resize(object name)
        {
            if (wire_border_height == "Auto")
                Wire_border_height = GuiVariables.MIN_BORDER_HEIGHT;
            else
                Wire_border_height = "Auto";
        }
    }
}
