/*
 * Three WPF view models feed the mow, rain sensor and remote control info panels, each reached
 * through a lazily created shared Instance. The mow and rain sensor models subscribe to the shared
 * Publisher in their constructors. They route two event kinds through Process_event_core: a
 * connected-robot change picks the background image and which fields are shown, and a telemetry
 * response copies named parameters into bindable string and bool properties. Telemetry lookups
 * resolve a field name to an index with the event's Telemetry_data_dictionary, then read that
 * index in the parameters of the "telemetry" message. All three models toggle their panel height
 * between "Auto" and MIN_BORDER_HEIGHT on a double click.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;
using GalaSoft.MvvmLight.Command;
using Server;
using Server.Events;
using static Server.GlobalVariables;
using static Server.Manager;
using static GUI.GuiVariables;

namespace GUI.View_Models
{
    /// <summary>
    /// This class processes all info that is necessary to be displayed in the mow info GUI
    /// </summary>
    public class MowViewViewModel : ViewModelBase
    {
        /// <summary>
        /// Backing field for the shared instance; volatile so a thread outside the lock reads the
        /// fully constructed object rather than a stale null.
        /// </summary>
        private static volatile MowViewViewModel instance;
        private static readonly object lockObj = new object();

        /// <summary>
        /// Double-checked locking: the unlocked null test keeps later reads cheap, and the second
        /// test inside the lock stops two racing first callers from each building a model. Building
        /// one also subscribes it to the Publisher.
        /// </summary>
        public static MowViewViewModel Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (lockObj)
                    {
                        if (instance == null)
                        {
                            instance = new MowViewViewModel();
                        }
                    }
                }
                return instance;
            }
        }

        #region PROPERTIES

        /// <summary>
        /// Bound to the panel border's double click and runs Border_resize; the command parameter
        /// is accepted but not used.
        /// </summary>
        public RelayCommand<object> Border_double_click_command { get; set; }

        private string mow_border_height;
        /// <summary>
        /// Height of the panel border as a string, so it can hold either "Auto" or
        /// MIN_BORDER_HEIGHT. The getter reports "Auto" while the field is null, so the view never
        /// receives a null height.
        /// </summary>
        public string Mow_border_height
        {
            get
            {
                if (mow_border_height == null) return "Auto";
                else return mow_border_height;
            }
            set
            {
                mow_border_height = value;
                On_property_changed(nameof(Mow_border_height));
            }
        }

        /// <summary>
        /// The string telemetry properties from here on store any value but raise a change notice
        /// only for non-null values, so setting null leaves the view showing the previous text.
        /// </summary>
        private string mow_left_direction;
        public string Mow_left_direction
        {
            get
            {
                return mow_left_direction;
            }
            set
            {
                mow_left_direction = value;
                if (value != null) On_property_changed(nameof(Mow_left_direction));
            }
        }

        private string mow_left_pwm;
        public string Mow_left_pwm
        {
            get
            {
                return mow_left_pwm;
            }
            set
            {
                mow_left_pwm = value;
                if (value != null) On_property_changed(nameof(Mow_left_pwm));
            }
        }

        private string mow_left_current;
        public string Mow_left_current
        {
            get
            {
                return mow_left_current;
            }
            set
            {
                mow_left_current = value;
                if (value != null) On_property_changed(nameof(Mow_left_current));
            }
        }

        private string mow_left_speed;
        public string Mow_left_speed
        {
            get
            {
                return mow_left_speed;
            }
            set
            {
                mow_left_speed = value;
                if (value != null) On_property_changed(nameof(Mow_left_speed));
            }
        }

        private string mow_left_odometer;
        public string Mow_left_odometer
        {
            get
            {
                return mow_left_odometer;
            }
            set
            {
                mow_left_odometer = value;
                if (value != null) On_property_changed(nameof(Mow_left_odometer));
            }
        }

        /// <summary>
        /// Overcurrent flag; the telemetry handler sets it true for any nonzero raw parameter and
        /// false for zero.
        /// </summary>
        private bool mow_left_ovc;
        public bool Mow_left_ovc
        {
            get
            {
                return mow_left_ovc;
            }
            set
            {
                mow_left_ovc = value;
                On_property_changed(nameof(Mow_left_ovc));
            }
        }

        /// <summary>
        /// Unlike the other text properties, this setter notifies even when the value is null. It
        /// is the direction property written for every robot type except RX.
        /// </summary>
        private string mow_right_direction;
        public string Mow_right_direction
        {
            get
            {
                return mow_right_direction;
            }
            set
            {
                mow_right_direction = value;
                On_property_changed(nameof(Mow_right_direction));
            }
        }

        private string mow_right_pwm;
        public string Mow_right_pwm
        {
            get
            {
                return mow_right_pwm;
            }
            set
            {
                mow_right_pwm = value;
                if (value != null) On_property_changed(nameof(Mow_right_pwm));
            }
        }

        private string mow_right_current;
        public string Mow_right_current
        {
            get
            {
                return mow_right_current;
            }
            set
            {
                mow_right_current = value;
                if (value != null) On_property_changed(nameof(Mow_right_current));
            }
        }

        private string mow_right_speed;
        public string Mow_right_speed
        {
            get
            {
                return mow_right_speed;
            }
            set
            {
                mow_right_speed = value;
                if (value != null) On_property_changed(nameof(Mow_right_speed));
            }
        }

        private string mow_right_odometer;
        public string Mow_right_odometer
        {
            get
            {
                return mow_right_odometer;
            }
            set
            {
                mow_right_odometer = value;
                if (value != null) On_property_changed(nameof(Mow_right_odometer));
            }
        }

        private bool mow_right_ovc;
        public bool Mow_right_ovc
        {
            get
            {
                return mow_right_ovc;
            }
            set
            {
                mow_right_ovc = value;
                On_property_changed(nameof(Mow_right_ovc));
            }
        }

        /// <summary>
        /// Enabled or disabled state of the panel; the constructor starts it disabled and the first
        /// telemetry response enables it, with nothing here disabling it again.
        /// </summary>
        private ComponentState mow_state;
        public ComponentState State
        {
            get
            {
                return mow_state;
            }
            set
            {
                mow_state = value;
                On_property_changed(nameof(State));
            }
        }

        /// <summary>
        /// Visibility properties start at the enum default, Visible, until a connected-robot change
        /// event sets them per robot type.
        /// </summary>
        private Visibility mow_direction_visibility;
        public Visibility Mow_direction_visibility
        {
            get
            {
                return mow_direction_visibility;
            }
            set
            {
                mow_direction_visibility = value;
                On_property_changed(nameof(Mow_direction_visibility));
            }
        }

        private Visibility mow_speed_visibility;
        public Visibility Mow_speed_visibility
        {
            get
            {
                return mow_speed_visibility;
            }
            set
            {
                mow_speed_visibility = value;
                On_property_changed(nameof(Mow_speed_visibility));
            }
        }

        private Visibility mow_odometer_visibility;
        public Visibility Mow_odometer_visibility
        {
            get
            {
                return mow_odometer_visibility;
            }
            set
            {
                mow_odometer_visibility = value;
                On_property_changed(nameof(Mow_odometer_visibility));
            }
        }

        /// <summary>
        /// The "left" visibility group covers the second-motor fields that only RS shows; RC and RX
        /// collapse them.
        /// </summary>
        private Visibility mow_direction_left_visibility;
        public Visibility Mow_direction_left_visibility
        {
            get
            {
                return mow_direction_left_visibility;
            }
            set
            {
                mow_direction_left_visibility = value;
                On_property_changed(nameof(Mow_direction_left_visibility));
            }
        }

        private Visibility mow_pwm_left_visibility;
        public Visibility Mow_pwm_left_visibility
        {
            get
            {
                return mow_pwm_left_visibility;
            }
            set
            {
                mow_pwm_left_visibility = value;
                On_property_changed(nameof(Mow_pwm_left_visibility));
            }
        }

        private Visibility mow_current_left_visibility;
        public Visibility Mow_current_left_visibility
        {
            get
            {
                return mow_current_left_visibility;
            }
            set
            {
                mow_current_left_visibility = value;
                On_property_changed(nameof(Mow_current_left_visibility));
            }
        }

        private Visibility mow_speed_left_visibility;
        public Visibility Mow_speed_left_visibility
        {
            get
            {
                return mow_speed_left_visibility;
            }
            set
            {
                mow_speed_left_visibility = value;
                On_property_changed(nameof(Mow_speed_left_visibility));
            }
        }

        private Visibility mow_odometer_left_visibility;
        public Visibility Mow_odometer_left_visibility
        {
            get
            {
                return mow_odometer_left_visibility;
            }
            set
            {
                mow_odometer_left_visibility = value;
                On_property_changed(nameof(Mow_odometer_left_visibility));
            }
        }

        private Visibility mow_ovc_left_visibility;
        public Visibility Mow_ovc_left_visibility
        {
            get
            {
                return mow_ovc_left_visibility;
            }
            set
            {
                mow_ovc_left_visibility = value;
                On_property_changed(nameof(Mow_ovc_left_visibility));
            }
        }

        /// <summary>
        /// Image shown behind the panel. A null value is stored but raises no change notice, so the
        /// view keeps the previous image.
        /// </summary>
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
                if (value != null) On_property_changed(nameof(Background_image_path));
            }
        }

        /// <summary>
        /// The background layout fields are static, so every instance of this class shares one
        /// value even though each setter notifies only its own listeners.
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
                On_property_changed(nameof(Grid_default_background_image_alignment_x));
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
                On_property_changed(nameof(Grid_default_background_image_alignment_y));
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
                On_property_changed(nameof(Grid_default_background_image_stretch));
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
                On_property_changed(nameof(Grid_default_background_image_tile_mode));
            }
        }

        /// <summary>
        /// Starts at GRID_DEFAULT_BACKGROUND_IMAGE_OPACITY from the constructor and is not changed
        /// elsewhere in this class.
        /// </summary>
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
                On_property_changed(nameof(Grid_default_background_image_opacity));
            }
        }

        /// <summary>
        /// Horizontal alignment of the panel text; RS centres it, while RC and RX left-align it.
        /// </summary>
        private HorizontalAlignment text_horizontal_aligment;
        public HorizontalAlignment Text_horizontal_aligment
        {
            get
            {
                return text_horizontal_aligment;
            }
            set
            {
                text_horizontal_aligment = value;
                On_property_changed(nameof(Text_horizontal_aligment));
            }
        }

        #endregion

        /// <summary>
        /// The constructor's defaults match the RS layout (RS image, image on the left, centred
        /// text) until a robot change event arrives. The visibility properties are left at Visible.
        /// </summary>
        public MowViewViewModel()
        {
            // Subscribes before the other fields are set. The Publisher keeps a reference to this
            // model for as long as the subscription lasts, and nothing here removes the handler.
            Publisher.Instance.Raise_custom_event += Process_event_core;
            State = ComponentState.disable;
            // The border height field must be "Auto" after construction, because Border_resize
            // compares the field, not the property, with "Auto".
            Border_double_click_command = new RelayCommand<object>(Border_resize);
            Background_image_path = SYSTEM_VIEW_DEFAULT_PATH + "RS Mow.png";
            Grid_default_background_image_alignment_x = AlignmentX.Left;
            Grid_default_background_image_alignment_y = AlignmentY.Bottom;
            Grid_default_background_image_stretch = Stretch.None;
            Grid_default_background_image_tile_mode = TileMode.Tile;
            Grid_default_background_image_opacity = GRID_DEFAULT_BACKGROUND_IMAGE_OPACITY;
            Mow_border_height = "Auto";
            Text_horizontal_aligment = HorizontalAlignment.Center;
        }

        /// <summary>
        /// Dispatches by the runtime type of the event argument; event types other than the two
        /// checked are ignored.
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
        /// Reconfigures the panel for the robot type carried by the event. The telemetry handler
        /// reads the global Connected_robot_type instead, so the two can differ if that global is
        /// set elsewhere.
        /// </summary>
        private void Handle_selected_robot_change_event(ConnectedRobotChangeEvent selected_robot_change_event)
        {
            switch (selected_robot_change_event.Robot_type)
            {
                // RS has two mow motors, so every field is shown, the RS image sits on the left
                // and the text is centred.
                case RobotType.RS:
                    Grid_default_background_image_alignment_x = AlignmentX.Left;
                    Background_image_path = SYSTEM_VIEW_DEFAULT_PATH + "RS Mow.png";
                    Text_horizontal_aligment = HorizontalAlignment.Center;
                    Mow_direction_visibility = Visibility.Visible;
                    Mow_speed_visibility = Visibility.Visible;
                    Mow_odometer_visibility = Visibility.Visible;
                    Mow_direction_left_visibility = Visibility.Visible;
                    Mow_pwm_left_visibility = Visibility.Visible;
                    Mow_current_left_visibility = Visibility.Visible;
                    Mow_speed_left_visibility = Visibility.Visible;
                    Mow_odometer_left_visibility = Visibility.Visible;
                    Mow_ovc_left_visibility = Visibility.Visible;
                    break;
                // RC has one mow motor, whose values the telemetry handler writes into the
                // right-side properties. The left-side group is collapsed while the shared
                // direction, speed and odometer rows stay visible.
                case RobotType.RC:
                    Grid_default_background_image_alignment_x = AlignmentX.Center;
                    Background_image_path = SYSTEM_VIEW_DEFAULT_PATH + "RC Mow.png";
                    Text_horizontal_aligment = HorizontalAlignment.Left;
                    Mow_direction_visibility = Visibility.Visible;
                    Mow_speed_visibility = Visibility.Visible;
                    Mow_odometer_visibility = Visibility.Visible;
                    Mow_direction_left_visibility = Visibility.Collapsed;
                    Mow_pwm_left_visibility = Visibility.Collapsed;
                    Mow_current_left_visibility = Visibility.Collapsed;
                    Mow_speed_left_visibility = Visibility.Collapsed;
                    Mow_odometer_left_visibility = Visibility.Collapsed;
                    Mow_ovc_left_visibility = Visibility.Collapsed;
                    break;
                // RX only reports PWM, current and overcurrent, so direction, speed and odometer
                // are collapsed along with the whole left-side group.
                case RobotType.RX:
                    Grid_default_background_image_alignment_x = AlignmentX.Center;
                    Background_image_path = SYSTEM_VIEW_DEFAULT_PATH + "RX Mow.png";
                    Text_horizontal_aligment = HorizontalAlignment.Left;
                    Mow_direction_visibility = Visibility.Collapsed;
                    Mow_speed_visibility = Visibility.Collapsed;
                    Mow_odometer_visibility = Visibility.Collapsed;
                    Mow_direction_left_visibility = Visibility.Collapsed;
                    Mow_pwm_left_visibility = Visibility.Collapsed;
                    Mow_current_left_visibility = Visibility.Collapsed;
                    Mow_speed_left_visibility = Visibility.Collapsed;
                    Mow_odometer_left_visibility = Visibility.Collapsed;
                    Mow_ovc_left_visibility = Visibility.Collapsed;
                    break;
                // For None the previous layout, image and visibilities are kept unchanged.
                case RobotType.None:
                    break;
            }
        }

        /// <summary>
        /// Copies one telemetry response into the mow properties for the connected robot type. Any
        /// failure, such as a name missing from the dictionary or an index out of range, goes to
        /// Catch_exception. Properties assigned before the failure keep their new values, and the
        /// rest keep their old ones.
        /// </summary>
        public void Handle_telemetry_response_event(TelemetryResponseEvent telemetry_response_event)
        {
            try
            {
                // Copies Response_info into a new collection so the indexing below works on this
                // snapshot; a null Response_info throws and ends in the catch.
                ObservableCollection<ResponseInfoType> response_info = new ObservableCollection<ResponseInfoType>(telemetry_response_event.Response_info);
                // Gets the position of the "telemetry" message within the response list; the same
                // index selects its entry in response_info.
                int telemetry_id = Get_robot_api_message_id("telemetry");
                // Maps each telemetry field name to its position in api_parameters. For example,
                // if "mow_pwm" maps to 7, the code reads parameters[7].parameter.
                Dictionary<string, int> telemetry_dictionary = telemetry_response_event.Telemetry_data_dictionary;
                var parameters = response_info[telemetry_id].api_parameters;

                // Set before any value is read, so the panel is enabled even when the reads below
                // throw or, for RobotType.None, when no case matches.
                State = ComponentState.enable;

                // Switches on the globally connected robot type rather than on data in the event,
                // so the field names looked up must match that robot's telemetry layout.
                switch (Connected_robot_type)
                {
                    case RobotType.RS:
                        // Direction, current and speed go through GlobalFunctions converters for
                        // display, while PWM and odometer ticks are shown as their raw numbers.
                        Mow_left_direction = GlobalFunctions.Convert_robot_mow_direction_to_string(parameters[telemetry_dictionary["mow_left_direction"]].parameter);
                        Mow_left_pwm = parameters[telemetry_dictionary["mow_left_pwm"]].parameter.ToString();
                        Mow_left_current = GlobalFunctions.Convert_robot_current_to_string(parameters[telemetry_dictionary["mow_left_current"]].parameter);
                        Mow_left_speed = GlobalFunctions.Convert_robot_speed_to_string(parameters[telemetry_dictionary["mow_left_speed"]].parameter);
                        Mow_left_odometer = parameters[telemetry_dictionary["mow_left_odometer_ticks"]].parameter.ToString();
                        // A raw overcurrent value of 0 gives false and any other value gives true.
                        Mow_left_ovc = parameters[telemetry_dictionary["mow_left_overcurrent"]].parameter != 0;
                        Mow_right_direction = GlobalFunctions.Convert_robot_mow_direction_to_string(parameters[telemetry_dictionary["mow_right_direction"]].parameter);
                        Mow_right_pwm = parameters[telemetry_dictionary["mow_right_pwm"]].parameter.ToString();
                        Mow_right_current = GlobalFunctions.Convert_robot_current_to_string(parameters[telemetry_dictionary["mow_right_current"]].parameter);
                        Mow_right_speed = GlobalFunctions.Convert_robot_speed_to_string(parameters[telemetry_dictionary["mow_right_speed"]].parameter);
                        Mow_right_odometer = parameters[telemetry_dictionary["mow_right_odometer_ticks"]].parameter.ToString();
                        Mow_right_ovc = parameters[telemetry_dictionary["mow_right_overcurrent"]].parameter != 0;
                        break;
                    // RC reports one mow motor under names without a side, and its values go into
                    // the right-side properties. The left-side properties keep whatever they last
                    // held, which the RC layout collapses.
                    case RobotType.RC:
                        Mow_right_direction = GlobalFunctions.Convert_robot_mow_direction_to_string(parameters[telemetry_dictionary["mow_direction"]].parameter);
                        Mow_right_pwm = parameters[telemetry_dictionary["mow_pwm"]].parameter.ToString();
                        Mow_right_current = GlobalFunctions.Convert_robot_current_to_string(parameters[telemetry_dictionary["mow_current"]].parameter);
                        Mow_right_speed = GlobalFunctions.Convert_robot_speed_to_string(parameters[telemetry_dictionary["mow_speed"]].parameter);
                        Mow_right_odometer = parameters[telemetry_dictionary["mow_odometer_ticks"]].parameter.ToString();
                        Mow_right_ovc = parameters[telemetry_dictionary["mow_overcurrent"]].parameter != 0;
                        break;
                    // RX has no direction, speed or odometer fields, so only PWM, current and
                    // overcurrent are updated.
                    case RobotType.RX:
                        Mow_right_pwm = parameters[telemetry_dictionary["mow_pwm"]].parameter.ToString();
                        Mow_right_current = GlobalFunctions.Convert_robot_current_to_string(parameters[telemetry_dictionary["mow_current"]].parameter);
                        Mow_right_ovc = parameters[telemetry_dictionary["mow_overcurrent"]].parameter != 0;
                        break;
                }
            }
            catch (Exception ex)
            {
                // The method name is passed as context for Catch_exception; the exception is not
                // rethrown, so the Publisher's event dispatch continues.
                Catch_exception(ex, "Handle_telemetry_response_event");
            }
        }

        /// <summary>
        /// Toggles the panel between full height and the collapsed MIN_BORDER_HEIGHT. It tests the
        /// backing field, so a null field, which the getter shows as "Auto", would be set to "Auto"
        /// rather than collapsed.
        /// </summary>
        private void Border_resize(object name)
        {
            // Example: the field is "Auto" after construction, so the first double click sets
            // MIN_BORDER_HEIGHT and the second restores "Auto".
            if (mow_border_height == "Auto") Mow_border_height = MIN_BORDER_HEIGHT;
            else Mow_border_height = "Auto";
        }
    }
    /// <summary>
    /// This class processes all info that is necessary to be displayed in the rain sensor info GUI
    /// </summary>
    public class RainSensorViewModel : ViewModelBase
    {
        /// <summary>
        /// Volatile backing field for the shared instance, read without the lock in Instance.
        /// </summary>
        private static volatile RainSensorViewModel instance;
        private static readonly object lockObj = new object();

        /// <summary>
        /// Same double-checked creation as the mow model; the first access builds the model and
        /// subscribes it to the Publisher.
        /// </summary>
        public static RainSensorViewModel Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (lockObj)
                    {
                        if (instance == null)
                        {
                            instance = new RainSensorViewModel();
                        }
                    }
                }
                return instance;
            }
        }

        #region PROPERTIES

        /// <summary>
        /// Runs Border_resize on a double click of the rain sensor panel border; the parameter is
        /// ignored.
        /// </summary>
        public RelayCommand<object> Border_double_click_command { get; set; }

        private string rain_sensor_border_height;
        /// <summary>
        /// The getter substitutes "Auto" for a null field, while Border_resize compares the field
        /// itself.
        /// </summary>
        public string Rain_sensor_border_height
        {
            get
            {
                if (rain_sensor_border_height == null) return "Auto";
                else return rain_sensor_border_height;
            }
            set
            {
                rain_sensor_border_height = value;
                On_property_changed(nameof(Rain_sensor_border_height));
            }
        }

        /// <summary>
        /// Rain reading text; like the mow values, a null assignment is stored but raises no change
        /// notice.
        /// </summary>
        private string rain_sensor_reading;
        public string Rain_sensor_reading
        {
            get
            {
                return rain_sensor_reading;
            }
            set
            {
                rain_sensor_reading = value;
                if (value != null) On_property_changed(nameof(Rain_sensor_reading));
            }
        }

        /// <summary>
        /// Starts disabled in the constructor and becomes enabled on the first telemetry response,
        /// including responses from RX, which has no reading.
        /// </summary>
        private ComponentState rain_sensor_state;
        public ComponentState State
        {
            get
            {
                return rain_sensor_state;
            }
            set
            {
                rain_sensor_state = value;
                On_property_changed(nameof(State));
            }
        }

        /// <summary>
        /// Only the robot change handler and the constructor set this path; RX and None leave the
        /// image that was last set.
        /// </summary>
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
                if (value != null) On_property_changed(nameof(Background_image_path));
            }
        }

        /// <summary>
        /// Static like the mow model's layout fields, so all instances of this class share these
        /// values.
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
                On_property_changed(nameof(Grid_default_background_image_alignment_x));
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
                On_property_changed(nameof(Grid_default_background_image_alignment_y));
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
                On_property_changed(nameof(Grid_default_background_image_stretch));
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
                On_property_changed(nameof(Grid_default_background_image_tile_mode));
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
                On_property_changed(nameof(Grid_default_background_image_opacity));
            }
        }

        #endregion

        /// <summary>
        /// Defaults match the RS rain panel. Unlike the mow panel, the image is centred
        /// horizontally here.
        /// </summary>
        public RainSensorViewModel()
        {
            // Subscribes to the shared Publisher; both telemetry responses and robot changes then
            // reach Process_event_core.
            Publisher.Instance.Raise_custom_event += Process_event_core;
            Border_double_click_command = new RelayCommand<object>(Border_resize);
            State = ComponentState.disable;
            Background_image_path = SYSTEM_VIEW_DEFAULT_PATH + "RS Rain.png";
            Grid_default_background_image_alignment_x = AlignmentX.Center;
            Grid_default_background_image_alignment_y = AlignmentY.Bottom;
            Grid_default_background_image_stretch = Stretch.None;
            Grid_default_background_image_tile_mode = TileMode.Tile;
            Grid_default_background_image_opacity = GRID_DEFAULT_BACKGROUND_IMAGE_OPACITY;
            // Sets the field to "Auto" so the first double click collapses the panel.
            Rain_sensor_border_height = "Auto";
        }

        /// <summary>
        /// Routes the two handled event types and ignores all others.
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
        /// Reads the "humidity_reading" telemetry field into Rain_sensor_reading for RS and RC.
        /// Errors from missing names or bad indices go to Catch_exception, after State has already
        /// been set to enabled.
        /// </summary>
        public void Handle_telemetry_response_event(TelemetryResponseEvent telemetry_response_event)
        {
            try
            {
                // Snapshot of the response list; the telemetry entry is picked from it by message
                // id below.
                ObservableCollection<ResponseInfoType> response_info = new ObservableCollection<ResponseInfoType>(telemetry_response_event.Response_info);
                // Position of the "telemetry" message, used as the index into response_info.
                int telemetry_id = Get_robot_api_message_id("telemetry");
                Dictionary<string, int> telemetry_dictionary = telemetry_response_event.Telemetry_data_dictionary;

                // Enabled before the reading is attempted, so a failed or skipped read still
                // leaves the panel enabled.
                State = ComponentState.enable;

                // Chooses by the global Connected_robot_type, not by the event, as the mow model
                // does.
                switch (Connected_robot_type)
                {
                    case RobotType.RS:
                        // The raw humidity value is shown unconverted, with no unit or scaling
                        // applied.
                        Rain_sensor_reading = response_info[telemetry_id].api_parameters[telemetry_dictionary["humidity_reading"]].parameter.ToString();
                        break;
                    case RobotType.RC:
                        Rain_sensor_reading = response_info[telemetry_id].api_parameters[telemetry_dictionary["humidity_reading"]].parameter.ToString();
                        break;
                    // RX has no rain reading here, so the previous text stays on display.
                    case RobotType.RX:
                        break;
                }
            }
            catch (Exception ex)
            {
                // The failure is handed to Catch_exception with this method's name and not
                // rethrown.
                Catch_exception(ex, "Handle_telemetry_response_event");
            }
        }

        /// <summary>
        /// Swaps the rain panel image by robot type from the event. RX is an explicit no-op, and
        /// None matches no case, so both keep the current image.
        /// </summary>
        private void Handle_selected_robot_change_event(ConnectedRobotChangeEvent selected_robot_change_event)
        {
            switch (selected_robot_change_event.Robot_type)
            {
                case RobotType.RS:
                    Background_image_path = SYSTEM_VIEW_DEFAULT_PATH + "RS Rain.png";
                    break;
                case RobotType.RC:
                    Background_image_path = SYSTEM_VIEW_DEFAULT_PATH + "RC Rain.png";
                    break;
                case RobotType.RX:
                    break;
            }
        }

        /// <summary>
        /// Toggles between MIN_BORDER_HEIGHT and "Auto" by comparing the backing field, as in the
        /// mow model.
        /// </summary>
        private void Border_resize(object name)
        {
            if (rain_sensor_border_height == "Auto") Rain_sensor_border_height = MIN_BORDER_HEIGHT;
            else Rain_sensor_border_height = "Auto";
        }
    }
    /// <summary>
    /// This class processes all info that is necessary to be displayed in the remote control info GUI
    /// </summary>
    public class RemoteControlViewModel : ViewModelBase
    {
        /// <summary>
        /// Volatile backing field for the lazily created instance.
        /// </summary>
        private static volatile RemoteControlViewModel instance;
        private static readonly object lockObj = new object();

        /// <summary>
        /// Double-checked creation; this model subscribes to no events, so building it only sets
        /// fixed defaults.
        /// </summary>
        public static RemoteControlViewModel Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (lockObj)
                    {
                        if (instance == null)
                        {
                            instance = new RemoteControlViewModel();
                        }
                    }
                }
                return instance;
            }
        }

        #region PROPERTIES

        /// <summary>
        /// Double click on the remote control border runs Border_resize; the argument is unused.
        /// </summary>
        public RelayCommand<object> Border_double_click_command { get; set; }

        private string remote_control_border_height;
        /// <summary>
        /// Reports "Auto" while the field is null; the constructor sets the field to "Auto"
        /// explicitly.
        /// </summary>
        public string Remote_control_border_height
        {
            get
            {
                if (remote_control_border_height == null) return "Auto";
                else return remote_control_border_height;
            }
            set
            {
                remote_control_border_height = value;
                On_property_changed(nameof(Remote_control_border_height));
            }
        }

        /// <summary>
        /// Set only once in the constructor, to a fixed icon path rather than a
        /// SYSTEM_VIEW_DEFAULT_PATH image, since no robot change event reaches this model.
        /// </summary>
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
                if (value != null) On_property_changed(nameof(Background_image_path));
            }
        }

        /// <summary>
        /// Static layout fields shared by all instances of this class; the constructor sets every
        /// one of them.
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
                On_property_changed(nameof(Grid_default_background_image_alignment_x));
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
                On_property_changed(nameof(Grid_default_background_image_alignment_y));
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
                On_property_changed(nameof(Grid_default_background_image_stretch));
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
                On_property_changed(nameof(Grid_default_background_image_tile_mode));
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
                On_property_changed(nameof(Grid_default_background_image_opacity));
            }
        }

        #endregion

        /// <summary>
        /// Has no Publisher subscription and no State property, so the panel's content does not
        /// change with telemetry or with the connected robot.
        /// </summary>
        public RemoteControlViewModel()
        {
            Border_double_click_command = new RelayCommand<object>(Border_resize);
            Background_image_path = "/Icons/Remote Control.png";
            Grid_default_background_image_alignment_x = AlignmentX.Left;
            Grid_default_background_image_alignment_y = AlignmentY.Bottom;
            Grid_default_background_image_stretch = Stretch.None;
            Grid_default_background_image_tile_mode = TileMode.Tile;
            Grid_default_background_image_opacity = GRID_DEFAULT_BACKGROUND_IMAGE_OPACITY;
            // Gives the field "Auto" so Border_resize sees it and the first double click collapses
            // the panel.
            Remote_control_border_height = "Auto";
        }

        /// <summary>
        /// Same height toggle as the other panels, driven by the backing field.
        /// </summary>
        private void Border_resize(object name)
        {
            // Example: "Auto" becomes MIN_BORDER_HEIGHT, and any other value, including null,
            // becomes "Auto".
            if (remote_control_border_height == "Auto") Remote_control_border_height = MIN_BORDER_HEIGHT;
            else Remote_control_border_height = "Auto";
        }
    }
}
