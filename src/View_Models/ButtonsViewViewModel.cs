/*
 * Backs a WPF panel that mirrors a connected robot's physical buttons through bindable image
 * paths, background strings, visibility flags and a component state, each of which calls
 * On_property_changed when set. The constructor subscribes to Publisher events. A
 * ConnectedRobotChangeEvent picks the panel image and makes one of the three button sets visible.
 * Each TelemetryResponseEvent reads a button bitmask from the telemetry response and, for the
 * robot type currently connected, shows pressed buttons and sets State to error. A press from the
 * UI goes to Manager, lights the matching buttons at once, and holds off telemetry updates for one
 * second through a shared flag and a press counter.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using GalaSoft.MvvmLight.Command;

using Server;
using static Server.GlobalVariables;
using Server.Events;
using Server.Loggers;

using GUI;

using System.Windows;
using System.Collections.ObjectModel;
using System.Windows.Media;

#endregion // Using Directives

namespace GUI.View_Models

{

    /// <summary>
    /// Usually reached through Instance, but the constructor is public. Every constructed object
    /// adds its own handler to Publisher.Instance.Raise_custom_event. All objects share the static
    /// backing fields, so a change made through one is seen by the others.
    /// </summary>
    public class ButtonsViewViewModel : ViewModelBase

    {
        #region Public Properties

        // Singleton class
        private static readonly object lockObj = new object();
        /// <summary>
        /// Volatile so that the unlocked null test in Instance sees an object that another thread
        /// has fully published.
        /// </summary>
        private static volatile ButtonsViewViewModel instance;

        public static ButtonsViewViewModel Instance
        {
            get
            {
                // Double-checked locking. The outer test skips the lock once the object exists.
                // The inner test, made under lockObj, stops two threads that both saw null from
                // each building an object, which would also subscribe two event handlers.
                if (instance == null)
                {
                    lock (lockObj)
                    {
                        if (instance == null)
                        {
                            instance = new ButtonsViewViewModel();
                        }
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Bound to a double-click on the buttons border. The argument goes to Border_resize, which
        /// ignores it.
        /// </summary>
        public RelayCommand<object> Border_double_click_command { get; set; }
        /// <summary>
        /// The byte is the button index given to Fake_button. Indexes 0 to 5 light buttons, and any
        /// other value only reaches the server call.
        /// </summary>
        public RelayCommand<byte> Fake_button_command { get; set; }

        //visibility of all the three types of buttons
        static Visibility rs_buttons_visibility;
        /// <summary>
        /// These three visibility fields are static, so every instance reports the same button set.
        /// The constructor sets exactly one of them Visible, and so does each robot branch of
        /// Handle_selected_robot_change_event.
        /// </summary>
        static Visibility rc_buttons_visibility;
        static Visibility rx_buttons_visibility;
        public Visibility Rs_buttons_visibility
        {
            get
            {
                return rs_buttons_visibility;
            }
            set
            {
                rs_buttons_visibility = value;
                On_property_changed("Rs_buttons_visibility");
            }
        }

        public Visibility Rc_buttons_visibility
        {
            get 
            {
                return rc_buttons_visibility;
            }
            set 
            {
                rc_buttons_visibility = value;
                On_property_changed("Rc_buttons_visibility");
            }
        }

        public Visibility Rx_buttons_visibility
        {
            get 
            {
                return rx_buttons_visibility;
            }
            set 
            {
                rx_buttons_visibility = value;
                On_property_changed("Rx_buttons_visibility");
            }
        }

        /// <summary>
        /// Instance field. The constructor sets it to "Auto", Border_resize switches it between
        /// "Auto" and GuiVariables.MIN_BORDER_HEIGHT, and the getter reports "Auto" while the field
        /// is still null.
        /// </summary>
        string buttons_border_height;
        public string Buttons_border_height
        {
            get
            {
                if (buttons_border_height is null) return "Auto";
                return buttons_border_height;
            }
            set
            {
                buttons_border_height = value;
                On_property_changed("Buttons_border_height");
            }
        }

        string background_image_path;
        /// <summary>
        /// A null value is still stored, but the setter returns before raising change notification
        /// for it.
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
                if (value is null) return;
                On_property_changed("Background_image_path");
            }
        }

        //default image paths for robots
        const string RS_PANEL_IMAGE_PATH = @"/Icons/Panels/RS Panel_No Buttons.png";
        /// <summary>
        /// Panel images without buttons, one per robot type. Handle_selected_robot_change_event
        /// assigns one of them to Displayed_image_path, and the constructor starts with the RS one.
        /// </summary>
        const string RC_PANEL_IMAGE_PATH = @"/Icons/Panels/Rc panel no buttons.png";
        const string RX_PANEL_IMAGE_PATH = @"/Icons/Panels/Rx panel no buttons.png";

        //RS image paths
        static string rs_down_button_image_path;
        /// <summary>
        /// These image path fields are static and start as null. The constructor fills in the four
        /// RS ones, and the RC and RX ones stay null until the first telemetry event for that robot
        /// type.
        /// </summary>
        static string rs_up_button_image_path;
        static string rs_return_button_image_path;
        static string rs_go_button_image_path;

        //RC image paths
        static string rc_home_button_image_path;
        static string rc_left_arrow_button_image_path;
        static string rc_ok_button_image_path;
        static string rc_right_arrow_button_image_path;
        static string rc_settings_button_image_path;
        static string rc_stop_button_image_path;

        //RX image paths
        static string rx_go_button_image_path;
        static string rx_stop_button_image_path;

        //RS names
        const string RS_DOWN_BUTTON_IMAGE_PATH_COLOR = @"/Icons/Panels/Rs Down button black.png";
        /// <summary>
        /// Each RS button has two images. The _COLOR variants are set by the constructor and
        /// whenever telemetry reports the button released. The plain variants are set while
        /// telemetry reports it pressed.
        /// </summary>
        const string RS_UP_BUTTON_IMAGE_PATH_COLOR = @"/Icons/Panels/Rs Up button black.png";
        const string RS_GO_BUTTON_IMAGE_PATH_COLOR = @"/Icons/Panels/Rs Go button black.png";
        const string RS_RETURN_BUTTON_IMAGE_PATH_COLOR = @"/Icons/Panels/Rs Return button black.png";
        const string RS_DOWN_BUTTON_IMAGE_PATH = @"/Icons/Panels/Rs Down button.png";
        const string RS_UP_BUTTON_IMAGE_PATH = @"/Icons/Panels/Rs Up button.png";
        const string RS_GO_BUTTON_IMAGE_PATH = @"/Icons/Panels/Rs Go button.png";
        const string RS_RETURN_BUTTON_IMAGE_PATH = @"/Icons/Panels/Rs Return button.png";

        //RC names
        const string RC_HOME_BUTTON_IMAGE_PATH = @"/Icons/Panels/Rc home button.png";
        /// <summary>
        /// Each RC and RX button has one image. The telemetry handler assigns that same path in
        /// both the pressed and released branches, so only the background string and State follow a
        /// press.
        /// </summary>
        const string RC_LEFT_ARROW_BUTTON_IMAGE_PATH = @"/Icons/Panels/Rc left arrow button.png";
        const string RC_OK_BUTTON_IMAGE_PATH = @"/Icons/Panels/Rc ok button.png";
        const string RC_RIGHT_ARROW_BUTTON_IMAGE_PATH = @"/Icons/Panels/Rc right arrow button.png";
        const string RC_SETTINGS_BUTTON_IMAGE_PATH = @"/Icons/Panels/Rc settings button.png";
        const string RC_STOP_BUTTON_IMAGE_PATH = @"/Icons/Panels/Rc stop button.png";

        //RX names
        const string RX_GO_BUTTON_IMAGE_PATH = @"/Icons/Panels/Rx go button.png";
        const string RX_STOP_BUTTON_IMAGE_PATH = @"/Icons/Panels/Rx stop button.png";

        //RS image paths
        public string Rs_down_button_image_path
        {
            get
            {
                return rs_down_button_image_path;
            }
            set
            {
                rs_down_button_image_path = value;
                // The string passed to On_property_changed must match the property name exactly,
                // because WPF bindings find the changed property by that text. Renaming the
                // property without updating this string stops its updates from reaching the view.
                On_property_changed("Rs_down_button_image_path");
            }
        }
        public string Rs_up_button_image_path
        {
            get
            {
                return rs_up_button_image_path;
            }
            set
            {
                rs_up_button_image_path = value;
                On_property_changed("Rs_up_button_image_path");
            }
        }
        public string Rs_return_button_image_path
        {
            get
            {
                return rs_return_button_image_path;
            }
            set
            {
                rs_return_button_image_path = value;
                On_property_changed("Rs_return_button_image_path");
            }
        }
        public string Rs_go_button_image_path
        {
            get
            {
                return rs_go_button_image_path;
            }
            set
            {
                rs_go_button_image_path = value;
                On_property_changed("Rs_go_button_image_path");
            }
        }

        //RC image paths
        public string Rc_home_button_image_path
        {
            get
            {
                return rc_home_button_image_path;
            }
            set
            {
                rc_home_button_image_path = value;
                On_property_changed("Rc_home_button_image_path");
            }
        }
        public string Rc_left_arrow_button_image_path
        {
            get
            {
                return rc_left_arrow_button_image_path;
            }
            set
            {
                rc_left_arrow_button_image_path = value;
                On_property_changed("Rc_left_arrow_button_image_path");
            }
        }
        public string Rc_ok_button_image_path
        {
            get
            {
                return rc_ok_button_image_path;
            }
            set
            {
                rc_ok_button_image_path = value;
                On_property_changed("Rc_ok_button_image_path");
            }
        }
        public string Rc_right_arrow_button_image_path
        {
            get
            {
                return rc_right_arrow_button_image_path;
            }
            set
            {
                rc_right_arrow_button_image_path = value;
                On_property_changed("Rc_right_arrow_button_image_path");
            }
        }
        public string Rc_settings_button_image_path
        {
            get
            {
                return rc_settings_button_image_path;
            }
            set
            {
                rc_settings_button_image_path = value;
                On_property_changed("Rc_settings_button_image_path");
            }
        }
        public string Rc_stop_button_image_path
        {
            get
            {
                return rc_stop_button_image_path;
            }
            set
            {
                rc_stop_button_image_path = value;
                On_property_changed("Rc_stop_button_image_path");
            }
        }

        //RX image paths
        public string Rx_go_button_image_path
        {
            get
            {
                return rx_go_button_image_path;
            }
            set
            {
                rx_go_button_image_path = value;
                On_property_changed("Rx_go_button_image_path");
            }
        }
        public string Rx_stop_button_image_path
        {
            get
            {
                return rx_stop_button_image_path;
            }
            set
            {
                rx_stop_button_image_path = value;
                On_property_changed("Rx_stop_button_image_path");
            }
        }

        //the mini control panel image displayed
        static string panel_image_path;
        public string Panel_image_path
        {
            get
            {
                return panel_image_path;
            }
            set
            {
                panel_image_path = value;
                On_property_changed("Panel_image_path");
            }
        }

        /// <summary>
        /// Instance field. Each telemetry event first sets it to enable, then sets it to error if
        /// any checked button of the connected robot reads as pressed.
        /// </summary>
        GuiVariables.ComponentState state;
        /// <summary>
        /// state of the entire buttons view
        /// </summary> 
        public GuiVariables.ComponentState State
        {
            get => state;
            set
            {
                state = value;
                On_property_changed("State");
            }
        }

        //grid background properties in the buttons view
        static AlignmentX grid_default_background_image_alignment_x;
        /// <summary>
        /// The grid background settings are static. The constructor sets them to left and bottom
        /// alignment, no stretch, tiling, and the opacity from GuiVariables, and nothing else in
        /// this class changes them.
        /// </summary>
        static AlignmentY grid_default_background_image_alignment_y;
        static Stretch grid_default_background_image_stretch;
        static TileMode grid_default_background_tile_mode;
        static double grid_default_background_opacity;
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

        //the image displayed in the view based on the robot type
        string displayed_image_path;
        /// <summary>
        /// The constructor sets this to the RS panel image. Handle_selected_robot_change_event
        /// replaces it with the panel image of the newly selected robot type.
        /// </summary>
        public string Displayed_image_path
        {
            get
            {
                return displayed_image_path;
            }
            set
            {
                displayed_image_path = value;
                // As with Background_image_path, a null is stored without raising change
                // notification.
                if (value is null) return;
                On_property_changed("Displayed_image_path");
            }
        }

        //RS backgrounds
        static string rs_down_arrow_background;
        /// <summary>
        /// These background fields are static. Telemetry sets each to "#FF008F4A" when its button
        /// reads as pressed and to an empty string otherwise. Fake_button sets "#FF008F4A" on the
        /// buttons that match its index.
        /// </summary>
        static string rs_go_arrow_background;
        static string rs_return_arrow_background;
        static string rs_up_arrow_background;

        //RC backgrounds
        static string rc_home_button_background;
        static string rc_right_arrow_button_background;
        static string rc_ok_button_background;
        static string rc_left_arrow_button_background;
        static string rc_settings_button_background;
        static string rc_stop_button_background;

        //RX backgrounds
        static string rx_go_button_background;
        static string rx_stop_button_background;

        // RS
        public string Rs_down_arrow_background
        {
            get
            {
                return rs_down_arrow_background;
            }
            set
            {
                rs_down_arrow_background = value;
                On_property_changed("Rs_down_arrow_background");
            }
        }
        public string Rs_go_arrow_background
        {
            get
            {
                return rs_go_arrow_background;
            }
            set
            {
                rs_go_arrow_background = value;
                On_property_changed("Rs_go_arrow_background");
            }
        }
        public string Rs_return_arrow_background
        {
            get
            {
                return rs_return_arrow_background;
            }
            set
            {
                rs_return_arrow_background = value;
                On_property_changed("Rs_return_arrow_background");
            }
        }
        public string Rs_up_arrow_background
        {
            get
            {
                return rs_up_arrow_background;
            }
            set
            {
                rs_up_arrow_background = value;
                On_property_changed("Rs_up_arrow_background");
            }
        }

        // RC
        public string Rc_home_button_background
        {
            get
            {
                return rc_home_button_background;
            }
            set
            {
                rc_home_button_background = value;
                On_property_changed("Rc_home_button_background");
            }
        }
        public string Rc_right_arrow_button_background
        {
            get
            {
                return rc_right_arrow_button_background;
            }
            set
            {
                rc_right_arrow_button_background = value;
                On_property_changed("Rc_right_arrow_button_background");
            }
        }
        public string Rc_ok_button_background
        {
            get
            {
                return rc_ok_button_background;
            }
            set
            {
                rc_ok_button_background = value;
                On_property_changed("Rc_ok_button_background");
            }
        }
        public string Rc_left_arrow_button_background
        {
            get
            {
                return rc_left_arrow_button_background;
            }
            set
            {
                rc_left_arrow_button_background = value;
                On_property_changed("Rc_left_arrow_button_background");
            }
        }
        public string Rc_settings_button_background
        {
            get
            {
                return rc_settings_button_background;
            }
            set
            {
                rc_settings_button_background = value;
                On_property_changed("Rc_settings_button_background");
            }
        }
        public string Rc_stop_button_background
        {
            get
            {
                return rc_stop_button_background;
            }
            set
            {
                rc_stop_button_background = value;
                On_property_changed("Rc_stop_button_background");
            }
        }

        // RX
        public string Rx_go_button_background
        {
            get
            {
                return rx_go_button_background;
            }
            set
            {
                rx_go_button_background = value;
                On_property_changed("Rx_go_button_background");
            }
        }
        public string Rx_stop_button_background
        {
            get
            {
                return rx_stop_button_background;
            }
            set
            {
                rx_stop_button_background = value;
                On_property_changed("Rx_stop_button_background");
            }
        }

        //checker to determine whether user has clicked any button
        static Boolean User_pressed;
        static int user_presses;  // counts the presses, so only the last one's delay clears User_pressed

        #endregion // Public Properties

        //indexes for buttons in robot telemtry response
        public enum RS_robot_buttons_index
        {
            /// <summary>
            /// Each member is a mask that Check_button_pressed ANDs with the telemetry button
            /// value. Go, down, up and cancel take the distinct single bits 1, 2, 4 and 8.
            /// </summary>
            button_go = 1,
            button_down = 2,
            button_up = 4,
            button_cancel = 8,
            button_stop = 9
        };
        /// <summary>
        /// Six single-bit masks from 1 to 32, so any mix of RC buttons fits in one value. For
        /// example, 34 means left arrow (2) and home (32) are held together.
        /// </summary>
        public enum RC_robot_buttons_index
        {
            button_ok = 1,
            button_left_arrow = 2,
            button_right_arrow = 4,
            button_stop = 8,
            button_settings = 16,
            button_home = 32
        };

        /// <summary>
        /// RX reports its two buttons on bits 1 and 2, so a value of 3 means both are down.
        /// </summary>
        public enum RX_robot_buttons_index
        {
            button_go = 1,
            button_stop = 2
        };

        #region Constructor

        //Constructs a new instance of the ButtonsView ViewModel class.
        public ButtonsViewViewModel()
        {
            //subscribe to server events
            Publisher.Instance.Raise_custom_event += Process_event_core;

            //initialise commands
            Border_double_click_command = new RelayCommand<object>(Border_resize);
            Fake_button_command = new RelayCommand<byte>(Fake_button);

            //setting default values for background grid
            Grid_default_background_image_alignment_x = AlignmentX.Left;
            Grid_default_background_image_alignment_y = AlignmentY.Bottom;
            Grid_default_background_image_stretch = Stretch.None;
            Grid_default_background_image_tile_mode = TileMode.Tile;
            Grid_default_background_image_opacity = GuiVariables.GRID_DEFAULT_BACKGROUND_IMAGE_OPACITY;

            // Starts false so the first telemetry event can update the buttons. The press counter
            // stays at its default of zero.
            User_pressed = false;

            //default settings
            Buttons_border_height = "Auto";
            // The RS images start in their _COLOR variants, matching the RS panel and visibility
            // set just below.
            Rs_go_button_image_path = RS_GO_BUTTON_IMAGE_PATH_COLOR;
            Rs_return_button_image_path = RS_RETURN_BUTTON_IMAGE_PATH_COLOR;
            Rs_up_button_image_path = RS_UP_BUTTON_IMAGE_PATH_COLOR;
            Rs_down_button_image_path = RS_DOWN_BUTTON_IMAGE_PATH_COLOR;

            //default settings to be RS robot by default as it is the default selected robot
            Displayed_image_path = RS_PANEL_IMAGE_PATH;
            // The same Visible, Collapsed, Collapsed pattern as the RS branch of
            // Handle_selected_robot_change_event, so the view starts in that state.
            Rs_buttons_visibility = Visibility.Visible;
            Rc_buttons_visibility = Visibility.Collapsed;
            Rx_buttons_visibility = Visibility.Collapsed;
        }
        #endregion // Constructor

        #region Private Methods

        /// <summary>
        /// processes all the server events and call the appropriate functions to handle the events
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="event_to_process"></param>
        private void Process_event_core(object sender, BaseEventArgs event_to_process)
        {
            //resolve different types of event and call the handler appropriately
            if (event_to_process is TelemetryResponseEvent)
            {
                // Event types other than these two are ignored. Each as-cast follows a matching is
                // test, so it cannot yield null.
                Handle_telemetry_response_event(event_to_process as TelemetryResponseEvent);
            }
            else if (event_to_process is ConnectedRobotChangeEvent)
            {
                Handle_selected_robot_change_event(event_to_process as ConnectedRobotChangeEvent);
            }
        }

        /// <summary>
        /// handles the event when user changes the robot selection
        /// depending on the new robot type, updates background image
        /// visibility of buttons
        /// </summary>
        /// <param name="selected_robot_change_event"></param>
        private void Handle_selected_robot_change_event(ConnectedRobotChangeEvent selected_robot_change_event)
        {
            // Switches on the type carried by the event. Any other type falls to default and keeps
            // the previous panel and visibilities. Button images, backgrounds and State are not
            // reset here; they keep their values until telemetry for the new type rewrites them.
            switch (selected_robot_change_event.Robot_type)
            {
                case RobotType.RS:
                    Displayed_image_path = RS_PANEL_IMAGE_PATH;
                    Rs_buttons_visibility = Visibility.Visible;
                    Rc_buttons_visibility = Visibility.Collapsed;
                    Rx_buttons_visibility = Visibility.Collapsed;
                    break;
                case RobotType.RC:
                    Displayed_image_path = RC_PANEL_IMAGE_PATH;
                    Rs_buttons_visibility = Visibility.Collapsed;
                    Rc_buttons_visibility = Visibility.Visible;
                    Rx_buttons_visibility = Visibility.Collapsed;
                    break;
                case RobotType.RX:
                    Displayed_image_path = RX_PANEL_IMAGE_PATH;
                    Rs_buttons_visibility = Visibility.Collapsed;
                    Rc_buttons_visibility = Visibility.Collapsed;
                    Rx_buttons_visibility = Visibility.Visible;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// handles the telemetry response event
        /// detects and updates the appropriate button when a press is detected
        /// </summary>
        /// <param name="telemetry_response_event"></param>

        public void Handle_telemetry_response_event(TelemetryResponseEvent telemetry_response_event)
        {
            try
            {
                // Copies the event's Response_info into a new collection. It is indexed below by
                // the telemetry message id, so that position must hold the telemetry entry.
                ObservableCollection<ResponseInfoType> Response_info = new ObservableCollection<ResponseInfoType>(telemetry_response_event.Response_info);
                // If the id from Manager is out of range, the indexing below throws and the catch
                // passes the error to Manager.Catch_exception. State has already been set to
                // enable by then, and the buttons keep their previous values.
                int message_id = Manager.Get_robot_api_message_id("telemetry");
                // Maps telemetry field names to positions in api_parameters. A missing
                // "robot_buttons" key throws KeyNotFoundException, which the same catch handles.
                Dictionary<string, int> telemetry_data_dictionary = telemetry_response_event.Telemetry_data_dictionary;

                // Reset before the checks, so State reports error only when a button in this reply
                // is pressed. It is set even while User_pressed blocks the button updates below.
                State = GuiVariables.ComponentState.enable;

                // Uses the globally connected robot type, not anything in the event, so each reply
                // is read with the masks of the robot currently selected.
                switch (Connected_robot_type)
                {

                    // Each check re-reads the same parameter and tests one bit. Example: a
                    // parameter of 6 sets down (2) and up (4). Those two get their plain images
                    // and "#FF008F4A", go and return get their _COLOR images and an empty string,
                    // and State ends as error.
                    case RobotType.RS:
                        //updates the buttons only if user is not pressing the button on UI
                        if (!User_pressed)
                        {
                            //checks whether the desired button is pressed and change the color of the button accordingly
                            if (Check_button_pressed((int)RS_robot_buttons_index.button_down, Response_info[message_id].api_parameters[telemetry_data_dictionary["robot_buttons"]].parameter))
                            {
                                State = GuiVariables.ComponentState.error;
                                Rs_down_button_image_path = RS_DOWN_BUTTON_IMAGE_PATH;
                                Rs_down_arrow_background = "#FF008F4A";
                            }
                            else
                            {
                                Rs_down_button_image_path = RS_DOWN_BUTTON_IMAGE_PATH_COLOR;
                                Rs_down_arrow_background = "";
                            }
                            if (Check_button_pressed((int)RS_robot_buttons_index.button_go, Response_info[message_id].api_parameters[telemetry_data_dictionary["robot_buttons"]].parameter))
                            {
                                State = GuiVariables.ComponentState.error;
                                Rs_go_button_image_path = RS_GO_BUTTON_IMAGE_PATH;
                                Rs_go_arrow_background = "#FF008F4A";
                            }
                            else
                            {
                                Rs_go_button_image_path = RS_GO_BUTTON_IMAGE_PATH_COLOR;
                                Rs_go_arrow_background = "";
                            }
                            // The cancel bit (8) drives the return button's image and background.
                            if (Check_button_pressed((int)RS_robot_buttons_index.button_cancel, Response_info[message_id].api_parameters[telemetry_data_dictionary["robot_buttons"]].parameter))
                            {
                                State = GuiVariables.ComponentState.error;
                                Rs_return_button_image_path = RS_RETURN_BUTTON_IMAGE_PATH;
                                Rs_return_arrow_background = "#FF008F4A";
                            }
                            else
                            {
                                Rs_return_button_image_path = RS_RETURN_BUTTON_IMAGE_PATH_COLOR;
                                Rs_return_arrow_background = "";
                            }
                            if (Check_button_pressed((int)RS_robot_buttons_index.button_up, Response_info[message_id].api_parameters[telemetry_data_dictionary["robot_buttons"]].parameter))
                            {
                                State = GuiVariables.ComponentState.error;
                                Rs_up_button_image_path = RS_UP_BUTTON_IMAGE_PATH;
                                Rs_up_arrow_background = "#FF008F4A";
                            }
                            else
                            {
                                Rs_up_button_image_path = RS_UP_BUTTON_IMAGE_PATH_COLOR;
                                Rs_up_arrow_background = "";
                            }
                        }
                        break;

                    // Same pattern as RS over six bits, one per RC button. Example: a parameter of
                    // 40 sets stop (8) and home (32), so those two backgrounds are set and State
                    // becomes error.
                    case RobotType.RC:
                        //updates the buttons only if user is not pressing the button on UI
                        if (!User_pressed)
                        {
                            if (Check_button_pressed((int)RC_robot_buttons_index.button_home, Response_info[message_id].api_parameters[telemetry_data_dictionary["robot_buttons"]].parameter))
                            {
                                State = GuiVariables.ComponentState.error;
                                Rc_home_button_image_path = RC_HOME_BUTTON_IMAGE_PATH;
                                Rc_home_button_background = "#FF008F4A";
                            }
                            else
                            {
                                Rc_home_button_image_path = RC_HOME_BUTTON_IMAGE_PATH;
                                Rc_home_button_background = "";
                            }
                            if (Check_button_pressed((int)RC_robot_buttons_index.button_left_arrow, Response_info[message_id].api_parameters[telemetry_data_dictionary["robot_buttons"]].parameter))
                            {
                                State = GuiVariables.ComponentState.error;
                                Rc_left_arrow_button_image_path = RC_LEFT_ARROW_BUTTON_IMAGE_PATH;
                                Rc_left_arrow_button_background = "#FF008F4A";
                            }
                            else
                            {
                                Rc_left_arrow_button_image_path = RC_LEFT_ARROW_BUTTON_IMAGE_PATH;
                                Rc_left_arrow_button_background = "";
                            }
                            if (Check_button_pressed((int)RC_robot_buttons_index.button_ok, Response_info[message_id].api_parameters[telemetry_data_dictionary["robot_buttons"]].parameter))
                            {
                                State = GuiVariables.ComponentState.error;
                                Rc_ok_button_image_path = RC_OK_BUTTON_IMAGE_PATH;
                                Rc_ok_button_background = "#FF008F4A";
                            }
                            else
                            {
                                Rc_ok_button_image_path = RC_OK_BUTTON_IMAGE_PATH;
                                Rc_ok_button_background = "";
                            }
                            if (Check_button_pressed((int)RC_robot_buttons_index.button_right_arrow, Response_info[message_id].api_parameters[telemetry_data_dictionary["robot_buttons"]].parameter))
                            {
                                State = GuiVariables.ComponentState.error;
                                Rc_right_arrow_button_image_path = RC_RIGHT_ARROW_BUTTON_IMAGE_PATH;
                                Rc_right_arrow_button_background = "#FF008F4A";
                            }
                            else
                            {
                                Rc_right_arrow_button_image_path = RC_RIGHT_ARROW_BUTTON_IMAGE_PATH;
                                Rc_right_arrow_button_background = "";
                            }
                            if (Check_button_pressed((int)RC_robot_buttons_index.button_settings, Response_info[message_id].api_parameters[telemetry_data_dictionary["robot_buttons"]].parameter))
                            {
                                State = GuiVariables.ComponentState.error;
                                Rc_settings_button_image_path = RC_SETTINGS_BUTTON_IMAGE_PATH;
                                Rc_settings_button_background = "#FF008F4A";
                            }
                            else
                            {
                                Rc_settings_button_image_path = RC_SETTINGS_BUTTON_IMAGE_PATH;
                                Rc_settings_button_background = "";
                            }
                            if (Check_button_pressed((int)RC_robot_buttons_index.button_stop, Response_info[message_id].api_parameters[telemetry_data_dictionary["robot_buttons"]].parameter))
                            {
                                State = GuiVariables.ComponentState.error;
                                Rc_stop_button_image_path = RC_STOP_BUTTON_IMAGE_PATH;
                                Rc_stop_button_background = "#FF008F4A";
                            }
                            else
                            {
                                Rc_stop_button_image_path = RC_STOP_BUTTON_IMAGE_PATH;
                                Rc_stop_button_background = "";
                            }
                        }
                        break;

                    // Two checks over bits 1 and 2. A parameter of 0 clears both backgrounds and
                    // leaves State at enable.
                    case RobotType.RX:
                        //updates the buttons only if user is not pressing the button on UI
                        if (!User_pressed)
                        {
                            if (Check_button_pressed((int)RX_robot_buttons_index.button_go, Response_info[message_id].api_parameters[telemetry_data_dictionary["robot_buttons"]].parameter))
                            {
                                State = GuiVariables.ComponentState.error;
                                Rx_go_button_image_path = RX_GO_BUTTON_IMAGE_PATH;
                                Rx_go_button_background = "#FF008F4A";
                            }
                            else
                            {
                                Rx_go_button_image_path = RX_GO_BUTTON_IMAGE_PATH;
                                Rx_go_button_background = "";
                            }
                            if (Check_button_pressed((int)RX_robot_buttons_index.button_stop, Response_info[message_id].api_parameters[telemetry_data_dictionary["robot_buttons"]].parameter))
                            {
                                State = GuiVariables.ComponentState.error;
                                Rx_stop_button_image_path = RX_STOP_BUTTON_IMAGE_PATH;
                                Rx_stop_button_background = "#FF008F4A";
                            }
                            else
                            {
                                Rx_stop_button_image_path = RX_STOP_BUTTON_IMAGE_PATH;
                                Rx_stop_button_background = "";
                            }
                        }
                        break;

                    // For any other robot type every button is left unchanged, though State has
                    // already become enable.
                    default:
                        break;
                }
            }
            catch (Exception error)
            {
                //catch error
                Manager.Catch_exception(error, "Handle_telemetry_response_event");
            }
        }

        /// <summary>
        /// checks whether a button is pressed in the given bitmap
        /// </summary>
        /// <param name="checked_button"></param>
        /// <param name="buttons"></param>
        /// <returns></returns>
        private bool Check_button_pressed(int checked_button, double buttons)
        {
            // The double is truncated to int before the AND. Example: 6.0 becomes 6 (binary 110).
            // Checking 2 gives 2 & 6 = 2, so true; checking 1 gives 1 & 6 = 0, so false. A mask
            // with several bits returns true if any one of them is set.
            if ((checked_button & (int)buttons) != 0)
                return true;
            return false;
        }

        /// <summary>
        /// function to enlarge the button visibility on the button panel
        /// </summary>
        /// <param name="name"></param>
        private void Border_resize(object name)
        {
            // Tests the backing field, which the constructor set to "Auto". The first double-click
            // switches to GuiVariables.MIN_BORDER_HEIGHT and the next switches back. Any value
            // other than "Auto" also goes back to "Auto".
            if (buttons_border_height == "Auto")
                Buttons_border_height = GuiVariables.MIN_BORDER_HEIGHT;
            else Buttons_border_height = "Auto";
        }

        /// <summary>
        /// fake button by calling the server function
        /// </summary>
        /// <param name="button_index"></param>
        private async void Fake_button(byte button_index)
        {
            //This sets a flag to dictate the button change color 
            //mannually instead of periodicly sending API requests to get 
            //the robot telemetry
            User_pressed = true;
            // The press number is captured before the delay. The test after the await can then
            // tell whether a newer press has started in the meantime.
            int press = ++user_presses;
            // One second of hold. During that time every telemetry event skips the button updates,
            // so the backgrounds set below stay in place.
            int delay_time = 1000;
            // The request goes to the server before any background is set, and the call is not
            // awaited here.
            Manager.Robot_fake_button_press(button_index);
            // Lights the matching button of every robot type at once, since only the visible set
            // is shown. Images are not changed, and nothing here clears the backgrounds; telemetry
            // rewrites them once the flag drops.
            switch (button_index)
            {
                // Index 0 lights RS go, RC ok and RX go. These are all bit 1 in their enums.
                case 0:
                    Rs_go_arrow_background = "#FF008F4A";
                    Rc_ok_button_background = "#FF008F4A";
                    Rx_go_button_background = "#FF008F4A";
                    break;
                // Index 1 lights RS return, RC left arrow and RX stop.
                case 1:
                    Rs_return_arrow_background = "#FF008F4A";
                    Rc_left_arrow_button_background = "#FF008F4A";
                    Rx_stop_button_background = "#FF008F4A";
                    break;
                // Indexes 2 and 3 have no RX button, and indexes 4 and 5 light only RC buttons.
                case 2:
                    Rs_up_arrow_background = "#FF008F4A";
                    Rc_right_arrow_button_background = "#FF008F4A";
                    break;
                case 3:
                    Rs_down_arrow_background = "#FF008F4A";
                    Rc_stop_button_background = "#FF008F4A";
                    break;
                case 4:

                    Rc_settings_button_background = "#FF008F4A";
                    break;
                case 5:
                    Rc_home_button_background = "#FF008F4A";
                    break;
                // A larger index still reaches Manager.Robot_fake_button_press and still starts
                // the one-second hold, but lights no button.
                default:
                    break;
            }
            // The method is async void, so the command cannot await it or see its exceptions.
            // While this delay runs, telemetry events keep arriving and skip the button updates.
            await Task.Delay(delay_time);
            // If two presses come less than a second apart, only the second one's delay clears
            // the flag, so its hold lasts the full second.
            if (press == user_presses)
                User_pressed = false;
        }
        /// <summary>
        /// Returns a single-bit mask for a zero-based position. For example, 0 gives 1 and 5 gives
        /// 32, the same values as the RC enum members. C# uses only the low five bits of an int
        /// shift count, so 32 gives 1 again.
        /// </summary>
        private int Bit_bitmap(int bit)
        {
            return 1 << bit;
        }
        #endregion // Private Methods
    }
}
