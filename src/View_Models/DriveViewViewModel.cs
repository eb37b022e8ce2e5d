/*
 * Holds the display state of a robot's drive panel in a lazily created shared view model that the
 * XAML binds to. The constructor subscribes to the publisher's custom event, and
 * Process_event_core sends telemetry responses and connected-robot changes to their handlers. The
 * telemetry handler looks up each drive reading by name in the event's map, formats it into string
 * and bool properties, and works out the panel State from the PWM and overcurrent values. A robot
 * change swaps the background picture, and a double-click command toggles the border height
 * between Auto and a minimum height.
 */
using GalaSoft.MvvmLight;
using Server;
using Server.Events;
using static Server.GlobalVariables;
using System;
using System.Windows.Media;

namespace GUI.View_Models
{
    public class DriveViewViewModel : ViewModelBase
    {
        // Declare private variables that will be used by public getter and setter methods.
        private static volatile DriveViewViewModel instance;
        /// <summary>
        /// Single lock object shared by every caller of Instance, used only while creating the
        /// instance.
        /// </summary>
        private static readonly object lockObj = new object();
        
        /// <summary>
        /// Starts as disable from the constructor. Telemetry later sets only enable or error, so
        /// this code never returns it to disable.
        /// </summary>
        private GuiVariables.ComponentState drive_state;

        /// <summary>
        /// Null means the height was never set, and the getter then reports Auto.
        /// </summary>
        private string drive_border_height;
        private string drive_heading_direction;
        private string drive_distance;
        private string drive_left_direction;
        private string drive_left_pwm;
        private string drive_left_current;
        private string drive_left_speed;
        private string drive_left_odometer;
        /// <summary>
        /// True when telemetry reports a nonzero left overcurrent parameter. The right-hand field
        /// below works the same way.
        /// </summary>
        private bool drive_left_ovc;
        private string drive_right_direction;
        private string drive_right_pwm;
        private string drive_right_current;
        private string drive_right_speed;
        private string drive_right_odometer;
        private bool drive_right_ovc;

        // Declare default variables to use later
        private string background_image_path;
        /// <summary>
        /// These are static, so one set of background settings is shared by every instance even
        /// though the properties that write them are instance members.
        /// </summary>
        static AlignmentX grid_default_background_image_alignment_x;
        static AlignmentY grid_default_background_image_alignment_y;
        static Stretch grid_default_background_image_stretch;
        static TileMode grid_default_background_tile_mode;
        static double grid_default_background_opacity;

        // --- Properties --- 
        // [Purpose]    To get public access to class level variable instances of this data model,
        //              which will be bound to by the xaml through DataContext.
        // [Callers]    Entire program. Anyone can access those variables.
        public static DriveViewViewModel Instance
        {
            // The first call creates the instance. The outer check skips the lock once the
            // instance exists. The inner check under the lock stops two threads that both passed
            // the outer check from each constructing one.
            get
            {
                if (instance == null)
                {
                    lock (lockObj)
                    {
                        if (instance == null)
                        {
                            instance = new DriveViewViewModel();
                        }
                    }
                }

                return instance;
            }
        }

        /// <summary>
        /// Bound to a double-click on the drive border. The constructor wires it to Border_resize,
        /// which ignores the command parameter.
        /// </summary>
        public GalaSoft.MvvmLight.Command.RelayCommand<object> Border_double_click_command { get; set; }

        public string Drive_border_height
        {
            get
            {
                // A null field stands for the default, so bindings get Auto rather than null.
                if (drive_border_height == null)
                {
                    return "Auto";
                }
                return drive_border_height;
            }
            set
            {
                this.drive_border_height = value;
                this.On_property_changed("Drive_border_height");
            }
        }

        /// <summary>
        /// Holds text already formatted by GlobalFunctions in the telemetry handler, not the raw
        /// angle.
        /// </summary>
        public string Drive_heading_direction
        {
            get
            {
                return drive_heading_direction;
            }
            set
            {
                drive_heading_direction = value;
                // A null value is still stored but raises no change notification. The other string
                // setters below follow the same rule.
                if (value != null)
                {
                    this.On_property_changed("Drive_heading_direction");
                }
            }
        }

        public string Drive_distance
        {
            get
            {
                return drive_distance;
            }
            set
            {
                drive_distance = value;
                if (value != null)
                {
                    this.On_property_changed("Drive_distance");
                }
            }
        }

        public string Drive_left_direction
        {
            get
            {
                return drive_left_direction;
            }
            set
            {
                drive_left_direction = value;
                if (value != null)
                {
                    this.On_property_changed("Drive_left_direction");
                }
            }
        }

        public string Drive_left_pwm
        {
            get
            {
                return drive_left_pwm;
            }
            set
            {
                drive_left_pwm = value;
                if (value != null)
                {
                    this.On_property_changed("Drive_left_pwm");
                }
            }
        }

        public string Drive_left_current
        {
            get
            {
                return drive_left_current;
            }
            set
            {
                drive_left_current = value;
                if (value != null)
                {
                    this.On_property_changed("Drive_left_current");
                }
            }
        }

        public string Drive_left_speed
        {
            get
            {
                return drive_left_speed;
            }
            set
            {
                drive_left_speed = value;
                if (value != null)
                {
                    this.On_property_changed("Drive_left_speed");
                }
            }
        }

        public string Drive_left_odometer
        {
            get
            {
                return drive_left_odometer;
            }
            set
            {
                drive_left_odometer = value;
                if (value != null)
                {
                    this.On_property_changed("Drive_left_odometer");
                }
            }
        }

        /// <summary>
        /// Unlike the string setters, this bool setter notifies on every assignment, including
        /// null-free repeats of the same value.
        /// </summary>
        public bool Drive_left_ovc
        {
            get
            {
                return drive_left_ovc;
            }
            set
            {
                drive_left_ovc = value;
                this.On_property_changed("Drive_left_ovc");
            }
        }

        public string Drive_right_direction
        {
            get
            {
                return drive_right_direction;
            }
            set
            {
                drive_right_direction = value;
                if (value != null)
                {
                    this.On_property_changed("Drive_right_direction");
                }
            }
        }

        public string Drive_right_pwm
        {
            get
            {
                return drive_right_pwm;
            }
            set
            {
                drive_right_pwm = value;
                if (value != null)
                {
                    this.On_property_changed("Drive_right_pwm");
                }
            }
        }

        public string Drive_right_current
        {
            get
            {
                return drive_right_current;
            }
            set
            {
                drive_right_current = value;
                if (value != null)
                {
                    this.On_property_changed("Drive_right_current");
                }
            }
        }

        public string Drive_right_speed
        {
            get
            {
                return drive_right_speed;
            }
            set
            {
                drive_right_speed = value;
                if (value != null)
                {
                    this.On_property_changed("Drive_right_speed");
                }
            }
        }

        public string Drive_right_odometer
        {
            get
            {
                return drive_right_odometer;
            }
            set
            {
                drive_right_odometer = value;
                if (value != null)
                {
                    this.On_property_changed("Drive_right_odometer");
                }
            }
        }

        public bool Drive_right_ovc
        {
            get
            {
                return drive_right_ovc;
            }
            set
            {
                drive_right_ovc = value;
                this.On_property_changed("Drive_right_ovc");
            }
        }

        public GuiVariables.ComponentState State
        {
            get
            {
                return drive_state;
            }
            set
            {
                drive_state = value;

                // [Remark]     Update and notify the bound control elements & value converters.
                this.On_property_changed("State");
            }
        }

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
                    this.On_property_changed("Background_image_path");
                }
            }
        }

        /// <summary>
        /// Each of these five setters writes a static field, so a change made through one instance
        /// shows in every instance's getter. Notification is raised only on the instance that was
        /// set.
        /// </summary>
        public AlignmentX Grid_default_background_image_alignment_x
        {
            get
            {
                return grid_default_background_image_alignment_x;
            }
            set
            {
                grid_default_background_image_alignment_x = value;
                this.On_property_changed("Grid_default_background_image_alignment_x");
            }
        }

        public AlignmentY Grid_default_background_image_alignment_y
        {
            get
            {
                return grid_default_background_image_alignment_y;
            }
            set
            {
                grid_default_background_image_alignment_y = value;
                this.On_property_changed("Grid_default_background_image_alignment_y");
            }
        }

        public Stretch Grid_default_background_image_stretch
        {
            get
            {
                return grid_default_background_image_stretch;
            }
            set
            {
                grid_default_background_image_stretch = value;
                this.On_property_changed("Grid_default_background_image_stretch");
            }
        }

        public TileMode Grid_default_background_image_tile_mode
        {
            get
            {
                return grid_default_background_tile_mode;
            }
            set
            {
                grid_default_background_tile_mode = value;
                this.On_property_changed("Grid_default_background_image_tile_mode");
            }
        }

        public double Grid_default_background_image_opacity
        {
            get
            {
                return grid_default_background_opacity;
            }
            set
            {
                grid_default_background_opacity = value;
                this.On_property_changed("Grid_default_background_image_opacity");
            }
        }

        // [Purpose] To encapsulate all initialization procedures.
        public DriveViewViewModel()
        {
            // [Implementation] Start by subscribe to events popped out by other components or methods.
            Publisher.Instance.Raise_custom_event += new EventHandler<BaseEventArgs>(Process_event_core);

            // [Implementation] Initiate individual variables.
            this.State = GuiVariables.ComponentState.disable;
            // RelayCommand<object> passes whatever the binding supplies as the parameter to
            // Border_resize.
            this.Border_double_click_command = new GalaSoft.MvvmLight.Command.RelayCommand<object>(this.Border_resize);

            // The file name is appended to SYSTEM_VIEW_DEFAULT_PATH as is, with no separator
            // added. The RS picture stays the default until a robot change event picks another.
            this.Background_image_path = GuiVariables.SYSTEM_VIEW_DEFAULT_PATH + @"RS Drive.png";
            this.Grid_default_background_image_alignment_x = AlignmentX.Right;
            this.Grid_default_background_image_alignment_y = AlignmentY.Bottom;
            this.Grid_default_background_image_stretch = Stretch.None;
            this.Grid_default_background_image_tile_mode = TileMode.Tile;
            // Opacity comes from a GuiVariables constant. Of these background settings, only the
            // horizontal alignment and the image path are rewritten later, by robot change events.
            this.Grid_default_background_image_opacity = GuiVariables.GRID_DEFAULT_BACKGROUND_IMAGE_OPACITY;

            // Set through the property so the field holds Auto from the start, which is the value
            // the first Border_resize compares against.
            this.Drive_border_height = @"Auto";
        }

        // --- Event Handling Methods ---
        private void Process_event_core(object sender, BaseEventArgs event_to_process)
        {
            // [Implementation] Handle event according to its type.
            if (event_to_process is TelemetryResponseEvent)
            {
                // The as cast cannot give null here because the is test has already matched. Event
                // types other than these two are ignored.
                Handle_telemetry_response_event(event_to_process as TelemetryResponseEvent);
            }
            else if (event_to_process is ConnectedRobotChangeEvent)
            {
                // Only the Robot_type of the change event is read.
                Handle_selected_robot_change_event(event_to_process as ConnectedRobotChangeEvent);
            }
        }

        /// <summary>
        /// Only RS, RC and RX are handled. Any other robot type leaves the picture and alignment as
        /// they were. Each handled case sets the alignment to Right, the same value the constructor
        /// uses.
        /// </summary>
        private void Handle_selected_robot_change_event(ConnectedRobotChangeEvent selected_robot_change_event)
        {
            // [Implementation] Background image for each robot type.
            switch (selected_robot_change_event.Robot_type)
            {
                case RobotType.RS:
                    {
                        this.Grid_default_background_image_alignment_x = AlignmentX.Right;
                        this.Background_image_path = GuiVariables.SYSTEM_VIEW_DEFAULT_PATH + @"RS Drive.png";
                        break;
                    }
                case RobotType.RC:
                    {
                        this.Grid_default_background_image_alignment_x = AlignmentX.Right;
                        this.Background_image_path = GuiVariables.SYSTEM_VIEW_DEFAULT_PATH + @"RC Drive.png";
                        break;
                    }
                case RobotType.RX:
                    {
                        this.Grid_default_background_image_alignment_x = AlignmentX.Right;
                        this.Background_image_path = GuiVariables.SYSTEM_VIEW_DEFAULT_PATH + @"RX Drive.png";
                        break;
                    }
            }
        }

        // [Purpose] To transmit data in the received event to appropriate variables.
        // [Callers] Process_event_core
        public void Handle_telemetry_response_event(TelemetryResponseEvent telemetry_response_event)
        {
            // Any exception raised during the lookups goes to Manager.Catch_exception. Properties
            // assigned before the failing line keep their new values, and State keeps its previous
            // value because it is set last.
            try
            {
                // statistic telemetry list to use api para directly
                var response_info = new System.Collections.ObjectModel.ObservableCollection<ResponseInfoType>(telemetry_response_event.Response_info);
                // Position of the telemetry entry within the response list. Every reading below is
                // taken from that one entry's api_parameters.
                var telemetry_message_id = Manager.Get_robot_api_message_id("telemetry");

                // Maps each reading name to its position in api_parameters. If a name is absent
                // and the lookup throws, the catch block ends the update early.
                var telemetry_data_dictionary = telemetry_response_event.Telemetry_data_dictionary;

                // Heading, distance, direction, PWM and current go through GlobalFunctions
                // formatters, while speed and odometer below use plain ToString with no
                // conversion.
                this.Drive_heading_direction = GlobalFunctions.Convert_robot_angle_to_string(response_info[telemetry_message_id].api_parameters[telemetry_data_dictionary["robot_heading_direction"]].parameter);
                this.Drive_distance = GlobalFunctions.Convert_robot_distance_to_string(response_info[telemetry_message_id].api_parameters[telemetry_data_dictionary["robot_drive_distance"]].parameter);

                this.Drive_left_direction = GlobalFunctions.Convert_robot_drive_direction_to_string(response_info[telemetry_message_id].api_parameters[telemetry_data_dictionary["drive_left_direction"]].parameter);
                this.Drive_left_pwm = GlobalFunctions.Convert_robot_pwm_to_string(response_info[telemetry_message_id].api_parameters[telemetry_data_dictionary["drive_left_pwm"]].parameter);
                this.Drive_left_current = GlobalFunctions.Convert_robot_current_to_string(response_info[telemetry_message_id].api_parameters[telemetry_data_dictionary["drive_left_current"]].parameter);
                this.Drive_left_speed = response_info[telemetry_message_id].api_parameters[telemetry_data_dictionary["drive_left_speed"]].parameter.ToString();
                this.Drive_left_odometer = response_info[telemetry_message_id].api_parameters[telemetry_data_dictionary["drive_left_odometer_ticks"]].parameter.ToString();
                // Any nonzero overcurrent parameter counts as true. For example, 0 gives false,
                // while 1 or 255 gives true.
                this.Drive_left_ovc = response_info[telemetry_message_id].api_parameters[telemetry_data_dictionary["drive_left_overcurrent"]].parameter == 0 ? false : true;

                this.Drive_right_direction = GlobalFunctions.Convert_robot_drive_direction_to_string(response_info[telemetry_message_id].api_parameters[telemetry_data_dictionary["drive_right_direction"]].parameter);
                this.Drive_right_pwm = GlobalFunctions.Convert_robot_pwm_to_string(response_info[telemetry_message_id].api_parameters[telemetry_data_dictionary["drive_right_pwm"]].parameter);
                this.Drive_right_current = GlobalFunctions.Convert_robot_current_to_string(response_info[telemetry_message_id].api_parameters[telemetry_data_dictionary["drive_right_current"]].parameter);
                this.Drive_right_speed = response_info[telemetry_message_id].api_parameters[telemetry_data_dictionary["drive_right_speed"]].parameter.ToString();
                this.Drive_right_odometer = response_info[telemetry_message_id].api_parameters[telemetry_data_dictionary["drive_right_odometer_ticks"]].parameter.ToString();
                this.Drive_right_ovc = response_info[telemetry_message_id].api_parameters[telemetry_data_dictionary["drive_right_overcurrent"]].parameter == 0 ? false : true;

                // State rule: error only when at least one side has PWM above zero and either side
                // is in overcurrent, and enable otherwise. For example, left PWM 0, right PWM 40
                // and left overcurrent 1 give error. Both PWM 0 with overcurrent 1 gives enable. A
                // negative PWM does not count as driving here.
                if (response_info[telemetry_message_id].api_parameters[telemetry_data_dictionary["drive_left_pwm"]].parameter > 0 ||
                    response_info[telemetry_message_id].api_parameters[telemetry_data_dictionary["drive_right_pwm"]].parameter > 0)
                {
                    // Reads the flags assigned just above, so the test uses this response's
                    // overcurrent values.
                    if((this.Drive_left_ovc)||(this.Drive_right_ovc))
                        this.State = GuiVariables.ComponentState.error;
                    else
                        this.State = GuiVariables.ComponentState.enable;
                }
                else
                    this.State = GuiVariables.ComponentState.enable;
            }
            catch (Exception e)
            {
                // The method name is passed along as the context for the report.
                Manager.Catch_exception(e, "Handle_telemetry_response_event");
            }
        }

        /// <summary>
        /// Toggles the border between Auto and MIN_BORDER_HEIGHT. It tests the field rather than
        /// the property, so a null field takes the else branch and becomes Auto. The name argument
        /// is not used.
        /// </summary>
        private void Border_resize(object name)
        {

            if (this.drive_border_height == @"Auto")
                this.Drive_border_height = GuiVariables.MIN_BORDER_HEIGHT;
            else
                this.Drive_border_height = @"Auto";
        }
    }
}
