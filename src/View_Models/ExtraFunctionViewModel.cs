namespace GUI.View_Models {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using GalaSoft.MvvmLight.Command;
    using Server;
    using Server.Events;
    using static Server.GlobalVariables;
    using System.Diagnostics;
    using System.Windows;

    /// <summary>
    /// Main window view model of type <see cref="ViewModelBase"/> used to configure robot settings and perform extra functions
    /// </summary>
    public class ExtraFunctionViewModel : ViewModelBase {
        /// <summary>
        /// <see cref="ExtraFunctionViewModel"/> is a singleton class
        /// </summary>
        private static volatile ExtraFunctionViewModel instance;

        #region Attributes
        /// <summary>
        /// Visibility indicator for parts that are enabled for robotic base stations
        /// </summary>
        private bool buttons_enable;
        /// <summary>
        /// Visibility indicator for parts that are enabled for dumb terminals
        /// </summary>
        private bool final_test_functions_enable;
        /// <summary>
        /// The direction of motor mowingmotor to be set
        /// </summary>
        private string mow_direction_left;
        /// <summary>
        /// The direction of motor mowingmotor to be set
        /// </summary>
        private string mow_direction_right;
        /// <summary>
        /// The pwm of motor mowingmotor to be set
        /// </summary>
        private string mow_pwm_left;
        /// <summary>
        /// The pwm of motor mowingmotor to be set
        /// </summary>
        private string mow_pwm_right;
        /// <summary>
        /// The direction of motor leftmotor to be set
        /// </summary>
        private string drive_direction_left;
        /// <summary>
        /// The direction of motor rightmotor to be set
        /// </summary>
        private string drive_direction_right;
        /// <summary>
        /// The pwm of motor leftmotor to be set
        /// </summary>
        private string drive_pwm_left;
        /// <summary>
        /// The pwm of motor rightmotor to be set
        /// </summary>
        private string drive_pwm_right;
        /// <summary>
        /// Selected Eeprom parameter
        /// </summary>
        private string selected_eeprom_param;
        /// <summary>
        /// Eeprom parameter request result
        /// </summary>
        private string eeprom_param_result;
        /// <summary>
        /// Eeprom parameter default result
        /// </summary>
        private string eeprom_param_default_result;
        /// <summary>
        /// Holds hardcoded list of eeprom names to populate the data box
        /// </summary>
        private Dictionary<int, string> eeprom_param_names;
        /// <summary>
        /// Holds requested eeprom to populate the list box
        /// </summary>
        private List<string> requsted_eeprom_param_names;
        /// <summary>
        /// Selected Eeprom string
        /// </summary>
        private string selected_eeprom_string;
        /// <summary>
        /// Eeprom string request result
        /// </summary>
        private string eeprom_string_result;
        /// <summary>
        /// Eeprom string default result
        /// </summary>
        private string eeprom_string_default_result;
        /// <summary>
        /// Holds hardcoded list of eeprom names to populate the data box
        /// </summary>
        private Dictionary<int, string> eeprom_string_names;
        /// <summary>
        /// Holds requested eeprom to populate the list box
        /// </summary>
        private List<string> requsted_eeprom_string_names;
        /// <summary>
        /// Holds hardcoded list of miscellaneous names to populate the data box
        /// </summary>
        private Dictionary<int, string> miscellaneous_names;
        /// <summary>
        /// Holds selected miscellaneous id
        /// </summary>
        private string selected_miscellaneous_id;
        /// <summary>
        /// Holds requested miscellaneous ids to populate the list box
        /// </summary>
        private List<string> requsted_miscellaneous_id_names;
        /// <summary>
        /// Holds selected miscellaneous params
        /// </summary>
        private string miscellaneous_params;
        /// <summary>
        /// Holds textbox animation background colour
        /// </summary>
        private static string textBox_animation_background;
        /// <summary>
        /// Holds textbox animation trigger state
        /// </summary>
        private static bool animationBool;
        /// <summary>
        /// Which bit test do we wish to monitor
        /// </summary>
        private static string bit_test_type;
        /// <summary>
        /// Failure number to pass to the parser
        /// </summary>
        private string bit_test_faliure;
        /// <summary>
        /// Error strings to be displayed
        /// </summary>
        private string bit_error_messages;
        /// <summary>
        /// Allow the user to select which robot type these messages will be generated for, need this if a navigation board is connected
        /// </summary>
        private GlobalVariables.RobotType bit_parse_robot_type;
        /// <summary>
        /// Should be this robots message strings
        /// </summary>
        private static List<string> bit_parse_tests_type;
        #endregion

        /// <summary>
        /// <see cref="ExtraFunctionViewModel"/> is a singleton class, this returns the instance of the class
        /// </summary>
        public static ExtraFunctionViewModel Instance {
            // Double-checked locking. The outer test skips the lock once the instance is built.
            // The inner test stops two threads that both saw null from each creating one. The
            // volatile field makes the finished instance visible to other threads.
            get {
                if (instance == null) {
                    lock (lockObj) {
                        if (instance == null) { instance = new ExtraFunctionViewModel(); }
                    }
                }
                return instance;
            }
        }

        #region Public class variables
        /// <summary>
        /// The command for the Final test enable button. Triggers Final_test_enable method.
        /// </summary>
        public RelayCommand Final_test_enable_command { get; set; }
        /// <summary>
        /// The command for the reset button. Triggers Reset_perform method.
        /// </summary>
        public RelayCommand Reset_command { get; set; }
        /// <summary>
        /// The command for the start drive motor button. Triggers Start_drive_motor method.
        /// </summary>
        public RelayCommand Drive_motor_start_command { get; set; }
        /// <summary>
        /// The command for the stop drive motor button. Triggers Stop_drive_motor method.
        /// </summary>
        public RelayCommand Drive_motor_stop_command { get; set; }
        /// <summary>
        /// The command for the start mowing motor button. Triggers Start_mow_motor method.
        /// </summary>
        public RelayCommand Mow_motor_start_command { get; set; }
        /// <summary>
        /// The command for the stop mowing motor button. Triggers Stop_mow_motor method.
        /// </summary>
        public RelayCommand Mow_motor_stop_command { get; set; }
        /// <summary>
        /// The command for the eeprom param textbox text change. Triggers Eerpom_param_textbox_text_changed method.
        /// </summary>
        public RelayCommand<string> Eeprom_param_textbox_text_changed_command { get; set; }
        /// <summary>
        /// The command for the eeprom param listbox selected item. Triggers Eerpom_param_listbox_select method.
        /// </summary>
        public RelayCommand<string> Eeprom_param_listbox_select_command { get; set; }
        /// <summary>
        /// The command for the eeprom param set button. Triggers Eerpom_param_set method.
        /// </summary>
        public RelayCommand<string> Eeprom_param_set_command { get; set; }
        /// <summary>
        /// The command for the eeprom string textbox text change. Triggers Eerpom_string_textbox_text_changed method.
        /// </summary>
        public RelayCommand<string> Eeprom_string_textbox_text_changed_command { get; set; }
        /// <summary>
        /// The command for the eeprom string listbox selected item. Triggers Eerpom_string_listbox_select method.
        /// </summary>
        public RelayCommand<string> Eeprom_string_listbox_select_command { get; set; }
        /// <summary>
        /// The command for the eeprom string set button. Triggers Eerpom_string_set method.
        /// </summary>
        public RelayCommand<string> Eeprom_string_set_command { get; set; }
        /// <summary>
        /// The command for the miscellaneous id textbox text change. Triggers Miscellaneous_id_textbox_text_changed method.
        /// </summary>
        public RelayCommand<string> Miscellaneous_id_textbox_text_changed_command { get; set; }
        /// <summary>
        /// The command for the miscellaneous id listbox selected item. Triggers Miscellaneous_id_listbox_select method.
        /// </summary>
        public RelayCommand<string> Miscellaneous_id_listbox_select_command { get; set; }
        /// <summary>
        /// The command for the miscellaneous send button. Triggers Miscellaneous_send method.
        /// </summary>
        public RelayCommand Miscellaneous_send_command { get; set; }
        /// <summary>
        /// The command to get and populate the bit error messages. Triggers Get_bit_error_messages method.
        /// </summary>
        public RelayCommand Get_bit_error_messages_command { get; set; }
        /// <summary>
        /// The command to generate a list of possible bit codes for the selected robot. Triggers Get_bit_error_messages_robot_changed method.
        /// </summary>
        public RelayCommand Get_bit_error_messages_robot_changed_command { get; set; }
        /// <summary>
        /// Gets and sets buttons_enable changes with property changed handler implementation
        /// </summary>
        public bool Buttons_enable {
            get { return buttons_enable; }
            set {
                // Setters in this class raise the notification on every assignment, even when the
                // value is unchanged.
                buttons_enable = value;
                On_property_changed("Buttons_enable");
            }
        }
        /// <summary>
        /// Gets and sets final_test_functions_enable changes with property changed handler implementation
        /// </summary>
        public bool Final_test_functions_enable {
            get { return final_test_functions_enable; }
            set {
                final_test_functions_enable = value;
                On_property_changed("Final_test_functions_enable");
            }
        }
        /// <summary>
        /// Gets and sets mow_direction_left changes with property changed handler implementation
        /// </summary>
        public string Mow_direction_left {
            get { return mow_direction_left; }
            set {
                mow_direction_left = value;
                On_property_changed("Mow_direction_left");
            }
        }
        /// <summary>
        /// Gets and sets mow_direction_right changes with property changed handler implementation
        /// </summary>
        public string Mow_direction_right {
            get { return mow_direction_right; }
            set {
                mow_direction_right = value;
                On_property_changed("Mow_direction_right");
            }
        }
        /// <summary>
        /// Gets and sets mow_pwm_left changes with property changed handler implementation
        /// </summary>
        public string Mow_pwm_left {
            get { return mow_pwm_left; }
            set {
                mow_pwm_left = value;
                On_property_changed("Mow_pwm_left");
            }
        }
        /// <summary>
        /// Gets and sets mow_pwm_right changes with property changed handler implementation
        /// </summary>
        public string Mow_pwm_right {
            get { return mow_pwm_right; }
            set {
                mow_pwm_right = value;
                On_property_changed("Mow_pwm_right");
            }
        }
        /// <summary>
        /// Gets and sets drive_direction_left changes with property changed handler implementation
        /// </summary>
        public string Drive_direction_left {
            get { return drive_direction_left; }
            set {
                drive_direction_left = value;
                On_property_changed("Drive_direction_left");
            }
        }
        /// <summary>
        /// Gets and sets drive_direction_right changes with property changed handler implementation
        /// </summary>
        public string Drive_direction_right {
            get { return drive_direction_right; }
            set {
                drive_direction_right = value;
                On_property_changed("Drive_direction_right");
            }
        }
        /// <summary>
        /// Gets and sets drive_pwm_left changes with property changed handler implementation
        /// </summary>
        public string Drive_pwm_left {
            get { return drive_pwm_left; }
            set {
                drive_pwm_left = value;
                On_property_changed("Drive_pwm_left");
            }
        }
        /// <summary>
        /// Gets and sets drive_pwm_right changes with property changed handler implementation
        /// </summary>
        public string Drive_pwm_right {
            get { return drive_pwm_right; }
            set {
                drive_pwm_right = value;
                On_property_changed("Drive_pwm_right");
            }
        }
        /// <summary>
        /// Gets and sets selected_eeprom_param changes with property changed handler implementation
        /// </summary>
        public string Selected_eeprom_param {
            get { return selected_eeprom_param; }
            set {
                selected_eeprom_param = value;
                On_property_changed("Selected_eeprom_param");
            }
        }
        /// <summary>
        /// Gets and sets eeprom_param_result changes with property changed handler implementation
        /// </summary>
        public string Eeprom_param_result {
            get { return eeprom_param_result; }
            set {
                eeprom_param_result = value;
                On_property_changed("Eeprom_param_result");
            }
        }
        /// <summary>
        /// Gets and sets eeprom_param_default_result changes with property changed handler implementation
        /// </summary>
        public string Eeprom_param_default_result {
            get { return eeprom_param_default_result; }
            set {
                eeprom_param_default_result = value;
                On_property_changed("Eeprom_param_default_result");
            }
        }
        /// <summary>
        /// Gets and sets eeprom_param_names changes with property changed handler implementation
        /// </summary>
        public Dictionary<int, string> Eeprom_param_names {
            get { return eeprom_param_names; }
            set {
                eeprom_param_names = value;
                On_property_changed("Eeprom_param_names");
            }
        }
        /// <summary>
        /// Gets and sets requsted_eeprom_param_names changes with property changed handler implementation
        /// </summary>
        public List<string> Requsted_eeprom_param_names {
            get { return requsted_eeprom_param_names; }
            set {
                requsted_eeprom_param_names = value;
                On_property_changed("Requsted_eeprom_param_names");
            }
        }
        /// <summary>
        /// Gets and sets selected_eeprom_string changes with property changed handler implementation
        /// </summary>
        public string Selected_eeprom_string {
            get { return selected_eeprom_string; }
            set {
                selected_eeprom_string = value;
                On_property_changed("Selected_eeprom_string");
            }
        }
        /// <summary>
        /// Gets and sets eeprom_string_result changes with property changed handler implementation
        /// </summary>
        public string Eeprom_string_result {
            get { return eeprom_string_result; }
            set {
                eeprom_string_result = value;
                On_property_changed("Eeprom_string_result");
            }
        }
        /// <summary>
        /// Gets and sets eeprom_string_default_result changes with property changed handler implementation
        /// </summary>
        public string Eeprom_string_default_result {
            get { return eeprom_string_default_result; }
            set {
                eeprom_string_default_result = value;
                On_property_changed("Eeprom_string_default_result");
            }
        }
        /// <summary>
        /// Gets and sets eeprom_string_names changes with property changed handler implementation
        /// </summary>
        public Dictionary<int, string> Eeprom_string_names {
            get { return eeprom_string_names; }
            set {
                eeprom_string_names = value;
                On_property_changed("Eeprom_string_names");
            }
        }
        /// <summary>
        /// Gets and sets requsted_eeprom_string_names changes with property changed handler implementation
        /// </summary>
        public List<string> Requsted_eeprom_string_names {
            get { return requsted_eeprom_string_names; }
            set {
                requsted_eeprom_string_names = value;
                On_property_changed("Requsted_eeprom_string_names");
            }
        }
        /// <summary>
        /// Gets and sets miscellaneous_names changes with property changed handler implementation
        /// </summary>
        public Dictionary<int, string> Miscellaneous_names {
            get { return miscellaneous_names; }
            set {
                miscellaneous_names = value;
                On_property_changed("Miscellaneous_names");
            }
        }
        /// <summary>
        /// Gets and sets selected_miscellaneous_id change with property changed handler implementation
        /// </summary>
        public string Selected_miscellaneous_id {
            get { return selected_miscellaneous_id; }
            set {
                selected_miscellaneous_id = value;
                On_property_changed("Selected_miscellaneous_id");
            }
        }
        /// <summary>
        /// Gets and sets requsted_miscellaneous_id_names changed with property changed handler implementation
        /// </summary>
        public List<string> Requsted_miscellaneous_id_names {
            get { return requsted_miscellaneous_id_names; }
            set {
                requsted_miscellaneous_id_names = value;
                On_property_changed("Requsted_miscellaneous_id_names");
            }
        }
        /// <summary>
        /// Gets and sets miscellaneous_params change with property changed handler implementation
        /// </summary>
        public string Miscellaneous_params {
            get { return miscellaneous_params; }
            set {
                miscellaneous_params = value;
                On_property_changed("Miscellaneous_params");
            }
        }
        /// <summary>
        /// Gets and sets textBox_animation_background change with property changed handler implementation
        /// </summary>
        public string TextBox_animation_background
        {
            // The backing field is static, so every instance shares this value.
            get { return textBox_animation_background; }
            set
            {
                textBox_animation_background = value;
                On_property_changed("TextBox_animation_background");
            }
        }
        /// <summary>
        /// Gets and sets animationBool change with property changed handler implementation
        /// </summary>
        public bool AnimationBool
        {
            get { return animationBool; }
            set
            {
                animationBool = value;
                On_property_changed("AnimationBool");
            }
        }
        /// <summary>
        /// Gets and sets bit_test_type change with property changed handler implementation
        /// </summary>
        public string Bit_test_type
        {
            // The backing field is static, so every instance shares this value.
            get
            {
                return bit_test_type;
            }
            set
            {
                bit_test_type = value;
                On_property_changed("Bit_test_type");
            }
        }
        /// <summary>
        /// Gets and sets bit_test_failure change with property changed handler implementation
        /// </summary>
        public string Bit_test_failure
        {
            get
            {
                return bit_test_faliure;
            }
            set
            {
                bit_test_faliure = value;
                On_property_changed("Bit_test_failure");
            }
        }
        /// <summary>
        /// Gets and sets bit_error_messages change with property changed handler implementation
        /// </summary>
        public string Bit_error_messages
        {
            get
            {
                return bit_error_messages;
            }
            set
            {
                bit_error_messages = value;
                On_property_changed("Bit_error_messages");
            }
        }
        /// <summary>
        /// Gets and sets bit_parse_robot_type change with property changed handler implementation
        /// </summary>
        public GlobalVariables.RobotType Bit_parse_robot_type
        {
            get
            {
                return bit_parse_robot_type;
            }
            set
            {
                bit_parse_robot_type = value;
                On_property_changed("Bit_parse_robot_type");
            }
        }
        /// <summary>
        /// Gets and sets bit_parse_tests_type change with property changed handler implementation
        /// </summary>
        public List<string> Bit_parse_tests_type
        {
            get { return bit_parse_tests_type; }
            set
            {
                bit_parse_tests_type = value;
                On_property_changed("Bit_parse_tests_type");
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Each instance subscribes to the publisher, which then holds a reference to it through
        /// the handler. Defaults are kept as text for the boxes and are parsed only when a motor
        /// starts.
        /// </summary>
        public ExtraFunctionViewModel() {
            // subscribe to event manager
            Publisher.Instance.Raise_custom_event += Process_event_core;
            // create new commands and set variable defaults
            Final_test_enable_command = new RelayCommand(Final_test_enable);
            Reset_command = new RelayCommand(Reset_perform);
            Drive_motor_start_command = new RelayCommand(Start_drive_motor);
            Drive_motor_stop_command = new RelayCommand(Stop_drive_motor);
            Mow_motor_start_command = new RelayCommand(Start_mow_motor);
            Mow_motor_stop_command = new RelayCommand(Stop_mow_motor);
            // bit 
            Get_bit_error_messages_command = new RelayCommand(Get_bit_error_messages);
            Get_bit_error_messages_robot_changed_command = new RelayCommand(Get_bit_error_messages_robot_changed);
            // eep
            Eeprom_param_textbox_text_changed_command = new RelayCommand<string>(Eeprom_param_textbox_text_changed);
            Eeprom_param_listbox_select_command = new RelayCommand<string>(Eeprom_param_listbox_select);
            Eeprom_param_set_command = new RelayCommand<string>(Eeprom_param_set);
            Eeprom_string_textbox_text_changed_command = new RelayCommand<string>(Eeprom_string_textbox_text_changed);
            Eeprom_string_listbox_select_command = new RelayCommand<string>(Eeprom_string_listbox_select);
            Eeprom_string_set_command = new RelayCommand<string>(Eeprom_string_set);
            Miscellaneous_id_textbox_text_changed_command = new RelayCommand<string>(Miscellaneous_id_textbox_text_changed);
            Miscellaneous_id_listbox_select_command = new RelayCommand<string>(Miscellaneous_id_listbox_select);
            Miscellaneous_send_command = new RelayCommand(Miscellaneous_send);

            // Buttons stay off until a robot change event reports a non-NULL type.
            Final_test_functions_enable = false;
            Buttons_enable = false;
            Mow_direction_left = "0";
            Mow_direction_right = "0";
            // 255 is the largest value the byte parse accepts.
            Mow_pwm_left = "255";
            Mow_pwm_right = "255";
            Drive_direction_left = "0";
            Drive_direction_right = "0";
            Drive_pwm_left = "255";
            Drive_pwm_right = "255";            
            TextBox_animation_background = "Transparent";
            AnimationBool = false;
        }
        #endregion

        #region Process functions
        /// <summary>
        /// Handles a connection change as per the connection event reference
        /// </summary>
        private void Process_event_core(object sender, BaseEventArgs event_to_process) {
            // Any other event type is ignored.
            if (event_to_process is ConnectedRobotChangeEvent)
                Handle_selected_robot_change_event((event_to_process as ConnectedRobotChangeEvent));
            else if (event_to_process is EepromParameterResponseEvent)
                Handle_eeprom_parameter_response_event((event_to_process as EepromParameterResponseEvent));
        }
        #endregion

        #region Event handlers      
        /// <summary>
        /// Adjusts configuration view as per when new robot connections or diconnections occur
        /// </summary>
        private void Handle_selected_robot_change_event(ConnectedRobotChangeEvent selected_robot_change_event) {
            // Only a non-NULL robot type loads the name tables. A NULL type disables the buttons
            // but keeps the previously loaded tables.
            if (selected_robot_change_event.Robot_type != RobotType.None) {
                Eeprom_param_names = Manager.Get_robot_eeprom_param_names();
                Eeprom_string_names = Manager.Get_robot_eeprom_string_names();
                Miscellaneous_names = Manager.Get_robot_miscellaneous_names();
                // Dangerous: Dependant on SRID (note that v3s are not VersionReported)
                Final_test_functions_enable = (Manager.Get_robot_info().Software_release_id > 60000) || (selected_robot_change_event.Robot_type == RobotType.RPZ_v3);
                Buttons_enable = true;
            }
            else Buttons_enable = false;
        } 
        #endregion

        // handle control events
        #region Control Event Handling
        // handle eeprom parameter response event 
        private void Handle_eeprom_parameter_response_event(EepromParameterResponseEvent eeprom_parameter_response_event) {
            
        }
        #endregion

        #region Command Functions
        /// <summary>
        /// Handles Final test enable button, Sends the EnableFinalTest command to the robot
        /// </summary>
        private void Final_test_enable() {
            Manager.Robot_extra_function(ExtraFunctionType.EnableFinalTest);
        }
        /// <summary>
        /// Handles Reset button, Sends the reset command to the robot
        /// </summary>
        private void Reset_perform() {
            Manager.Robot_reset();
        }
        /// <summary>
        /// Handles Drive motor enable button, Sends the Manager.Robot_drive_motors_enable function command with the given text box values from the page 
        /// </summary>
        private async void Start_drive_motor()
        {
            bool valid = true;
            // check validity of input parameters
            byte direction_left;
            // Each value must parse as a byte from 0 to 255; "256", "-1" or an empty box fails.
            // All four are checked before deciding, and any one failure sends nothing.
            if (!byte.TryParse(Drive_direction_left, out direction_left)) valid = false;
            byte direction_right;
            if (!byte.TryParse(Drive_direction_right, out direction_right)) valid = false;
            byte pwm_left;
            if (!byte.TryParse(Drive_pwm_left, out pwm_left)) valid = false;

            byte pwm_right;
            if (!byte.TryParse(Drive_pwm_right, out pwm_right)) valid = false;

            // Arguments go directions first, then PWMs; the mow call orders them differently.
            if (valid) Manager.Robot_drive_motors_enable(direction_left, direction_right, pwm_left, pwm_right);
            else await Open_message_dialog(GuiVariables.DialogType.Ok, "Drive Motors", "Please enter valid parameters");
        }
        /// <summary>
        /// Handles Drive motor Stop button, Sends the Stop_drive_motor function command with all the given textbox values to 0 
        /// </summary>
        private void Stop_drive_motor()
        {
            // Stops with zeros whatever the text boxes hold; their values stay for the next start.
            Manager.Robot_drive_motors_enable(0, 0, 0, 0);
        }
        /// <summary>
        /// Triggers when the bit test type is modified, so it will create the options next to create possible error messages 
        /// </summary>
        private void Get_bit_error_messages_robot_changed()
        {
            // Rebuilt whenever the parse robot type changes, replacing the previous list.
            Bit_parse_tests_type = Manager.Get_robot_bits(Bit_parse_robot_type);
        }
        /// <summary>
        /// Gets the error messages as per the test type and bit mask entered 
        /// </summary>
        private async void Get_bit_error_messages()
        {
            // Cleared first so a failed parse leaves an empty box rather than old messages.
            Bit_error_messages = string.Empty;
            int test_failure;
            // Whole decimal numbers only; "12" parses, but "0x0C" or "" opens the dialog.
            if (int.TryParse(Bit_test_failure, out test_failure))
            {
                foreach(string error in Manager.Get_bit_error_messages(Bit_test_type, Bit_parse_robot_type, test_failure))
                { 
                    // One message per line, so the text ends with a newline. Each append raises
                    // its own change notification.
                    Bit_error_messages += error + Environment.NewLine;
                }
            }
            else await Open_message_dialog(GuiVariables.DialogType.Ok, "", "Please Select Valid Values");
        }
        /// <summary>
        /// Handles Mow motor start button, Sends the Manager.Robot_mow_motors_enable function command with the given text box values from the page 
        /// </summary>
        private async void Start_mow_motor() {
            bool valid = true;
            // check validity of input parameters
            byte direction_left;
            // Same 0 to 255 byte checks as the drive motors.
            if (!byte.TryParse(Mow_direction_left, out direction_left)) valid = false;
            byte direction_right;
            if (!byte.TryParse(Mow_direction_right, out direction_right)) valid = false;
            byte pwm_left;
            if (!byte.TryParse(Mow_pwm_left, out pwm_left)) valid = false;

            byte pwm_right;
            if (!byte.TryParse(Mow_pwm_right, out pwm_right)) valid = false;

            // The mow call takes a leading 32000, then PWMs before directions, unlike the drive
            // call.
            if (valid) Manager.Robot_mow_motors_enable(32000, pwm_left, pwm_right, direction_left, direction_right);
            else await Open_message_dialog(GuiVariables.DialogType.Ok, "Drive Motors", "Please enter valid parameters");
        }
        /// <summary>
        /// Handles Mow motor Stop button, Sends the Stop_mow_motor function command with all the given textbox values to 0 
        /// </summary>
        private void Stop_mow_motor()
        {
            // All five values are zero, including the leading one that the start call sets to
            // 32000.
            Manager.Robot_mow_motors_enable(0, 0, 0, 0, 0);
        }
        /// <summary>
        /// Filters the eeprom parameter dictionary based on user string input
        /// </summary>
        private async void Eeprom_param_textbox_text_changed(string req_eeprom) {
            try {
                // The list is replaced with an empty one before any check, so every exit,
                // including the no-robot return, clears old suggestions.
                Requsted_eeprom_param_names = new List<string>();
                if (!Robot_connected) return;
                // Empty input clears both result fields and leaves the list empty. "all" matches
                // in any letter case, because the upper-cased test also covers the lowercase one.
                if (req_eeprom == string.Empty) {
                    Eeprom_param_result = string.Empty;
                    Eeprom_param_default_result = string.Empty;
                }
                else if ((req_eeprom == "all") || (req_eeprom.ToUpper() == "ALL"))
                    Requsted_eeprom_param_names = Eeprom_param_names.Values.ToList();
                else {
                    int numeric_req_eeprom;
                    if (int.TryParse(req_eeprom, out numeric_req_eeprom)) {
                        // Ids above Count return with the list left empty; for example, with 50
                        // names, "51" shows nothing. An id in range that is not a key makes First
                        // throw, and the catch below reports it in a dialog.
                        if (numeric_req_eeprom > Eeprom_param_names.Count) return;
                        Requsted_eeprom_param_names.Add((from eeprom_id in Eeprom_param_names where eeprom_id.Key == numeric_req_eeprom select eeprom_id).First().Value);
                    }
                    else {
                        req_eeprom = req_eeprom.ToUpper();
                        // Names are matched against the upper-cased input with case-sensitive
                        // Contains, so "temp" finds only names containing "TEMP".
                        Requsted_eeprom_param_names = (from eeprom_names in Eeprom_param_names.Values.ToList() where eeprom_names.Contains(req_eeprom) select eeprom_names).ToList();
                    }
                }
            }
            catch (Exception ex) {
                await Open_message_dialog(GuiVariables.DialogType.Ok, "Eeprom string Command", ex.Message);
            }            
        }
        /// <summary>
        /// Does things relevant to when someone changes Selected eeprom
        /// </summary>
        private void Eeprom_param_listbox_select(string req_eeprom) {
            if (req_eeprom != null) {
                Selected_eeprom_param = req_eeprom;
                Requsted_eeprom_param_names = null;
                // The id is found by looking up the name. If no name matches, FirstOrDefault
                // yields a default pair with Key 0. If two ids share a name, whichever the
                // dictionary enumerates first wins. The short cast below wraps ids above 32767.
                int i = Eeprom_param_names.FirstOrDefault(x => x.Value == Selected_eeprom_param).Key;
                Eeprom_param_result = Manager.Get_robot_eeprom_parameter_value_by_index((short)i).ToString();
                Eeprom_param_default_result = GlobalFunctions.Get_eeprom_value_by_id(i, Eeprom_param_values, true).ToString();
            }     
        }
        /// <summary>
        /// Reads the selected eeprom parameter value back from the robot
        /// </summary>
        public async void Eeprom_param_read()
        {
            // Guards against both null and empty selection before the lookup.
            if (Selected_eeprom_param != string.Empty && Selected_eeprom_param != null)
            {
                int eeprom_index = Eeprom_param_names.FirstOrDefault(x => x.Value == Selected_eeprom_param).Key;
                Eeprom_param_result = Manager.Get_robot_eeprom_parameter_value_by_index((short)eeprom_index).ToString();
            }
        }
        /// <summary>
        /// Set the robots eeprom parameter and then read back the value
        /// </summary>
        private async void Eeprom_param_set(string new_eeprom_val) {
            // Same name-to-id lookup as in Eeprom_param_listbox_select; without a selection nothing
            // is written, since the lookup would give id 0.
            if (Selected_eeprom_param == string.Empty || Selected_eeprom_param == null)
                return;
            int eeprom_index = Eeprom_param_names.FirstOrDefault(x => x.Value == Selected_eeprom_param).Key;
            uint eeprom_val;
            // Only whole numbers from 0 to 4294967295 are accepted. "-1" or "1.5" opens the dialog
            // and writes nothing.
            if (uint.TryParse(new_eeprom_val, out eeprom_val)) {
                Manager.Set_robot_eeprom_param(eeprom_index, eeprom_val);

                // The value is read back after the write to confirm the robot stored it.
                long read_value = Manager.Get_robot_eeprom_parameter_value_by_index((short)eeprom_index);
                // The uint widens to long, so the comparison is exact over its full range. A match
                // flashes and leaves the result field as it was. A mismatch shows the value
                // actually stored instead.
                if (read_value == eeprom_val)
                {
                    Start_button_animation(true);
                }
                else
                {
                    Eeprom_param_result = read_value.ToString();
                }
            }
            else {
                await Open_message_dialog(GuiVariables.DialogType.Ok, "Set EEprom param", "Please Enter a valid value");
            }
        }
        /// <summary>
        /// Filters the eeprom string dictionary based on user string input
        /// </summary>
        private async void Eeprom_string_textbox_text_changed(string req_eeprom) {
            try {
                // An empty string fails the number parse and falls through to the name search,
                // where Contains("") is true for every name, so the whole list is shown. Only the
                // exact lowercase "all" takes the early return.
                if (req_eeprom == string.Empty) Eeprom_string_result = string.Empty;
                else if (req_eeprom == "all") {
                    Requsted_eeprom_string_names = Eeprom_string_names.Values.ToList();
                    return;
                }
                Requsted_eeprom_string_names = new List<string>();
                int numeric_req_eeprom;
                if (int.TryParse(req_eeprom, out numeric_req_eeprom)) {
                    foreach (KeyValuePair<int, string> eeprom_number in Eeprom_string_names) {
                        if (eeprom_number.Key == numeric_req_eeprom) Requsted_eeprom_string_names.Add(eeprom_number.Value);
                    }
                }
                else {
                    // Same two-pass match as the miscellaneous search. A null input makes Contains
                    // throw, which the catch reports.
                    foreach (KeyValuePair<int, string> eeprom_name in Eeprom_string_names) {
                        if (eeprom_name.Value.Contains(req_eeprom)) Requsted_eeprom_string_names.Add(eeprom_name.Value);
                        else if (eeprom_name.Value.Contains(req_eeprom.ToUpper())) Requsted_eeprom_string_names.Add(eeprom_name.Value);
                    }
                }
            }
            catch (Exception ex) {
                await Open_message_dialog(GuiVariables.DialogType.Ok, "Eeprom string Command", ex.Message);
            }
        }
        /// <summary>
        /// Does things relevant to when someone changes Selected eeprom
        /// </summary>
        private void Eeprom_string_listbox_select(string req_eeprom) {
            if (req_eeprom != null) {
                Selected_eeprom_string = req_eeprom;
                Requsted_eeprom_string_names = null;
                // Same name-to-id lookup as for parameters, so an unmatched name reads id 0. The
                // id stays an int here, with no short cast.
                int i = Eeprom_string_names.FirstOrDefault(x => x.Value == Selected_eeprom_string).Key;                
                    Eeprom_string_result = Manager.Get_robot_eeprom_string_value_by_id(i);
                }
        }
        /// <summary>
        /// Sets the selected eeprom string on the robot
        /// </summary>
        private async void Eeprom_string_set(string new_eeprom_val) {
            // A successful write gives no feedback and no read-back. Only a false return from the
            // manager opens the dialog. Without a selection nothing is written.
            if (Selected_eeprom_string == string.Empty || Selected_eeprom_string == null)
                return;
            int eeprom_index = Eeprom_string_names.FirstOrDefault(x => x.Value == Selected_eeprom_string).Key;
            if (!Manager.Set_robot_eeprom_string(eeprom_index, new_eeprom_val)) {
                await Open_message_dialog(GuiVariables.DialogType.Ok, "Set EEprom string", "eeprom string change fail");
            }
        }
        /// <summary>
        /// Filters the miscellaneous string dictionary based on user string input
        /// </summary>
        private async void Miscellaneous_id_textbox_text_changed(string miscellaneous_id) {
            try {
                // Cleared first so a search with no hits leaves no stale suggestions. Only the
                // exact lowercase "all" returns early, but an empty string also lists every name,
                // because Contains("") is always true.
                Requsted_miscellaneous_id_names = new List<string>();
                if (miscellaneous_id == "all") {
                    Requsted_miscellaneous_id_names = Miscellaneous_names.Values.ToList();
                    return;
                }
                int numeric_miscellaneous_id;
                if (int.TryParse(miscellaneous_id, out numeric_miscellaneous_id)) {
                    foreach (KeyValuePair<int, string> miscellaneous_number in Miscellaneous_names) {
                        if (miscellaneous_number.Key == numeric_miscellaneous_id) Requsted_miscellaneous_id_names.Add(miscellaneous_number.Value);
                    }
                }
                else {
                    // Each name is tested against the input as typed, then upper-cased; the
                    // else-if stops a name being added twice. A null input reaches here, and
                    // Contains throws; the catch reports it.
                    foreach (KeyValuePair<int, string> miscellaneous_name in Miscellaneous_names) {
                        if (miscellaneous_name.Value.Contains(miscellaneous_id)) Requsted_miscellaneous_id_names.Add(miscellaneous_name.Value);
                        else if (miscellaneous_name.Value.Contains(miscellaneous_id.ToUpper())) Requsted_miscellaneous_id_names.Add(miscellaneous_name.Value);
                    }
                }
            }
            catch (Exception ex) {
                await Open_message_dialog(GuiVariables.DialogType.Ok, "Miscellaneous Command", ex.Message);
            }
        }
        /// <summary>
        /// Does things relevant to when someone changes Selected miscellaneous
        /// </summary>
        private void Miscellaneous_id_listbox_select(string req_miscellaneous_id) {
            if (req_miscellaneous_id != null) {
                // The displayed name itself is what Miscellaneous_send later passes as the id.
                Selected_miscellaneous_id = req_miscellaneous_id;
                Requsted_miscellaneous_id_names = null; //this assumes the name is the proper form of the id
            }
        }
        /// <summary>
        /// Triggers the miscellaneous command with parameters provided
        /// </summary>
        private async void Miscellaneous_send() {
            List<byte> parameters = new List<byte>();
            // Parameters are comma-separated byte values; for example, "1,2,255" gives [1, 2,
            // 255], and spaces around a number are accepted. "256" or "1,,2" makes byte.Parse
            // throw, which the catch reports, so nothing is sent. With no parameters, an empty
            // list is sent.
            try {
                if (Miscellaneous_params != null && Miscellaneous_params != string.Empty) parameters = Miscellaneous_params.Split(',').Select(byte.Parse).ToList();
            }
            catch (Exception ex) {
                await Open_message_dialog(GuiVariables.DialogType.Ok, "Miscellaneous Command", ex.Message);
                return;
            }
            Manager.Robot_miscellaneous(Selected_miscellaneous_id, parameters);
        }


        /// <summary>
        /// Does the listbox animation for a given setting action.
        /// </summary>
        /// <param name="success">Was the action a success ?</param>
        private void Start_button_animation(bool success)
        {
            // A failure draws nothing; only success animates.
            if (success)
            {
                // change background of rectangle to green, then back to transparent
                AnimationBool = true;
                AnimationBool = false;
            }
        }
        #endregion

        /// <summary>
        /// Static readonly, so it exists before Instance first locks on it, and every caller locks
        /// the same object.
        /// </summary>
        private static readonly object lockObj = new object();
    }
}
