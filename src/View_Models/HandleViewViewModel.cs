/*
 * Holds the display state of the handle panel and refreshes it from telemetry published through
 * Publisher.Instance. Process_event_core passes telemetry responses to
 * Handle_telemetry_response_event, which fills Handle_state, Handle_reading and State from the
 * telemetry message, for an RS robot only. All other events are ignored, so the background stays
 * the RS handle icon set in the constructor. Setters notify bound views through
 * On_property_changed, skipping null for the text and image properties, and
 * Border_double_click_command toggles Handle_border_height between "Auto" and "40".
 */
using GalaSoft.MvvmLight.Command;
using Server;
using Server.Events;
using static Server.GlobalVariables;
using System;
using System.Collections.ObjectModel;
using System.Windows.Media;

namespace GUI.View_Models
{
    public class HandleViewViewModel : ViewModelBase
    {
        private static readonly object lockObj = new object();
        private static volatile HandleViewViewModel instance;
        public static HandleViewViewModel Instance
        {
            get
            {
                // The unlocked null check avoids taking the lock once the object exists; volatile
                // makes the write to instance visible across threads.
                if (instance == null)
                {
                    lock (lockObj)
                    {
                        // The null test is repeated under the lock so two racing threads cannot
                        // both construct an object, which would add two handlers to Publisher.
                        if (instance == null)
                        {
                            instance = new HandleViewViewModel();
                        }
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Bound by the view and set in the constructor to call Border_resize on double-click.
        /// </summary>
        public RelayCommand<object> Border_double_click_command { get; set; }

        /// <summary>
        /// Defines the handle_border_height
        /// </summary>
        private string handle_border_height;

        /// <summary>
        /// Defines the handle_state
        /// </summary>
        private string handle_state;

        /// <summary>
        /// Defines the handle_reading
        /// </summary>
        private string handle_reading;

        /// <summary>
        /// Defines the state
        /// </summary>
        private GuiVariables.ComponentState state;

        /// <summary>
        /// Defines the background_image_path
        /// </summary>
        private string background_image_path;

        /// <summary>
        /// Defines the grid_default_background_image_alignment_X
        /// </summary>
        private static AlignmentX grid_default_background_image_alignment_x;

        /// <summary>
        /// Defines the grid_default_background_image_alignment_Y
        /// </summary>
        private static AlignmentY grid_default_background_image_alignment_y;

        /// <summary>
        /// Defines the grid_default_background_image_stretch
        /// </summary>
        private static Stretch grid_default_background_image_stretch;

        /// <summary>
        /// Defines the grid_default_background_tile_mode
        /// </summary>
        private static TileMode grid_default_background_tile_mode;

        /// <summary>
        /// Defines the grid_default_background_opacity
        /// </summary>
        private static double grid_default_background_opacity;

        #region Grid size parameters
        public string Handle_border_height
        {
            get
            {
                // A null field reads as "Auto", so the border has a valid height before anything
                // is set.
                return handle_border_height ?? "Auto";
            }
            set
            {
                handle_border_height = value;
                On_property_changed("Handle_border_height");
            }
        }
        #endregion
        public string Handle_state
        {
            get
            {
                return handle_state;
            }
            set
            {
                handle_state = value;
                // Null is stored but not announced, so the view keeps the previous state text;
                // Handle_reading and Background_image_path follow the same rule.
                if (value != null) On_property_changed("Handle_state");
            }
        }
        public string Handle_reading
        {
            get
            {
                return handle_reading;
            }
            set
            {
                handle_reading = value;
                if (value != null) On_property_changed("Handle_reading");
            }
        }
        public GuiVariables.ComponentState State
        {
            get
            {
                return state;
            }
            set
            {
                state = value;
                // Every assignment is announced, including repeats of the same value during each
                // telemetry update.
                On_property_changed("State");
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
                if (value != null) On_property_changed("Background_image_path");
            }
        }

        #region Grid background image parameters
        public AlignmentX Grid_default_background_image_alignment_x
        {
            get
            {
                return grid_default_background_image_alignment_x;
            }
            set
            {
                // The backing field is static, so the value is shared by every instance of this
                // class; the other grid background settings below work the same way.
                grid_default_background_image_alignment_x = value;
                On_property_changed("Grid_default_background_image_alignment_x");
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
                On_property_changed("Grid_default_background_image_alignment_y");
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
                On_property_changed("Grid_default_background_image_stretch");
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
                On_property_changed("Grid_default_background_image_tile_mode");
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
                On_property_changed("Grid_default_background_image_opacity");
            }
        }
        #endregion

        public HandleViewViewModel()
        {
            // Every published event reaches Process_event_core from here on, and each object built
            // adds its own handler.
            Publisher.Instance.Raise_custom_event += Process_event_core;
            // The panel starts disabled, and only an RS telemetry response moves it to enable or
            // error.
            State = GuiVariables.ComponentState.disable;
            Border_double_click_command = new RelayCommand<object>(Border_resize);
            Background_image_path = GuiVariables.SYSTEM_VIEW_DEFAULT_PATH + "RS Stop Handle Icon.png";
            Grid_default_background_image_alignment_x = AlignmentX.Left;
            Grid_default_background_image_alignment_y = AlignmentY.Bottom;
            Grid_default_background_image_stretch = Stretch.None;
            Grid_default_background_image_tile_mode = TileMode.Tile;
            Grid_default_background_image_opacity = GuiVariables.GRID_DEFAULT_BACKGROUND_IMAGE_OPACITY;
            // Starting at "Auto" makes the first double-click shrink the border to "40".
            Handle_border_height = "Auto";
        }

        #region Event handlers functions
        private void Process_event_core(object sender, BaseEventArgs event_to_process)
        {
            // Only telemetry events are handled. With no robot-change branch, the background image
            // is never switched by robot type.
            if (event_to_process is TelemetryResponseEvent) Handle_telemetry_response_event(event_to_process as TelemetryResponseEvent);
        }

        public void Handle_telemetry_response_event(TelemetryResponseEvent telemetry_response_event)
        {
            try
            {
                // The response list is copied and indexed by the telemetry message id, and
                // data_dictionary turns a field name into an index in that message's
                // api_parameters. For example, if data_dictionary["handle_reading"] were 5,
                // Handle_reading would become api_parameters[5].parameter.ToString().
                ObservableCollection<ResponseInfoType> response_info = new ObservableCollection<ResponseInfoType>(telemetry_response_event.Response_info);
                int message_id = Manager.Get_robot_api_message_id("telemetry");
                System.Collections.Generic.Dictionary<string, int> data_dictionary = telemetry_response_event.Telemetry_data_dictionary;
                // Handle data is read only when the connected robot is RS; for any other type the
                // panel is left unchanged.
                if (Connected_robot_type == RobotType.RS)
                {
                    // The values are set in order: Handle_state, then Handle_reading, then State.
                    // If the reading lookup throws, the state text has already been updated but
                    // State has not.
                    Handle_state = GlobalFunctions.Convert_robot_Handle_state_to_string(response_info[message_id].api_parameters[data_dictionary["handle_state"]].parameter);
                    Handle_reading = response_info[message_id].api_parameters[data_dictionary["handle_reading"]].parameter.ToString();
                    // The raw state number decides the colour state, not its converted text:
                    // non-zero is error and zero is enable.
                    if (response_info[message_id].api_parameters[data_dictionary["handle_state"]].parameter != 0) State = GuiVariables.ComponentState.error;
                    else State = GuiVariables.ComponentState.enable;
                }

            }
            catch (Exception ex)
            {
                // Lookup failures, such as a missing key or an index out of range, are reported
                // with the method name instead of escaping the event handler.
                Manager.Catch_exception(ex, "Handle_telemetry_response_event");
            }
        }
        #endregion

        #region UI functions
        private void Border_resize(object name)
        {
            // This compares the backing field: "Auto" becomes "40", and anything else, including
            // null, becomes "Auto".
            if (handle_border_height == "Auto") Handle_border_height = "40";
            else Handle_border_height = "Auto";
        }
        #endregion
    }
}
