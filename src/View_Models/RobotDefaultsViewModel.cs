/*
 * Drives the robot defaults page, which offers the three factory-default actions and the
 * calibration buttons. On a robot-change event it rebuilds Diagnostic_calibrations_buttons from
 * Test_types and shows or hides the front wheel and bumper calibration areas by robot type. A
 * calibration button runs Robot_calibration, which confirms with the user, marks this object as
 * Dialog_View_model and opens a process dialog that carries Manager.Start_test. Test result events
 * are then turned into user dialogs whose answers go back to Manager.User_response_ready, and a
 * failed calibration test tree fills Calibration_fail_reason. Factory_default checks the
 * connection, confirms, maps the chosen type and asks Manager to perform it.
 */
using GalaSoft.MvvmLight.Command;
using Server;
using Server.Events;
using static Server.GlobalVariables;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using static GUI.GuiVariables;

namespace GUI.View_Models
{
    /// <summary>
    /// Defines the <see cref="RobotDefaultsViewModel" />
    /// </summary>
    public class RobotDefaultsViewModel : ViewModelBase
    {
        /// <summary>
        /// Defines the lockObj
        /// </summary>
        private static readonly object lockObj = new object();

        /// <summary>
        /// Defines the instance
        /// </summary>
        private static volatile RobotDefaultsViewModel instance;

        /// <summary>
        /// Defines the factory_default_software_comments
        /// </summary>
        private string factory_default_software_comments;

        /// <summary>
        /// Defines the factory_default_hardware_comments
        /// </summary>
        private string factory_default_hardware_comments;

        /// <summary>
        /// Defines the factory_default_setting_comments
        /// </summary>
        private string factory_default_setting_comments;

        /// <summary>
        /// Defines the factory_default_software_image_path
        /// </summary>
        private string factory_default_software_image_path;

        /// <summary>
        /// Defines the factory_default_hardware_image_path
        /// </summary>
        private string factory_default_hardware_image_path;

        /// <summary>
        /// Defines the factory_default_setting_image_path
        /// </summary>
        private string factory_default_setting_image_path;

        /// <summary>
        /// Defines the bumper_calibration_visibility
        /// </summary>
        private static Visibility bumper_calibration_visibility;

        /// <summary>
        /// Defines the front_wheel_calibration_visibility
        /// </summary>
        private static Visibility front_wheel_calibration_visibility;

        /// <summary>
        /// Defines the diagnostic_calibrations_buttons
        /// </summary>
        private List<Button> diagnostic_calibrations_buttons;

        /// <summary>
        /// Defines the calibration_fail_reason
        /// </summary>
        private static string calibration_fail_reason;

        /// <summary>
        /// Defines the Last_robot_connected
        /// </summary>
        private RobotType Last_robot_connected;

        /// <summary>
        /// Gets the Instance
        /// </summary>
        public static RobotDefaultsViewModel Instance
        {
            get
            {
                // The unlocked null check skips the lock once the object exists; volatile makes
                // the assignment visible to other threads.
                if (instance == null)
                {
                    lock (lockObj)
                    {
                        // The null test is repeated under the lock so only one of two racing
                        // threads constructs the object and subscribes to Publisher.
                        if (instance == null)
                        {
                            instance = new RobotDefaultsViewModel();
                        }
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Gets or sets the Factory_default_command
        /// </summary>
        public RelayCommand<string> Factory_default_command { get; set; }

        /// <summary>
        /// Gets or sets the Robot_calibration_command
        /// </summary>
        public RelayCommand<int> Robot_calibration_command { get; set; }

        /// <summary>
        /// Gets or sets the Factory_default_software_comments
        /// </summary>
        public string Factory_default_software_comments
        {
            get
            {
                return factory_default_software_comments;
            }
            set
            {
                factory_default_software_comments = value;
                // Each assignment raises a change notification named after the property, so the
                // bound text refreshes.
                On_property_changed(nameof(Factory_default_software_comments));
            }
        }

        /// <summary>
        /// Gets or sets the Factory_default_hardware_comments
        /// </summary>
        public string Factory_default_hardware_comments
        {
            get
            {
                return factory_default_hardware_comments;
            }
            set
            {
                factory_default_hardware_comments = value;
                On_property_changed(nameof(Factory_default_hardware_comments));
            }
        }

        /// <summary>
        /// Gets or sets the Factory_default_setting_comments
        /// </summary>
        public string Factory_default_setting_comments
        {
            get
            {
                return factory_default_setting_comments;
            }
            set
            {
                factory_default_setting_comments = value;
                On_property_changed(nameof(Factory_default_setting_comments));
            }
        }

        /// <summary>
        /// Gets or sets the Factory_default_software_image_path
        /// </summary>
        public string Factory_default_software_image_path
        {
            get
            {
                return factory_default_software_image_path;
            }
            set
            {
                factory_default_software_image_path = value;
                On_property_changed(nameof(Factory_default_software_image_path));
            }
        }

        /// <summary>
        /// Gets or sets the Factory_default_hardware_image_path
        /// </summary>
        public string Factory_default_hardware_image_path
        {
            get
            {
                return factory_default_hardware_image_path;
            }
            set
            {
                factory_default_hardware_image_path = value;
                On_property_changed(nameof(Factory_default_hardware_image_path));
            }
        }

        /// <summary>
        /// Gets or sets the Factory_default_setting_image_path
        /// </summary>
        public string Factory_default_setting_image_path
        {
            get
            {
                return factory_default_setting_image_path;
            }
            set
            {
                factory_default_setting_image_path = value;
                On_property_changed(nameof(Factory_default_setting_image_path));
            }
        }

        /// <summary>
        /// Gets or sets the Bumper_calibration_visibility
        /// </summary>
        public Visibility Bumper_calibration_visibility
        {
            get
            {
                // The backing field is static and so shared by every instance; the front wheel
                // visibility and Calibration_fail_reason fields work the same way.
                return bumper_calibration_visibility;
            }
            set
            {
                bumper_calibration_visibility = value;
                On_property_changed(nameof(Bumper_calibration_visibility));
            }
        }

        /// <summary>
        /// Gets or sets the Front_wheel_calibration_visibility
        /// </summary>
        public Visibility Front_wheel_calibration_visibility
        {
            get
            {
                return front_wheel_calibration_visibility;
            }
            set
            {
                front_wheel_calibration_visibility = value;
                On_property_changed(nameof(Front_wheel_calibration_visibility));
            }
        }

        /// <summary>
        /// Gets or sets the Diagnostic_calibrations_buttons
        /// </summary>
        public List<Button> Diagnostic_calibrations_buttons
        {
            get
            {
                // The page binds to the list reference itself, so a change only shows when a new
                // list is assigned through this setter.
                return diagnostic_calibrations_buttons;
            }
            set
            {
                diagnostic_calibrations_buttons = value;
                On_property_changed(nameof(Diagnostic_calibrations_buttons));
            }
        }

        /// <summary>
        /// Gets or sets the Calibration_fail_reason
        /// </summary>
        public string Calibration_fail_reason
        {
            get
            {
                return calibration_fail_reason;
            }
            set
            {
                // Set to empty on construction and at the start of each calibration, and set to
                // the fail text when a calibration test tree does not pass.
                calibration_fail_reason = value;
                On_property_changed(nameof(Calibration_fail_reason));
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RobotDefaultsViewModel"/> class.
        /// </summary>
        public RobotDefaultsViewModel()
        {
            // Every published event reaches Process_event_core from here on, and each object built
            // adds its own handler.
            Publisher.Instance.Raise_custom_event += Process_event_core;
            Factory_default_command = new RelayCommand<string>(Factory_default);
            // RelayCommand<int> receives the test id that each generated calibration button passes
            // as its CommandParameter.
            Robot_calibration_command = new RelayCommand<int>(Robot_calibration);
            Last_robot_connected = RobotType.None;
            // Environment.NewLine puts each numbered item on its own line when the text is shown.
            Factory_default_software_comments =
                "Activate when new software is used." + Environment.NewLine +
                "All service setting will set to initial settings including the following parameters:" + Environment.NewLine +
                "1. Langugae type." + Environment.NewLine +
                "2. Time.";
            Factory_default_hardware_comments =
                "Activate when a new Main Board, Front Board, or Wire sensors were replaced." + Environment.NewLine +
                "All service setting will set to initial settings including the following parameters" + Environment.NewLine +
                "1. Langugae type" + Environment.NewLine +
                "2. Time" + Environment.NewLine +
                "3. Calibrations";
            Factory_default_setting_comments =
                "Out Of The Box - Activate when out of the box settings is required." + Environment.NewLine +
                "All service setting will set to initial settings including the following parameters:" + Environment.NewLine +
                "1. Langugae type" + Environment.NewLine +
                "2. Time" + Environment.NewLine +
                "3. One time setup";
            // The fail reason starts empty, so no reason is shown until a calibration test tree
            // fails.
            Calibration_fail_reason = string.Empty;
            // Each icon path is BUTTON_ICONS_PATH followed by a file name.
            Factory_default_software_image_path = BUTTON_ICONS_PATH + "Factory default software.png";
            Factory_default_hardware_image_path = BUTTON_ICONS_PATH + "Factory default hardware.png";
            Factory_default_setting_image_path = BUTTON_ICONS_PATH + "Factory Default Settings.png";
        }

        #region Event handlers functions

        /// <summary>
        /// The Process_event_core
        /// </summary>
        /// <param name="sender">The sender<see cref="System.Object"/></param>
        /// <param name="event_to_process">The event_to_process<see cref="BaseEventArgs"/></param>
        private void Process_event_core(object sender, BaseEventArgs event_to_process)
        {
            // Other event types are ignored. Each handler runs only after a successful is test, so
            // the as cast never gives it null.
            if (event_to_process is ConnectedRobotChangeEvent) Handle_selected_robot_change_event(event_to_process as ConnectedRobotChangeEvent);
            else if (event_to_process is UpdateTestTreeEvent) Handle_update_test_tree_event(event_to_process as UpdateTestTreeEvent);
            else if (event_to_process is TestResultEvent) Handle_diagnostic_test_result_event(event_to_process as TestResultEvent);
        }

        /// <summary>
        /// The Handle_diagnostic_test_result_event
        /// </summary>
        /// <param name="diagnostic_test_result_event">The diagnostic_test_result_event<see cref="TestResultEvent"/></param>
        private async void Handle_diagnostic_test_result_event(TestResultEvent diagnostic_test_result_event)
        {
            // Results are acted on only while this object is Dialog_View_model, which
            // Robot_calibration sets before it opens the process dialog.
            if (Dialog_View_model == this)
            {
                // While the test still reports TEST_RUNNING, the process dialog is left as it is;
                // any other state marks it completed. The result dialog below opens in both cases.
                if (diagnostic_test_result_event.Test.Test_state != TestState.TEST_RUNNING) Update_proccess_dialog(ProccesState.Completed);
                // The result dialog opens one second after the completion update.
                await Task.Delay(1000);
                string image_path = TESTS_IMAGES_PATH + diagnostic_test_result_event.Image_path;
                string user_message = diagnostic_test_result_event.User_message;
                // Messages carry line breaks as the two characters backslash and n, and these
                // become real newlines here. For example, "Lift robot\nPress OK" becomes two
                // lines.
                user_message = user_message.Replace("\\n", Environment.NewLine);
                DialogsUserButton ok_button_content = diagnostic_test_result_event.Ok_button_text;
                DialogsUserButton cancel_button_content = diagnostic_test_result_event.Cancel_button_text;
                // DialogsUserButton.None means the event defines no cancel button, so that button
                // is collapsed; any other value shows it with the given label.
                Visibility cancel_button_visibility = diagnostic_test_result_event.Cancel_button_text == DialogsUserButton.None ? Visibility.Collapsed : Visibility.Visible;

                // Invoke runs the lambda on the UI thread. Because the lambda is async, Invoke
                // returns at its first await, and the user's choice reaches
                // Manager.User_response_ready only after the dialog closes.
                App.Current.Dispatcher.Invoke(async () =>
                {
                    // The dialog is built from the event's message, image and button labels, and
                    // the button the user picks is handed back to Manager.
                    Manager.User_response_ready(await Open_message_dialog(DialogType.Custom, DIAGNOSTIC_TEST_HEADER, user_message, null, null, image_path, ok_button_content, cancel_button_content, cancel_button_visibility: cancel_button_visibility));
                });
            }
        }

        /// <summary>
        /// The Handle_selected_robot_change_event
        /// </summary>
        /// <param name="selected_robot_change_event">The selected_robot_change_event<see cref="ConnectedRobotChangeEvent"/></param>
        private void Handle_selected_robot_change_event(ConnectedRobotChangeEvent selected_robot_change_event)
        {
            // Buttons are WPF controls, so the whole rebuild runs on the UI thread through the
            // dispatcher.
            App.Current.Dispatcher.Invoke(async () =>
            {
                // The list is emptied first, so if Test_types is null the page shows no
                // calibration buttons at all.
                Diagnostic_calibrations_buttons = new List<Button>();
                List<Button> buttons = new List<Button>();
                Button button = new Button();

                if (Test_types != null)
                {
                    foreach (var test in Test_types)
                    {
                        // A test gets a button only if it is marked for calibrations, its
                        // Robot_type equals the GetHashCode value of the event's robot type, and
                        // Manager.Check_robot_validation accepts its configuration, software
                        // release, software test and API version ids.
                        if (test.Show_in_calibrations && test.Robot_type == selected_robot_change_event.Robot_type.GetHashCode() &&
                            Manager.Check_robot_validation(test.Robot_configuration, test.Software_release_id, test.Software_test_id, test.Api_version_id))
                        {
                            // Tag carries the full icon path and CommandParameter carries the test
                            // id, which Robot_calibration_command passes to Robot_calibration as
                            // calibration_id.
                            button = new Button
                            {
                                Tag = BUTTON_ICONS_PATH + test.Button_image_path,
                                Content = test.Button_text,
                                Command = Robot_calibration_command,
                                CommandParameter = test.Test_id,
                                Margin = new Thickness(5),
                            };
                            buttons.Add(button);
                        }
                    }
                    // Assigning the finished list in one step raises a single notification; adding
                    // to an already bound plain List would not notify the view.
                    Diagnostic_calibrations_buttons = buttons;
                }
                // RS shows both calibration areas, RC shows only the front wheel area, and RX
                // shows neither. Any other type leaves both visibilities as they were.
                switch (selected_robot_change_event.Robot_type)
                {
                    case RobotType.RS:
                        Front_wheel_calibration_visibility = Visibility.Visible;
                        Bumper_calibration_visibility = Visibility.Visible;
                        break;
                    case RobotType.RC:
                        Front_wheel_calibration_visibility = Visibility.Visible;
                        Bumper_calibration_visibility = Visibility.Collapsed;
                        break;
                    case RobotType.RX:
                        Front_wheel_calibration_visibility = Visibility.Collapsed;
                        Bumper_calibration_visibility = Visibility.Collapsed;
                        break;
                }
            });
        }

        /// <summary>
        /// The Handle_update_test_tree_event
        /// </summary>
        /// <param name="update_test_tree_event">The update_test_tree_event<see cref="UpdateTestTreeEvent"/></param>
        private void Handle_update_test_tree_event(UpdateTestTreeEvent update_test_tree_event)
        {
            //If test tree result fail, display the fail reason in page
            if (update_test_tree_event.Is_calibration && update_test_tree_event.Test_tree.Result_value != Manager.TEST_PASS)
            {
                // The fail text is set on the UI thread, for calibration trees whose Result_value
                // differs from Manager.TEST_PASS.
                App.Current.Dispatcher.Invoke(async () =>
                {
                    // The page shows "Fail Reason: " followed by the tree's result value.
                    Calibration_fail_reason = "Fail Reason: " + update_test_tree_event.Test_tree.Result_value;
                });
            }
        }
        #endregion

        #region Commands functions

        /// <summary>
        /// The Robot_calibration
        /// </summary>
        /// <param name="calibration_id">The calibration_id<see cref="int"/></param>
        private async void Robot_calibration(int calibration_id)
        {
            // Choosing Cancel ends the method with nothing started; any other answer continues.
            if (await Open_message_dialog(DialogType.Ok_cancel, ROBOT_CALIBRATION_HEADER, "Calibration proccess will perform, Are you sure?") == DialogsUserButton.Cancel) return;

            // This makes the object the dialog owner, so Handle_diagnostic_test_result_event acts
            // on the results of the test started below.
            Dialog_View_model = this;

            // Clears any fail reason left from an earlier calibration before the new one runs.
            Calibration_fail_reason = String.Empty;
            // The test definition is looked up by id in Test_types, and the message and image path
            // both come from the same matching entry.
            string test_message = Test_types.Find(test => test.Test_id == calibration_id).Test_message;
            string test_image_path = TESTS_IMAGES_PATH + Test_types.Find(test => test.Test_id == calibration_id).Test_image_path;
            // Literal backslash-n pairs in the stored message become real line breaks, as in the
            // result handler.
            test_message = test_message.Replace("\\n", Environment.NewLine);
            // Manager.Start_test is handed to the process dialog as its action rather than called
            // here.
            await Open_message_dialog(DialogType.Proccess, ROBOT_CALIBRATION_HEADER, test_message, null, null, test_image_path, action: () => Manager.Start_test(calibration_id));
        }

        /// <summary>
        /// The Factory_default
        /// </summary>
        /// <param name="type">The type<see cref="string"/></param>
        private async void Factory_default(string type)
        {
            // Nothing happens unless Check_robot_connected returns true for this header.
            if (await Check_robot_connected(true, FACTORY_DEFAULT_HEADER))
            {
                // type is the command parameter text and appears in the prompt exactly as given;
                // Cancel stops here.
                if (await Open_message_dialog(DialogType.Ok_cancel, FACTORY_DEFAULT_HEADER, "Factory default " + type + " will perform, Are you sure?") == DialogsUserButton.Cancel) return;
                // Text other than "Software", "Hardware" or "Settings" leaves this as invalid, and
                // that value is still passed to Robot_factory_default.
                FactoryDefaultType factory_default_type = FactoryDefaultType.invalid;
                switch (type)
                {
                    case "Software":
                        factory_default_type = FactoryDefaultType.Software_update;
                        break;
                    case "Hardware":
                        factory_default_type = FactoryDefaultType.Hardware_replacment;
                        break;
                    case "Settings":
                        factory_default_type = FactoryDefaultType.Setting;
                        break;
                }
                // The chosen type goes to Manager together with the fixed arguments true, 500 and
                // true.
                Manager.Robot_factory_default(factory_default_type, true, 500, true);
                // Robot_enable_get_settings is called after the factory default request has been
                // issued.
                Manager.Robot_enable_get_settings();
            }
        }
        #endregion
    }
}
