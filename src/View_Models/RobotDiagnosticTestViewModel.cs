/*
 * Drives the diagnostic tests screen. It turns the shared test catalogue into start buttons for
 * the connected robot, runs a chosen test through Manager, and shows the test's result rows, its
 * timing and a final message. Every input arrives through one subscription to Publisher's custom
 * event, which Process_event_core routes by event type, and button presses come back through the
 * two RelayCommands. Start_diagnostic makes this view model the dialog owner, and later result
 * events are handled only while Dialog_View_model is still this object. Start_test_init_param and
 * Stop_test_init_param bracket each run, starting and stopping the one-second timer and the
 * stopwatch that feed the elapsed-time text.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GUI.Model;
using Server;
using Server.Events;
using static Server.GlobalVariables;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Timers;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace GUI.View_Models
{
    public class RobotDiagnosticTestViewModel : ViewModelBase
    {
        /// <summary>
        /// Guards only the first creation of the instance in Instance.
        /// </summary>
        private static readonly object lockObj = new object();

        private static volatile RobotDiagnosticTestViewModel instance;
        private System.Timers.Timer timer;
        private Stopwatch stopwatch;

        /// <summary>
        /// Static, like the three time strings below, so the value is shared by every object of
        /// this class and not only by the singleton.
        /// </summary>
        private static bool starting_test_animation;

        /// <summary>
        /// Rows of the results grid; Handle_update_test_tree_event fills them and each
        /// Start_diagnostic clears them.
        /// </summary>
        private ObservableCollection<DiagnosticBitsParamModel> bit_test_param;
        private List<Button> diagnostic_tests_buttons;
        private static string test_start_time;
        private static string test_stop_time;
        private static string test_Elapsed_time;
        /// <summary>
        /// Name of the test whose rows are being added, so the update handler writes a test's name
        /// only on the first row of its group.
        /// </summary>
        private string last_test_name;


        /// <summary>
        /// Singleton property
        /// </summary>
        public static RobotDiagnosticTestViewModel Instance
        {
            get
            {
                // Double-checked locking: the outer null test skips the lock once the instance
                // exists, the inner one stops two threads that both saw null from each building
                // one, and volatile makes the write visible to the unlocked read.
                if (instance == null)
                {
                    lock (lockObj)
                    {
                        if (instance == null)
                            instance = new RobotDiagnosticTestViewModel();
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Bound by every generated test button; the int parameter is the button's Test_id.
        /// </summary>
        public RelayCommand<int> Start_diagnostic_test_command { get; set; }
        public RelayCommand Stop_test_command { get; set; }

        public bool Starting_test_animation
        {
            get { return starting_test_animation; }
            set
            {
                starting_test_animation = value;
                On_property_changed("Starting_test_animation");
            }
        }

        public ObservableCollection<DiagnosticBitsParamModel> Bit_test_param
        {
            get { return bit_test_param; }
            set
            {
                bit_test_param = value;
                On_property_changed("Bit_test_param");
            }
        }

        public List<Button> Diagnostic_tests_buttons
        {
            get
            {
                return diagnostic_tests_buttons;
            }
            set
            {
                diagnostic_tests_buttons = value;
                On_property_changed("Diagnostic_tests_buttons");
            }
        }

        public string Test_start_time
        {
            get { return test_start_time; }
            set
            {
                test_start_time = value;
                On_property_changed("Test_start_time");
            }
        }

        public string Test_stop_time
        {
            get { return test_stop_time; }
            set
            {
                test_stop_time = value;
                On_property_changed("Test_stop_time");
            }
        }

        public string Test_elapsed_time
        {
            get { return test_Elapsed_time; }
            set
            {
                test_Elapsed_time = value;
                On_property_changed("Test_elapsed_time");
            }
        }

        public RobotDiagnosticTestViewModel()
        {
            // Bit_test_param and the commands are created before the Publisher subscription,
            // because the handlers index the collection and the generated buttons bind
            // Start_diagnostic_test_command.
            Bit_test_param = new ObservableCollection<DiagnosticBitsParamModel>();
            Start_diagnostic_test_command = new RelayCommand<int>(Start_diagnostic);
            Stop_test_command = new RelayCommand(Stop_test);

            // Subscribing to event
            Publisher.Instance.Raise_custom_event += Process_event_core;
            Diagnostic_tests_buttons = new List<Button>();

            last_test_name = string.Empty;
            Test_elapsed_time = string.Empty;
            Test_start_time = string.Empty;
            Test_stop_time = string.Empty;

            // Ticks once a second into Update_proccess_time. It stays off until
            // Start_test_init_param enables it, and Elapsed fires on a thread-pool thread, not on
            // the dispatcher.
            timer = new System.Timers.Timer(1000);
            timer.Enabled = false;
            timer.Elapsed += Update_proccess_time;
        }


        /// <summary>
        /// Routes by runtime type in the order shown; any other event type is ignored.
        /// </summary>
        private void Process_event_core(object sender, BaseEventArgs event_to_process)
        {
            if (event_to_process is TestResultEvent)
                Handle_diagnostic_test_result_event(event_to_process as TestResultEvent);
            else if (event_to_process is ConnectedRobotChangeEvent)
                Handle_selected_robot_change_event(event_to_process as ConnectedRobotChangeEvent);
            else if (event_to_process is UpdateTestTreeEvent)
                Handle_update_test_tree_event(event_to_process as UpdateTestTreeEvent);
        }

        /// <summary>
        /// Handle selected robot change event when we receive request to update Diagnostic_tests_buttons
        /// </summary>
        /// <param name="selected_robot_change_event"></param>
        private void Handle_selected_robot_change_event(ConnectedRobotChangeEvent selected_robot_change_event)
        {
            // Buttons are WPF controls, so they are built on the dispatcher thread; the lambda has
            // no await, so Invoke returns only after the list is rebuilt.
            Application.Current.Dispatcher.Invoke(async () =>
            {
                // Rebuild user buttons event
                if (Test_types != null)
                {
                    // An empty list is published first, and the filled list replaces it at the end
                    // as one new reference, which raises the change the view binds to. When
                    // Test_types is null, the old buttons stay.
                    Diagnostic_tests_buttons = new List<Button>();
                    List<Button> buttons = new List<Button>();
                    Button button = new Button();
                    // Go over tests by robot type
                    foreach (TestType test in Test_types)
                    {
                        // if they visible in user and its robot type and
                        // the robot configuration is corresponding to test type
                        if (test.Show_in_tests == true && test.Robot_type == (int)selected_robot_change_event.Robot_type && 
                            Manager.Check_robot_validation(test.Robot_configuration,test.Software_release_id, test.Software_test_id, test.Api_version_id) == true)
                        {
                            // Create the button test
                            button = new Button();
                            // Tag carries the icon path for the button template; CommandParameter
                            // is the Test_id that Start_diagnostic looks up again in Test_types.
                            button.Tag = GuiVariables.BUTTON_ICONS_PATH + test.Button_image_path;
                            button.Content = test.Button_text;
                            button.Command = Start_diagnostic_test_command;
                            button.CommandParameter = test.Test_id;
                            button.Margin = new Thickness(5);
                            buttons.Add(button);
                        }
                    }

                    // add buttons
                    Diagnostic_tests_buttons = buttons;
                }

            });

        }

        private void Handle_update_test_tree_event(UpdateTestTreeEvent update_test_tree_event)
        {
            // Update to diagnostic log bits
            if (update_test_tree_event.Is_test == true)
            {
                Application.Current.Dispatcher.Invoke(async () =>
                {
                    string test_name = string.Empty;

                    // A name is set only for the first row of a test, meaning when the grid is
                    // empty or the tree names a different test than last time. Example: entries
                    // for A, A, B give names A, empty, B.
                    if (Bit_test_param.Count == 0 || update_test_tree_event.Test_tree.Test_Name != last_test_name)
                    {
                        test_name = update_test_tree_event.Test_tree.Test_Name;
                        last_test_name = test_name;
                    }
                      

                    if (update_test_tree_event.Is_update == true)
                    {
                        // An update replaces the last row instead of adding one, so at least one
                        // row must exist. With an empty collection the index is -1 and the setter
                        // throws ArgumentOutOfRangeException. Replacing the item raises a Replace
                        // change, so the bound grid redraws the row; a row keeps its own name.
                        Bit_test_param[Bit_test_param.Count - 1] = new DiagnosticBitsParamModel
                        {
                            Test_name = test_name == string.Empty ? Bit_test_param[Bit_test_param.Count - 1].Test_name : test_name,
                            Command_name = update_test_tree_event.Test_tree.Command_Name,
                            Result_name = update_test_tree_event.Test_tree.Result_Name,
                            Result_value = update_test_tree_event.Test_tree.Result_value,
                            Result_min_value = update_test_tree_event.Test_tree.Result_min_value,
                            Result_max_value = update_test_tree_event.Test_tree.Result_max_value,
                        };
                        
                    }
                    else
                    {
                        // A non-update entry appends a row; after the first row of a test its
                        // Test_name is empty.
                        Bit_test_param.Add(new DiagnosticBitsParamModel
                        {
                            Test_name = test_name,
                            Command_name = update_test_tree_event.Test_tree.Command_Name,
                            Result_name = update_test_tree_event.Test_tree.Result_Name,
                            Result_value = update_test_tree_event.Test_tree.Result_value,
                            Result_min_value = update_test_tree_event.Test_tree.Result_min_value,
                            Result_max_value = update_test_tree_event.Test_tree.Result_max_value,
                        });
                    }

                });
            }

        }

        /// <summary>
        /// Acts only while this object owns the dialog, which Start_diagnostic sets. The method is
        /// async void, so the caller does not wait for the delay or the dialog.
        /// </summary>
        private async void Handle_diagnostic_test_result_event(TestResultEvent diagnostic_test_result_event)
        {
            if (Dialog_View_model == this)
            {
                string image_path = GuiVariables.TESTS_IMAGES_PATH + diagnostic_test_result_event.Image_path;
                string user_message = diagnostic_test_result_event.User_message;
                // Turns the two-character sequence backslash-n in the stored text into real line
                // breaks; Start_diagnostic does the same.
                user_message = user_message.Replace(@"\n", Environment.NewLine);

                DialogsUserButton ok_button_content = diagnostic_test_result_event.Ok_button_text;
                DialogsUserButton cancel_button_content = diagnostic_test_result_event.Cancel_button_text;
                // The cancel button is shown only when the event names a cancel text other than
                // None.
                Visibility cancel_button_visibility = diagnostic_test_result_event.Cancel_button_text != DialogsUserButton.None ? Visibility.Visible : Visibility.Collapsed;

                // Close Proccess
                if (diagnostic_test_result_event.Test.Test_state != TestState.TEST_RUNNING)
                {
                    // Update proccess progress bar
                    Update_proccess_dialog(ProccesState.Completed, null, null);
                    // Any state other than TEST_RUNNING ends the run: the process dialog is
                    // completed, the timer and stopwatch stop, and Test_stop_time is stamped.
                    // While the test runs, the message is shown and the clock keeps going.
                    Stop_test_init_param();
                }

                // Waits one second before opening the message. The user's choice from that dialog
                // is then passed to Manager.User_response_ready.
                await Task.Delay(1000);

                // Open message
                Manager.User_response_ready(await
                Open_message_dialog(GuiVariables.DialogType.Custom,
                GuiVariables.DIAGNOSTIC_TEST_HEADER,
                user_message,
                null,
                null,
                image_path,
                ok_button_content,
                cancel_button_content,
                GuiVariables.MESSAGE_DIALOG_DEFAULT_MAIN_TEXT_FONT_SIZE,
                GuiVariables.MESSAGE_DIALOG_DEFAULT_SUB_TEXT_FONT_SIZE,
                Visibility.Visible,
                cancel_button_visibility,
                null));
            }
        }

        private async void Start_diagnostic(int diagnostic_id)
        {
            Bit_test_param.Clear(); // clear prev bits

            // Claims dialog ownership so that Handle_diagnostic_test_result_event reacts to this
            // run's results.
            Dialog_View_model = this;

            // Cancel the proccess
            Manager.Cancel_diagnostic_proccess();
            // Any earlier diagnostic process and open dialog are shut down before the new test is
            // set up.
            Close_message_dialog();

            // Diagnostic test message and image
            string test_message = Test_types.Find(test => test.Test_id == diagnostic_id).Test_message;
            // diagnostic_id must exist in Test_types, because Find returns null otherwise and
            // reading a member of null throws. The path is the folder prefix plus the test's file
            // name, so it equals TESTS_IMAGES_PATH alone when the file name is empty.
            string test_image_path = GuiVariables.TESTS_IMAGES_PATH + Test_types.Find(test => test.Test_id == diagnostic_id).Test_image_path;

            test_message = test_message.Replace(@"\n", Environment.NewLine);

            // Message dialog
            if (test_message != string.Empty || test_image_path != GuiVariables.TESTS_IMAGES_PATH)
                await
                Open_message_dialog(GuiVariables.DialogType.Proccess,
                GuiVariables.DIAGNOSTIC_TEST_HEADER,
                test_message,
                null,
                null,
                test_image_path,
                DialogsUserButton.DIALOGS_USER_BUTTON_START_TEST,
                DialogsUserButton.Cancel,
                GuiVariables.MESSAGE_DIALOG_DEFAULT_MAIN_TEXT_FONT_SIZE,
                GuiVariables.MESSAGE_DIALOG_DEFAULT_SUB_TEXT_FONT_SIZE,
                Visibility.Visible,
                Visibility.Visible,
                () => // User press Start test button
                {
                    // Runs only when the user presses the dialog's start button, so the clock and
                    // animation begin then and not when the dialog opens.
                    Start_test_init_param();
                    Manager.Start_test(diagnostic_id);
                });
            else
            {
                // With no message and no image, the test starts at once without a dialog.
                Start_test_init_param();
                await Manager.Start_test(diagnostic_id);
                
            }
        }

        /// <summary>
        /// Bound to Stop_test_command. It does the same teardown as a finished result and also
        /// closes the message dialog.
        /// </summary>
        private void Stop_test()
        {
            Manager.Cancel_diagnostic_proccess();

            // Reset the start test button background animation
            Update_proccess_dialog(ProccesState.Completed, null, null);
            Close_message_dialog();

            Stop_test_init_param();
        }

        private void Start_test_init_param()
        {
            Starting_test_animation = true;
            // The timer is enabled before the stopwatch is created, but its first tick comes 1000
            // ms later. Each start makes a new Stopwatch, so the elapsed time counts from zero.
            timer.Enabled = true;
            stopwatch = new Stopwatch();
            stopwatch.Start();
            Test_stop_time = string.Empty;
            // hh is the 12-hour field, so a start at 14:05:09 is shown as 02:05:09.
            Test_start_time = DateTime.Now.ToString("hh:mm:ss");
        }

        private void Stop_test_init_param()
        {
            Starting_test_animation = false;
            timer.Enabled = false;
            // stopwatch stays null until the first start, and a result event or Stop can arrive
            // before that.
            if (stopwatch != null)
                stopwatch.Stop();
            // The stop time is stamped even when no run had started.
            Test_stop_time = DateTime.Now.ToString("hh:mm:ss");
        }

        /// <summary>
        /// Reads stopwatch without a null check; the timer is enabled only in
        /// Start_test_init_param, which also creates the stopwatch. The parts are not padded and
        /// days are dropped: 1 h 2 min 5 s gives 1:2:5, and 25 h 0 min 3 s gives 1:0:3.
        /// </summary>
        public void Update_proccess_time(Object sender, ElapsedEventArgs e)
        {
            // Update the on going test time
            Test_elapsed_time = string.Format("{0}:{1}:{2}", stopwatch.Elapsed.Hours, stopwatch.Elapsed.Minutes, stopwatch.Elapsed.Seconds);
        }

    }

}
