/*
 * Keeps the display state of a robot bumper panel: the bumper state text, left and right readings,
 * a component state, whether the readings are visible, a border height that can be toggled, and
 * background image settings. The constructor subscribes to the publisher's custom event, sets
 * defaults and connects the double-click command to Border_resize. Incoming events are routed by
 * type. Robot-change events decide whether the readings are shown. Telemetry events are decoded
 * according to the globally connected robot type and written into the properties, each of whose
 * setters passes its own name to On_property_changed.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Server;
using Server.Events;
using static Server.GlobalVariables;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using static Server.GlobalFunctions;
using static GUI.GuiVariables;
using System.Collections.ObjectModel;
using MahApps.Metro.Controls.Dialogs;
using static Server.Manager;
using System.Windows.Media.Effects;
using System.Windows.Threading;

namespace GUI.View_Models
{
    public class BumperViewViewModel : ViewModelBase
    {
        /// <summary>
        /// Marked volatile so that a thread reading it outside the lock sees the reference only
        /// after the instance is fully built by another thread.
        /// </summary>
        private static volatile BumperViewViewModel instance;
        private static readonly object lockObj = new object();
        #region Main view.

        public static BumperViewViewModel Instance
        {
            get
            {
                // The outer check skips the lock once the instance exists.
                if (instance == null)
                {
                    lock (lockObj)
                    {
                        // The inner check stops a thread that waited on the lock from building a
                        // second instance after the first thread has finished.
                        if (instance == null)
                        {
                            instance = new BumperViewViewModel();
                        }
                    }
                }

                return instance;
            }
        }

        private string bumper_border_height;
        private string bumper_state;
        private string bumper_left_reading;
        private string bumper_right_reading;
        private ComponentState state;
        private Visibility bumper_reading_visibility;

        public RelayCommand<object> Border_double_click_command { get; set; }

        /// <summary>
        /// The value is a string so that WPF can convert either "Auto" or a number such as "40"
        /// into a height. A null field reads as "Auto", so the bound height is never null.
        /// </summary>
        public string Bumper_border_height
        {
            get
            {
                if (bumper_border_height == null)
                { return "Auto"; }
                else
                { return bumper_border_height; }
            }

            set
            {
                bumper_border_height = value;
                On_property_changed("Bumper_border_height");
            }
        }

        public string Bumper_state
        {
            get { return bumper_state; }
            set
            {
                bumper_state = value;
                // A null value is stored but no notification is raised, so the view keeps its
                // previous text until a non-null value arrives. The reading and background path
                // setters below behave the same way.
                if (value != null){ On_property_changed("Bumper_state");}
            }
        }

        public string Bumper_left_reading
        {
            get { return bumper_left_reading; }
            set
            {
                bumper_left_reading = value;
                if (value != null) { On_property_changed("Bumper_left_reading"); }
            }
        }

        public string Bumper_right_reading
        {
            get { return bumper_right_reading; }
            set
            {
                bumper_right_reading = value;
                if (value != null) { On_property_changed("Bumper_right_reading"); }
            }
        }

        public ComponentState State
        {
            get { return state; }
            set
            {
                state = value;
                On_property_changed("State");
            }
        }

        public Visibility Bumper_reading_visibility
        {
            get { return bumper_reading_visibility; }
            set
            {
                bumper_reading_visibility = value;
                On_property_changed("Bumper_reading_visibility");
            }
        }

        #endregion Main view.

        #region Background.
        private string background_image_path;
        /// <summary>
        /// These background settings are static, so every instance shares them. Only the instance
        /// whose setter ran passes the change to On_property_changed.
        /// </summary>
        private static AlignmentX grid_default_background_image_alignment_x;
        private static AlignmentY grid_default_background_image_alignment_y;
        private static Stretch grid_default_background_image_stretch;
        private static TileMode grid_default_background_tile_mode;
        private static double grid_default_background_opacity;

        public string Background_image_path
        {
            get { return background_image_path; }
            set
            {
                background_image_path = value;
                if (value != null) { On_property_changed("Background_image_path"); }
            }
        }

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
        #endregion

        /// <summary>
        /// Subscribes before setting defaults. The handler then stays attached to the publisher for
        /// as long as the publisher holds it.
        /// </summary>
        public BumperViewViewModel()
        {
            // Register for global events.
            Publisher.Instance.Raise_custom_event += Process_event_core;

            // The panel shows as disabled until the first RS or RC telemetry sets it to
            // enable or error.
            State = ComponentState.disable;
            // Each double-click on the border runs Border_resize, which flips the height between
            // "Auto" and "40".
            Border_double_click_command = new RelayCommand<object>(Border_resize);
            // The image path is the default view folder with the RS bumper file name appended,
            // whatever robot type is connected.
            Background_image_path = GuiVariables.SYSTEM_VIEW_DEFAULT_PATH + "RS Bumper.png";
            Grid_default_background_image_alignment_x = AlignmentX.Left;
            Grid_default_background_image_alignment_y = AlignmentY.Bottom;
            Grid_default_background_image_stretch = Stretch.None;
            Grid_default_background_image_tile_mode = TileMode.Tile;
            Grid_default_background_image_opacity = GuiVariables.GRID_DEFAULT_BACKGROUND_IMAGE_OPACITY;
            // Starts at "Auto", so the first double-click shrinks the border to 40.
            Bumper_border_height = "Auto";
        }

        /// <summary>
        /// Events of any other type are ignored.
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
        private void Handle_selected_robot_change_event(ConnectedRobotChangeEvent selected_robot_change_event)
        {
            // Only RS shows the left and right readings. Robot types not listed here
            // leave the visibility unchanged.
            switch (selected_robot_change_event.Robot_type)
            {
                case RobotType.RS:
                    {
                        {
                            Bumper_reading_visibility = Visibility.Visible;
                            break;
                        }
                    }
                case RobotType.RC:
                case RobotType.RX:
                    {
                        {
                            Bumper_reading_visibility = Visibility.Collapsed;
                            break;
                        }
                    }
            }
        }
        /// <summary>
        /// Reads the telemetry entry for this message, looks up each bumper value through the
        /// event's name-to-index dictionary, and sets the properties according to
        /// Connected_robot_type. It does not use the type carried by any robot-change event.
        /// </summary>
        public void Handle_telemetry_response_event(TelemetryResponseEvent telemetry_response_event)
        {
            try
            {
                // Response_info is copied into a new collection and indexed by message id, so the
                // telemetry entry is the one at position message_id.
                ObservableCollection<ResponseInfoType> robot_api_response_info = new ObservableCollection<ResponseInfoType>(telemetry_response_event.Response_info);
                // Looks up the id that Manager gives to the "telemetry" message. That id is used
                // as a list index below.
                int message_id = Manager.Get_robot_api_message_id("telemetry");

                // Maps parameter names to positions in api_parameters. For example, if
                // "bumper_state" maps to 2, the state is read from api_parameters[2].
                Dictionary<string, int> message_meta_data_dictionary = telemetry_response_event.Telemetry_data_dictionary;

                switch (Connected_robot_type)
                {
                    case RobotType.RS:
                        // Properties are set in order, so if a later lookup throws, the earlier
                        // properties keep their new values and State is not updated.
                        Bumper_state = Convert_robot_bumper_state_to_string(robot_api_response_info[message_id].api_parameters[message_meta_data_dictionary["bumper_state"]].parameter);
                        Bumper_left_reading = robot_api_response_info[message_id].api_parameters[message_meta_data_dictionary["bumper_left_reading"]].parameter.ToString();
                        Bumper_right_reading = robot_api_response_info[message_id].api_parameters[message_meta_data_dictionary["bumper_right_reading"]].parameter.ToString();
                        // Any non-zero bumper state marks the panel as error, and zero marks it as
                        // enable. A raw state of 0 gives enable, and a raw state of 3 gives error.
                        if (robot_api_response_info[message_id].api_parameters[message_meta_data_dictionary["bumper_state"]].parameter != 0) State = ComponentState.error;
                        else State = ComponentState.enable;
                        break;
                    // RC only updates the state text and State. The readings keep whatever values
                    // they last had.
                    case RobotType.RC:
                        Bumper_state = Convert_robot_bumper_state_to_string(robot_api_response_info[message_id].api_parameters[message_meta_data_dictionary["bumper_state"]].parameter);
                        if (robot_api_response_info[message_id].api_parameters[message_meta_data_dictionary["bumper_state"]].parameter != 0) State = ComponentState.error;
                        else State = ComponentState.enable;
                        break;
                    // RX only updates the state text. State stays at its last value, which is
                    // disable if no RS or RC telemetry has arrived.
                    case RobotType.RX:
                        Bumper_state = Convert_robot_bumper_state_to_string(robot_api_response_info[message_id].api_parameters[message_meta_data_dictionary["bumper_state"]].parameter);
                        break;
                }
            }
            catch (Exception ex)
            {
                // A missing dictionary key or an out-of-range index lands here and is passed on
                // with this method's name, so one bad message does not stop later events from
                // being handled.
                Catch_exception(ex, "Handle_telemetry_response_event");
            }
        }
        void Border_resize(object name)
        {
            // Compares the field directly. "Auto" becomes "40", and any other value, null
            // included, becomes "Auto". So a first double-click after construction gives "40" and
            // a second gives "Auto".
            if (bumper_border_height == "Auto") Bumper_border_height = "40";
            else Bumper_border_height = "Auto";
        }
    }
}
