/*
 * Holds what the accelerometer and tilt panel shows: reading strings, an image path, a component
 * state and shared background image settings. The constructor subscribes Process_event_core to the
 * server publisher. That method sends telemetry events to Handle_telemetry_response_event, which
 * looks readings up by name in the telemetry message and turns them into the string properties. It
 * sends robot change events to Handle_selected_robot_change_event, which picks the background
 * image for the robot type. A double click command toggles the panel height between "Auto" and a
 * minimum.
 */
using System;
using System.Collections.Generic;

using Server.Events;

using GalaSoft.MvvmLight.Command;

using System.Windows.Media;
using System.Collections.ObjectModel;

namespace GUI.View_Models
{
    public class AccelerometerViewViewModel : ViewModelBase
    {
  /// <summary>
  /// Guards the first creation in Instance; being static, every caller locks the same object.
  /// </summary>
  private static readonly object lockObj = new object();

        /// <summary>
        /// Marked volatile so the null check in Instance made outside the lock sees an assignment
        /// another thread made under it.
        /// </summary>
        private static volatile AccelerometerViewViewModel instance;

        /// <summary>
        /// Except for the border height, the setters of these store a null but call
        /// On_property_changed only for non-null values. After a null, the getter returns null with
        /// no notification raised.
        /// </summary>
        private String tilt_border_height, tilt_and_accelerometer_x, tilt_and_accelerometer_y, tilt_and_accelerometer_z, tilt_and_accelerometer_state, tilt_and_accelerometer_vertical_angle, tilt_and_accelerometer_horizontal_angle, tilt_and_accelerometer_slope_state;

        /// <summary>
        /// The constructor sets this to disable, then each telemetry event that reaches the tilt
        /// state check sets it to enable or error.
        /// </summary>
        private GuiVariables.ComponentState accelerometer_state;

        private string background_image_path;

        // initial general background image paramaters
        private static AlignmentX grid_default_background_image_alignment_x;
        private static AlignmentY grid_default_background_image_alignment_y;
        private static Stretch grid_default_background_image_stretch;
        private static TileMode grid_default_background_tile_mode;
        private static double grid_default_background_opacity;



        /// <summary>
        /// Double-checked creation: the outer test skips the lock once the object exists, and the
        /// inner test, under the lock, stops two threads that both saw null from each building one.
        /// The constructor is public too, and every object built adds its own subscription to the
        /// publisher.
        /// </summary>
        public static AccelerometerViewViewModel Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (lockObj)
                    {
                        if (instance == null)
                        {
                            instance = new AccelerometerViewViewModel();
                        }
                    }
                }

                return instance;
            }
        }

        /// <summary>
        /// Its parameter is handed to Border_resize, which does not use it.
        /// </summary>
        public RelayCommand<object> Border_double_click_command { get; set; }


        /// <summary>
        /// A null field reads as "Auto", so the getter never returns null; unlike the reading
        /// properties, the setter notifies for every value, null included.
        /// </summary>
        public String Tilt_border_height
        {
            get
            {
                if (tilt_border_height == null)
                {
                    return "Auto";
                }
                else return tilt_border_height;
            }
            set
            {
                tilt_border_height = value;
                On_property_changed("Tilt_border_height");
            }
        }
        public String Tilt_and_accelerometer_x
        {
            get { return tilt_and_accelerometer_x; }
            set
            {
                tilt_and_accelerometer_x = value;
                if (value != null)
                {
                    On_property_changed("Tilt_and_accelerometer_x");
                }
            }
        }
        public String Tilt_and_accelerometer_y
        {
            get { return tilt_and_accelerometer_y; }
            set
            {
                tilt_and_accelerometer_y = value;
                if (value != null)
                {
                    On_property_changed("Tilt_and_accelerometer_y");
                }
            }
        }
        public String Tilt_and_accelerometer_z
        {
            get { return tilt_and_accelerometer_z; }
            set
            {
                tilt_and_accelerometer_z = value;
                if (value != null)
                {
                    On_property_changed("Tilt_and_accelerometer_z");
                }
            }
        }
        public String Tilt_and_accelerometer_state
        {
            get { return tilt_and_accelerometer_state; }
            set
            {
                tilt_and_accelerometer_state = value;
                if (value != null)
                {
                    On_property_changed("Tilt_and_accelerometer_state");
                }
            }
        }
        public String Tilt_and_accelerometer_vertical_angle
        {
            get { return tilt_and_accelerometer_vertical_angle; }
            set
            {
                tilt_and_accelerometer_vertical_angle = value;
                if (value != null)
                {
                    On_property_changed("Tilt_and_accelerometer_vertical_angle");
                }
            }
        }
        public String Tilt_and_accelerometer_horizontal_angle
        {
            get { return tilt_and_accelerometer_horizontal_angle; }
            set
            {
                tilt_and_accelerometer_horizontal_angle = value;
                if (value != null)
                {
                    On_property_changed("Tilt_and_accelerometer_horizontal_angle");
                }
            }
        }
        public String Tilt_and_accelerometer_slope_state
        {
            get { return tilt_and_accelerometer_slope_state; }
            set
            {
                tilt_and_accelerometer_slope_state = value;
                if (value != null)
                {
                    On_property_changed("Tilt_and_accelerometer_slope_state");
                }
            }
        }
        /// <summary>
        /// Notifies on every set, even when the value is unchanged, so each telemetry event that
        /// reaches the tilt state check raises a State notification.
        /// </summary>
        public GuiVariables.ComponentState State
        {
            get { return accelerometer_state; }
            set
            {
                accelerometer_state = value;
                On_property_changed("State");
            }
        }
        public string Background_image_path
        {
            get { return background_image_path; }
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
        /// Backed by a static field, so a value set here is returned by every instance, but
        /// On_property_changed runs only on the instance whose setter was called.
        /// </summary>
        public AlignmentX Grid_default_background_image_alignment_x
        {
            get { return grid_default_background_image_alignment_x; }
            set
            {
                grid_default_background_image_alignment_x = value;
                On_property_changed("Grid_default_background_image_alignment_x");
            }
        }
        public AlignmentY Grid_default_background_image_alignment_y
        {
            get { return grid_default_background_image_alignment_y; }
            set
            {
                grid_default_background_image_alignment_y = value;
                On_property_changed("Grid_default_background_image_alignment_y");
            }
        }
        public Stretch Grid_default_background_image_stretch
        {
            get { return grid_default_background_image_stretch; }
            set
            {
                grid_default_background_image_stretch = value;
                On_property_changed("Grid_default_background_image_stretch");
            }
        }
        public TileMode Grid_default_background_image_tile_mode
        {
            get { return grid_default_background_tile_mode; }
            set
            {
                grid_default_background_tile_mode = value;
                On_property_changed("Grid_default_background_image_tile_mode");
            }
        }
        public double Grid_default_background_image_opacity
        {
            get { return grid_default_background_opacity; }
            set
            {
                grid_default_background_opacity = value;
                On_property_changed("Grid_default_background_image_opacity");
            }
        }


        /// <summary>
        /// Order is subscribe, set state to disable, create the command, then set image and layout
        /// defaults; the reading properties stay null until the first telemetry event fills them.
        /// </summary>
        public AccelerometerViewViewModel()
        {
            // default subscription
            Server.Publisher.Instance.Raise_custom_event += Process_event_core;
            //-----------------------

            // initialize variables
            State = GuiVariables.ComponentState.disable;

            Border_double_click_command = new RelayCommand<object>(Border_resize);

            // initial default border height / width 
            Background_image_path = GuiVariables.SYSTEM_VIEW_DEFAULT_PATH + "RS Tilt.png";
            // The image starts on the RS picture, the same one the robot change handler picks
            // for that type. It sits faint (opacity 0.06) at natural size in the bottom left
            // corner. These settings are static, so every instance shares them.
            Grid_default_background_image_alignment_x = AlignmentX.Left;
            Grid_default_background_image_alignment_y = AlignmentY.Bottom;
            Grid_default_background_image_stretch = Stretch.None;
            Grid_default_background_image_tile_mode = TileMode.Tile;
            Grid_default_background_image_opacity = GuiVariables.GRID_DEFAULT_BACKGROUND_IMAGE_OPACITY;

            // Sets the field explicitly instead of relying on the getter's null fallback, because
            // Border_resize compares the field: if it were left null, the first double click would
            // set "Auto" again rather than the minimum.
            Tilt_border_height = "Auto";
        }




        // Event manager core method
        private void Process_event_core(Object sender, Server.Events.BaseEventArgs event_to_process)
        {
            // Dispatches on the runtime type of the event and ignores any other type; with else
            // if, an event that passes the first test is not checked against the second.
            if (event_to_process is Server.Events.TelemetryResponseEvent)
            {
                Handle_telemetry_response_event(event_to_process as Server.Events.TelemetryResponseEvent);
            }

            else if (event_to_process is Server.Events.ConnectedRobotChangeEvent)
            {
                Handle_selected_robot_change_event(event_to_process as Server.Events.ConnectedRobotChangeEvent);
            }
        }



        //===========================================================================
        //===========================================================================
        //===========================================================================
        // Robot telemetry response event handler, core data event is telemetry...
        //===========================================================================
        public void Handle_telemetry_response_event(TelemetryResponseEvent telemetry_response_event)
        {
            try
            {
                // Copies the event's Response_info into a new collection and indexes it by the
                // telemetry message id; an id outside its range throws before any property
                // changes, and the catch below handles it.
                ObservableCollection<Server.GlobalVariables.ResponseInfoType> Response_info = new ObservableCollection<Server.GlobalVariables.ResponseInfoType>(telemetry_response_event.Response_info);
                int Robot_api_message_id = Server.Manager.Get_robot_api_message_id("telemetry");
                // Maps a reading's name to its index in api_parameters. A name missing from the
                // dictionary throws KeyNotFoundException, so properties assigned before that
                // lookup keep their new values and later ones keep their old values.
                Dictionary<string, int> Telemetry_data_dictionary = telemetry_response_event.Telemetry_data_dictionary;

                // accelerometer prameters
                Tilt_and_accelerometer_x = Response_info[Robot_api_message_id].api_parameters[Telemetry_data_dictionary["accelerometer_x_reading"]].parameter.ToString();
                // Like x, y and z are shown as the raw parameter's ToString, as is slope_state;
                // the tilt state and the two angles go through Server.GlobalFunctions conversions
                // instead.
                Tilt_and_accelerometer_y = Response_info[Robot_api_message_id].api_parameters[Telemetry_data_dictionary["accelerometer_y_reading"]].parameter.ToString();
                Tilt_and_accelerometer_z = Response_info[Robot_api_message_id].api_parameters[Telemetry_data_dictionary["accelerometer_z_reading"]].parameter.ToString();

                // tilt state 
                Tilt_and_accelerometer_state = Server.GlobalFunctions.Convert_robot_tilt_state_to_string(Response_info[Robot_api_message_id].api_parameters[Telemetry_data_dictionary["tilt_state"]].parameter);

                // vertical tilt angle
                Tilt_and_accelerometer_vertical_angle = Server.GlobalFunctions.Convert_robot_angle_to_string(Response_info[Robot_api_message_id].api_parameters[Telemetry_data_dictionary["tilt_angle_vertical"]].parameter);

                // horizontal tilt angle
                Tilt_and_accelerometer_horizontal_angle = Server.GlobalFunctions.Convert_robot_angle_to_string(Response_info[Robot_api_message_id].api_parameters[Telemetry_data_dictionary["tilt_angle_horizontal"]].parameter);

                // slope state
                Tilt_and_accelerometer_slope_state = Response_info[Robot_api_message_id].api_parameters[Telemetry_data_dictionary["slope_state"]].parameter.ToString();

                // component state
                if (Response_info[Robot_api_message_id].api_parameters[Telemetry_data_dictionary["tilt_state"]].parameter == 0)
                {
                    // Reached only when the raw tilt_state is 0; any other value, for example 1 or
                    // 2, sets error. This is the same parameter read above for
                    // Tilt_and_accelerometer_state, looked up a second time.
                    State = GuiVariables.ComponentState.enable;
                }
                else State = GuiVariables.ComponentState.error;
            }
            catch (Exception ex)
            {
                // Hands the exception and the method name to Server.Manager and returns normally,
                // so the exception does not propagate back to the code that raised the event.
                Server.Manager.Catch_exception(ex, "Handle_telemetry_response_event");
            }
        }


        //===========================================================================
        //===========================================================================
        //===========================================================================
        // Selected robot change event handler
        //===========================================================================
        private void Handle_selected_robot_change_event(Server.Events.ConnectedRobotChangeEvent selected_robot_change_event)
        {
            // Only RS, RC and RX change the image, and any other type leaves the current path in
            // place. Each path is SYSTEM_VIEW_DEFAULT_PATH joined directly to the file name, so
            // that prefix has to end with a separator.
            switch (selected_robot_change_event.Robot_type)
            {
                // rs
                case Server.GlobalVariables.RobotType.RS:
                    {
                        Background_image_path = GuiVariables.SYSTEM_VIEW_DEFAULT_PATH + "RS Tilt.png";
                    }; break;

                // rc
                case Server.GlobalVariables.RobotType.RC:
                    {
                        Background_image_path = GuiVariables.SYSTEM_VIEW_DEFAULT_PATH + "RC Tilt.png";
                    }; break;

                // rx
                case Server.GlobalVariables.RobotType.RX:
                    {
                        Background_image_path = GuiVariables.SYSTEM_VIEW_DEFAULT_PATH + "RX Tilt.png";
                    }; break;
                default:
                    break;
            }
        }






        /// <summary>
        /// Toggles by the field: "Auto" becomes MIN_BORDER_HEIGHT, and any other value, the minimum
        /// included, becomes "Auto". Starting from the constructor's "Auto", successive double
        /// clicks give minimum, "Auto", minimum and so on.
        /// </summary>
        private void Border_resize(Object name)
        {
            if (tilt_border_height == "Auto") Tilt_border_height = GuiVariables.MIN_BORDER_HEIGHT;
            else Tilt_border_height = "Auto";
        }
    }
}
