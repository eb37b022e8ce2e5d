/*
 * Holds the display state of the front wheel panel and updates it from events raised by
 * Publisher.Instance. Process_event_core receives every published event and passes telemetry
 * responses to Handle_telemetry_response_event, which sets State, Front_wheel_reading and
 * Front_wheel_odometer. It passes robot-change events to Handle_selected_robot_change_event, which
 * swaps the background image. Each setter raises a change notification through On_property_changed
 * so bound views refresh, except that the reading, odometer and image setters stay silent for
 * null. Border_double_click_command toggles Front_wheel_border_height between "Auto" and
 * GuiVariables.MIN_BORDER_HEIGHT, and Instance lazily creates one shared object on first use.
 */
using GalaSoft.MvvmLight.Command;
using Server;
using Server.Events;
using static Server.GlobalVariables;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Media;

namespace GUI.View_Models
{
    /// <summary>
    /// Defines the <see cref="FrontWheelViewModel" />
    /// </summary>
    public class FrontWheelViewModel : ViewModelBase
    {
        /// <summary>
        /// Defines the lockObj
        /// </summary>
        private static readonly object lockObj = new object();

        /// <summary>
        /// Defines the instance
        /// </summary>
        private static volatile FrontWheelViewModel instance;

        /// <summary>
        /// Defines the front_wheel_border_height
        /// </summary>
        private string front_wheel_border_height;

        /// <summary>
        /// Defines the front_wheel_reading
        /// </summary>
        private string front_wheel_reading;

        /// <summary>
        /// Defines the front_wheel_odometer
        /// </summary>
        private string front_wheel_odometer;

        /// <summary>
        /// Defines the front_wheel_dropoff_state
        /// </summary>
        private GuiVariables.ComponentState front_wheel_dropoff_state;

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

        /// <summary>
        /// Gets the Instance
        /// </summary>
        public static FrontWheelViewModel Instance
        {
            get
            {
                // The first null check skips the lock once the object exists; because instance is
                // volatile, a write made by one thread is seen by readers on other threads.
                if (instance == null)
                {
                    lock (lockObj)
                    {
                        // The second check, made under the lock, stops two threads that both saw
                        // null from each building an object; each construction would add another
                        // handler to Publisher.
                        if (instance == null)
                        {
                            instance = new FrontWheelViewModel();
                        }
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Gets or sets the Border_double_click_command
        /// </summary>
        public RelayCommand<object> Border_double_click_command { get; set; }

        /// <summary>
        /// Gets or sets the Front_wheel_border_height
        /// </summary>
        public string Front_wheel_border_height
        {
            get
            {
                // A null backing field reads as "Auto", so a binding gets a usable height even
                // before any value has been set.
                return front_wheel_border_height ?? "Auto";
            }
            set
            {
                front_wheel_border_height = value;
                On_property_changed("Front_wheel_border_height");
            }
        }

        /// <summary>
        /// Gets or sets the Front_wheel_reading
        /// </summary>
        public string Front_wheel_reading
        {
            get
            {
                return front_wheel_reading;
            }
            set
            {
                front_wheel_reading = value;
                // The field still takes null, but no notification is raised, so a bound view keeps
                // showing the previous text until a non-null value arrives.
                if (value != null) On_property_changed("Front_wheel_reading");
            }
        }

        /// <summary>
        /// Gets or sets the Front_wheel_odometer
        /// </summary>
        public string Front_wheel_odometer
        {
            get
            {
                return front_wheel_odometer;
            }
            set
            {
                front_wheel_odometer = value;
                // Follows the same null rule as Front_wheel_reading: null is stored but not
                // announced.
                if (value != null) On_property_changed("Front_wheel_odometer");
            }
        }

        /// <summary>
        /// Gets or sets the State
        /// </summary>
        public GuiVariables.ComponentState State
        {
            get
            {
                return front_wheel_dropoff_state;
            }
            set
            {
                front_wheel_dropoff_state = value;
                // Telemetry sets this to error or enable, and the constructor starts it at
                // disable; every assignment is announced, even when the value is unchanged.
                On_property_changed("State");
            }
        }

        /// <summary>
        /// Gets or sets the Background_image_path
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
                // Null is stored without a notification, as in the reading setter, so the view
                // keeps the last image.
                if (value != null) On_property_changed("Background_image_path");
            }
        }

        /// <summary>
        /// Gets or sets the Grid_default_background_image_alignment_x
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
                // The backing field is static, so setting this through any instance changes what
                // every instance returns; the other grid background properties below follow the
                // same rule.
                On_property_changed("Grid_default_background_image_alignment_x");
            }
        }

        /// <summary>
        /// Gets or sets the Grid_default_background_image_alignment_y
        /// </summary>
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

        /// <summary>
        /// Gets or sets the Grid_default_background_image_stretch
        /// </summary>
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

        /// <summary>
        /// Gets or sets the Grid_default_background_image_tile_mode
        /// </summary>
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

        /// <summary>
        /// Gets or sets the Grid_default_background_image_opacity
        /// </summary>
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
        /// Initializes a new instance of the <see cref="FrontWheelViewModel"/> class.
        /// </summary>
        public FrontWheelViewModel()
        {
            // From here on, every published event reaches Process_event_core, and each object
            // built adds its own handler.
            Publisher.Instance.Raise_custom_event += Process_event_core;
            // The panel shows as disabled until the first RS or RC telemetry response sets it to
            // enable or error.
            State = GuiVariables.ComponentState.disable;
            Border_double_click_command = new RelayCommand<object>(Border_resize);
            // The RS image is the default until a robot-change event picks an image by robot type.
            Background_image_path = GuiVariables.SYSTEM_VIEW_DEFAULT_PATH + "RS Front Wheel.png";
            Grid_default_background_image_alignment_x = AlignmentX.Left;
            Grid_default_background_image_alignment_y = AlignmentY.Bottom;
            Grid_default_background_image_stretch = Stretch.None;
            Grid_default_background_image_tile_mode = TileMode.Tile;
            Grid_default_background_image_opacity = GuiVariables.GRID_DEFAULT_BACKGROUND_IMAGE_OPACITY;
            // Starting at "Auto" means the first double-click handled by Border_resize switches
            // the border to the minimum height.
            Front_wheel_border_height = "Auto";
        }

        #region Event handlers functions

        /// <summary>
        /// The Process_event_core
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/></param>
        /// <param name="event_to_process">The event_to_process<see cref="BaseEventArgs"/></param>
        private void Process_event_core(object sender, BaseEventArgs event_to_process)
        {
            // Other event types are ignored. Each handler is reached only after a successful is
            // test, so the as cast always hands it a non-null argument.
            if (event_to_process is TelemetryResponseEvent) Handle_telemetry_response_event(event_to_process as TelemetryResponseEvent);
            else if (event_to_process is ConnectedRobotChangeEvent) Handle_selected_robot_change_event(event_to_process as ConnectedRobotChangeEvent);
        }

        /// <summary>
        /// The Handle_telemetry_response_event
        /// </summary>
        /// <param name="telemetry_response_event">The telemetry_response_event<see cref="TelemetryResponseEvent"/></param>
        public void Handle_telemetry_response_event(TelemetryResponseEvent telemetry_response_event)
        {
            try
            {
                // The response list is copied and indexed by the telemetry message id, and
                // data_dictionary maps a field name to its index in that message's api_parameters.
                // For example, if data_dictionary["front_wheel_odometer_ticks"] were 12, the
                // odometer text would be api_parameters[12].parameter.ToString().
                ObservableCollection<ResponseInfoType> response_info = new ObservableCollection<ResponseInfoType>(telemetry_response_event.Response_info);
                int message_id = Manager.Get_robot_api_message_id("telemetry");
                Dictionary<string, int> data_dictionary = telemetry_response_event.Telemetry_data_dictionary;
                // Only RS and RC robots update this panel. For any other connected type the three
                // values keep their last setting.
                switch (Connected_robot_type)
                {
                    case RobotType.RS:
                    case RobotType.RC:
                        // A non-zero dropoff state shows as error and zero shows as enable. State
                        // is set before the reading and odometer, so if a later key is missing or
                        // an index is out of range, State has already changed while the texts keep
                        // their old values.
                        if (response_info[message_id].api_parameters[data_dictionary["front_wheel_dropoff_state"]].parameter != 0) State = GuiVariables.ComponentState.error;
                        else State = GuiVariables.ComponentState.enable;
                        Front_wheel_reading = response_info[message_id].api_parameters[data_dictionary["front_wheel_dropoff_reading"]].parameter.ToString();
                        Front_wheel_odometer = response_info[message_id].api_parameters[data_dictionary["front_wheel_odometer_ticks"]].parameter.ToString();
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as a missing dictionary key or an out-of-range index, is
                // passed here with the method name instead of leaving the event handler.
                Manager.Catch_exception(ex, "Handle_telemetry_response_event");
            }
        }

        /// <summary>
        /// The Handle_selected_robot_change_event
        /// </summary>
        /// <param name="selected_robot_change_event">The selected_robot_change_event<see cref="ConnectedRobotChangeEvent"/></param>
        private void Handle_selected_robot_change_event(ConnectedRobotChangeEvent selected_robot_change_event)
        {
            // Robot types other than RS and RC leave the current image in place.
            switch (selected_robot_change_event.Robot_type)
            {
                case RobotType.RS:
                    Background_image_path = GuiVariables.SYSTEM_VIEW_DEFAULT_PATH + "RS Front Wheel.png";
                    break;
                case RobotType.RC:
                    Background_image_path = GuiVariables.SYSTEM_VIEW_DEFAULT_PATH + "RC Front Wheel.png";
                    break;
            }
        }
        #endregion

        #region UI functions

        /// <summary>
        /// The Border_resize
        /// </summary>
        /// <param name="name">The name<see cref="object"/></param>
        private void Border_resize(object name)
        {
            // This compares the backing field, not the property. A height of "Auto" becomes the
            // minimum height, and anything else, including null, becomes "Auto".
            if (front_wheel_border_height == "Auto") Front_wheel_border_height = GuiVariables.MIN_BORDER_HEIGHT;
            else Front_wheel_border_height = "Auto";
        }

        #endregion
    }
}
