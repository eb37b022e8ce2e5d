/*
 * Drives the bit tests screen. For the connected robot it builds two button lists from the shared
 * test catalogue, sets which fixed test buttons are visible, and shows a grid of each test's input
 * parameters, outputs and error messages. Publisher events are routed by Process_event_core.
 * Inputs requested through Manager.Get_bit_test_input_params fill both the editable grid rows and
 * a default copy. Cell_edit_event records a cell when editing begins, and Cell_changed_event
 * compares it afterwards, keeping the values the user moved away from the defaults. Start_test
 * needs two presses of the same button: the first loads the parameters, and the second requests
 * the run with the stored changes.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GUI.Model;
using Server;
using Server.Events;
using static Server.GlobalVariables;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace GUI.View_Models
{
    public class RobotTestsViewModel : ViewModelBase
    {

        /// <summary>
        /// Guards only the first creation of the instance in Instance.
        /// </summary>
        private static readonly object lockObj = new object();

        private static volatile RobotTestsViewModel instance;

        /// <summary>
        /// Bound by every generated button; the int is the Api_test_id of the test's matching
        /// command, not its Test_id.
        /// </summary>
        public RelayCommand<int> Start_test_command { get; set; }
        /// <summary>
        /// The checkbox commands receive a test id as a boxed int.
        /// </summary>
        public RelayCommand<object> Check_box_checked_command { get; set; }
        public RelayCommand<object> Check_box_unchecked_command { get; set; }
        /// <summary>
        /// Cell_edit_command must fire when editing begins and Cell_changed_command after it, both
        /// with the DataGrid as parameter, because the second compares against what the first
        /// recorded.
        /// </summary>
        public RelayCommand<object> Cell_changed_command { get; set; }
        public RelayCommand<object> Cell_edit_command { get; set; }

        // Those variables are responisble to open and close specific tests by robot type
        private bool boolean_to_enable_buttons;
        /// <summary>
        /// These visibility fields and the wire name are static, so every object of the class
        /// shares them; boolean_to_enable_buttons is per object.
        /// </summary>
        private static Visibility drive_calibration_test_visibility;
        private static Visibility bumper_test_visibility;
        private static Visibility front_wheel_test_visibility;
        private static Visibility rain_sensor_test_visibility;
        private static Visibility ir_test_visibility;
        private static Visibility wire_off_test_visibility;
        private static Visibility ui_test_visibility;
        private static Visibility lift_test_visibility;
        private static Visibility cover_close_test_visibility;
        private static Visibility general_test_visibility;
        private static Visibility charge_test_visibility;
        private static string wire_on_test_name;

        // This list handles tests buttons that are by selected robot type
        private List<Button> bit_tests_buttons;
        /// <summary>
        /// Buttons for tests flagged for calibration, built beside the bit test buttons on each
        /// robot change.
        /// </summary>
        private List<Button> bit_calibration_buttons;
        /// <summary>
        /// True after the first press of a test button. Only Start_test and the constructor write
        /// it, so after the first load it stays true.
        /// </summary>
        private static bool start_test;

        /// <summary>
        /// User edits that differ from a test's default inputs, at most one per test and row. They
        /// are read when the grid is reloaded and when a test is started.
        /// </summary>
        private List<TestParamToChangeFromDefualt> params_to_change_from_defualt;
        /// <summary>
        /// Test whose parameters the grid shows. Start_test and Check_box_checked write it; it tags
        /// new edits and filters stored ones.
        /// </summary>
        private int selected_test_id;
        private TestParamToChangeFromDefualt test_param_to_change;
        /// <summary>
        /// Value and row of the cell when editing began, set by Cell_edit_event. Cell_changed_event
        /// acts only when the value has changed on that same row.
        /// </summary>
        private string last_selected_row_value;
        private int last_selected_row_index;
        /// <summary>
        /// Unedited copy of the current test's inputs, indexed like Bit_test_param, used to tell
        /// when an edit has been set back to its default.
        /// </summary>
        private ObservableCollection<BitsParamModel> default_bit_test_param;
        private ObservableCollection<BitsParamModel> bit_test_param;


        /// <summary>
        /// Singleton property
        /// </summary>
        public static RobotTestsViewModel Instance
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
                            instance = new RobotTestsViewModel();
                    }
                }
                return instance;
            }
        }

        public bool Boolean_to_enable_buttons
        {
            get
            {
                return this.boolean_to_enable_buttons;
            }
            set
            {
                this.boolean_to_enable_buttons = value;
                this.On_property_changed("Boolean_to_enable_buttons");
            }
        }

        public Visibility Drive_calibration_test_visibility
        {
            get
            {
                return drive_calibration_test_visibility;
            }
            set
            {
                drive_calibration_test_visibility = value;
                this.On_property_changed("Drive_calibration_test_visibility");
            }
        }

        public Visibility Bumper_test_visibility
        {
            get
            {
                return bumper_test_visibility;
            }
            set
            {
                bumper_test_visibility = value;
                this.On_property_changed("Bumper_test_visibility");
            }
        }

        public Visibility Front_wheel_test_visibility
        {
            get
            {
                return front_wheel_test_visibility;
            }
            set
            {
                front_wheel_test_visibility = value;
                this.On_property_changed("Front_wheel_test_visibility");
            }
        }

        public Visibility Rain_sensor_test_visibility
        {
            get
            {
                return rain_sensor_test_visibility;
            }
            set
            {
                rain_sensor_test_visibility = value;
                this.On_property_changed("Rain_sensor_test_visibility");
            }
        }

        public Visibility IR_test_visibility
        {
            get
            {
                return ir_test_visibility;
            }
            set
            {
                ir_test_visibility = value;
                this.On_property_changed("IR_test_visibility");
            }
        }

        public Visibility Wire_off_test_visibility
        {
            get
            {
                return wire_off_test_visibility;
            }
            set
            {
                wire_off_test_visibility = value;
                this.On_property_changed("Wire_off_test_visibility");
            }
        }

        public Visibility UI_test_visibility
        {
            get
            {
                return ui_test_visibility;
            }
            set
            {
                ui_test_visibility = value;
                this.On_property_changed("UI_test_visibility");
            }
        }

        public Visibility Lift_test_visibility
        {
            get
            {
                return lift_test_visibility;
            }
            set
            {
                lift_test_visibility = value;
                this.On_property_changed("Lift_test_visibility");
            }
        }

        public Visibility Cover_close_test_visibility
        {
            get
            {
                return cover_close_test_visibility;
            }
            set
            {
                cover_close_test_visibility = value;
                this.On_property_changed("Cover_close_test_visibility");
            }
        }

        public Visibility General_test_visibility
        {
            get
            {
                return general_test_visibility;
            }
            set
            {
                general_test_visibility = value;
                this.On_property_changed("General_test_visibility");
            }
        }

        public Visibility Charge_test_visibility
        {
            get
            {
                return charge_test_visibility;
            }
            set
            {
                charge_test_visibility = value;
                this.On_property_changed("Charge_test_visibility");
            }
        }

        public string Wire_on_test_name
        {
            get { return wire_on_test_name; }
            set
            {
                wire_on_test_name = value;
                On_property_changed("Wire_on_test_name");
            }
        }

        public List<Button> Bit_tests_buttons
        {
            get { return bit_tests_buttons; }
            set
            {
                bit_tests_buttons = value;
                On_property_changed("Bit_tests_buttons");
            }
        }

        public List<Button> Bit_calibration_buttons
        {
            get
            {
                return bit_calibration_buttons;
            }
            set
            {
                bit_calibration_buttons = value;
                On_property_changed("Bit_calibration_buttons");
            }
        }

        public ObservableCollection<BitsParamModel> Bit_test_param
        {
            get
            {
                return bit_test_param;
            }
            set
            {
                bit_test_param = value;
                On_property_changed("Bit_test_param");
            }
        }

        public RobotTestsViewModel()
        {
            // Subscribing to event
            Publisher.Instance.Raise_custom_event += Process_event_core;
            Start_test_command = new RelayCommand<int>(Start_test);
            Check_box_checked_command = new RelayCommand<object>(Check_box_checked);
            Check_box_unchecked_command = new RelayCommand<object>(Check_box_unchecked);
            Cell_changed_command = new RelayCommand<object>(Cell_changed_event);
            Cell_edit_command = new RelayCommand<object>(Cell_edit_event);
            // Buttons start disabled until a robot-change event names RS, RC or RX.
            Boolean_to_enable_buttons = false;
            bit_test_param = new ObservableCollection<BitsParamModel>();
            default_bit_test_param = new ObservableCollection<BitsParamModel>();
            params_to_change_from_defualt = new List<TestParamToChangeFromDefualt>();
            test_param_to_change = new TestParamToChangeFromDefualt();
            selected_test_id = 0;
            start_test = false;

            Bit_tests_buttons = new List<Button>();
            Bit_calibration_buttons = new List<Button>();



        }

        /// <summary>
        /// Handle event
        /// </summary>
        /// <param name="event_to_process"></param>
        private void Process_event_core(object sender, BaseEventArgs event_to_process)
        {
            // Routes by runtime type in the order shown; any other event type is ignored.
            if (event_to_process is BitTestResultsEvent)
                Handle_bit_test_results_event(event_to_process as BitTestResultsEvent);
            else if (event_to_process is ConnectedRobotChangeEvent)
                Handle_selected_robot_change_event(event_to_process as ConnectedRobotChangeEvent);
            else if (event_to_process is BitTestInputsEvent)
                Handle_bit_test_inputs_event(event_to_process as BitTestInputsEvent);
        }


        /// <summary>
        /// Handle selected robot change event when we receive request to update Bit_tests_buttons, Bit_calibration_buttons and Bit_test_params
        /// </summary>
        /// <param name="selected_robot_change_event"></param>
        private void Handle_selected_robot_change_event(ConnectedRobotChangeEvent selected_robot_change_event)
        {
            // Buttons and visibility changes are made on the dispatcher thread; the lambda has no
            // await, so Invoke returns only after all of them are set.
            Application.Current.Dispatcher.Invoke(async () =>
            {
                // Rebuild user buttons event
                if (Test_types != null)
                {
                    Button button = new Button();
                    List<Button> test_buttons = new List<Button>();
                    List<Button> calibration_buttons = new List<Button>();
                    // Empty lists are published first, and the filled lists replace them at the
                    // end. When Test_types is null, the lists stay empty but the visibilities
                    // below are still set.
                    Bit_tests_buttons = new List<Button>();
                    Bit_calibration_buttons = new List<Button>();
                    // Go over tests by robot type
                    foreach (TestType test in Test_types)
                    {
                        // if they visible in bit tests and its robot type and
                        // the robot configuration is corresponding to test type
                        if (test.Show_in_bit_test == true && test.Robot_type == (int)selected_robot_change_event.Robot_type &&
                            Manager.Check_robot_validation(test.Robot_configuration, test.Software_release_id, test.Software_test_id, test.Api_version_id) == true)
                        {
                            // Create the button test
                            button = new Button();
                            button.Tag = GuiVariables.BUTTON_ICONS_PATH + test.Button_image_path;
                            button.Content = test.Button_text;
                            button.Command = Start_test_command;
                            // Each listed test needs a command whose Test_id equals its own; Find
                            // returns null otherwise and reading Api_test_id throws.
                            button.CommandParameter = test.Test_commands.Find(command => command.Test_id == test.Test_id).Api_test_id;
                            button.Margin = new Thickness(5);
                            test_buttons.Add(button);
                        }

                        // if they visible in bit calibration by their robot type and
                        // the robot configuration and robot configuration correspond to test type
                        if (test.Show_in_bit_calibration == true && test.Robot_type == (int)selected_robot_change_event.Robot_type &&
                            Manager.Check_robot_validation(test.Robot_configuration, test.Software_release_id, test.Software_test_id, test.Api_version_id) == true)
                        {
                            // Create the button test
                            button = new Button();
                            // A test flagged for both lists gets two separate button objects,
                            // since a WPF element can have only one parent.
                            button.Tag = GuiVariables.BUTTON_ICONS_PATH + test.Button_image_path;
                            button.Content = test.Button_text;
                            button.Command = Start_test_command;
                            button.CommandParameter = test.Test_commands.Find(command => command.Test_id == test.Test_id).Api_test_id;
                            button.Margin = new Thickness(5);
                            calibration_buttons.Add(button);
                        }
                    }

                    // add buttons
                    Bit_tests_buttons = test_buttons;
                    // Assigning the new lists raises one change each with the full set.
                    Bit_calibration_buttons = calibration_buttons;
                }


                // Special buttons that not in database
                // Visibility by confogration type
                if (selected_robot_change_event.Robot_type == RobotType.RS)
                {
                    // RS, RC and RX each set every flag and the wire name. RS shows bumper, front
                    // wheel, rain sensor, IR, wire off and UI. RC shows the same without bumper
                    // and IR. RX shows only charge, general, cover close, lift and drive
                    // calibration.
                    Boolean_to_enable_buttons = true;
                    Wire_on_test_name = "Wire On";
                    Bumper_test_visibility = Visibility.Visible;
                    Front_wheel_test_visibility = Visibility.Visible;
                    Rain_sensor_test_visibility = Visibility.Visible;
                    IR_test_visibility = Visibility.Visible;
                    Wire_off_test_visibility = Visibility.Visible;
                    UI_test_visibility = Visibility.Visible;
                    Charge_test_visibility = Visibility.Collapsed;
                    General_test_visibility = Visibility.Collapsed;
                    Cover_close_test_visibility = Visibility.Collapsed;
                    Lift_test_visibility = Visibility.Collapsed;
                    Drive_calibration_test_visibility = Visibility.Collapsed;
                }
                else if (selected_robot_change_event.Robot_type == RobotType.RC)
                {
                    Boolean_to_enable_buttons = true;
                    Wire_on_test_name = "Wire On";
                    Bumper_test_visibility = Visibility.Collapsed;
                    Front_wheel_test_visibility = Visibility.Visible;
                    Rain_sensor_test_visibility = Visibility.Visible;
                    IR_test_visibility = Visibility.Collapsed;
                    Wire_off_test_visibility = Visibility.Visible;
                    UI_test_visibility = Visibility.Visible;
                    Charge_test_visibility = Visibility.Collapsed;
                    General_test_visibility = Visibility.Collapsed;
                    Cover_close_test_visibility = Visibility.Collapsed;
                    Lift_test_visibility = Visibility.Collapsed;
                    Drive_calibration_test_visibility = Visibility.Collapsed;
                }
                else if (selected_robot_change_event.Robot_type == RobotType.RX)
                {
                    Boolean_to_enable_buttons = true;
                    Wire_on_test_name = "Wire";
                    Bumper_test_visibility = Visibility.Collapsed;
                    Front_wheel_test_visibility = Visibility.Collapsed;
                    Rain_sensor_test_visibility = Visibility.Collapsed;
                    IR_test_visibility = Visibility.Collapsed;
                    Wire_off_test_visibility = Visibility.Collapsed;
                    UI_test_visibility = Visibility.Collapsed;
                    Charge_test_visibility = Visibility.Visible;
                    General_test_visibility = Visibility.Visible;
                    Cover_close_test_visibility = Visibility.Visible;
                    Lift_test_visibility = Visibility.Visible;
                    Drive_calibration_test_visibility = Visibility.Visible;
                }
                else if (selected_robot_change_event.Robot_type == RobotType.None)
                {
                    // None only disables the buttons and leaves the visibilities and the wire name
                    // as they were; any other type changes nothing here.
                    Boolean_to_enable_buttons = false;
                }

            });

        }

        /// <summary>
        /// Handle bit test result event when one of test finished and we fill the Bit_test_params
        /// </summary>
        /// <param name="bit_test_results_event"></param>
        public void Handle_bit_test_results_event(BitTestResultsEvent bit_test_results_event)
        {
            /// Go over test
            for (int i = 1; i < bit_test_results_event.Output_names.Count; i++)
            {
                // bypass test
                // undefined outputs names
                if (i != 2 && i != 3 && bit_test_results_event.Output_names[i] != string.Empty)
                {
                    // Invoke runs synchronously, so the lambda sees the current i. Index 0 is
                    // never read and indices 2 and 3 are skipped, so output 1 maps to row 0 and
                    // each output i from 4 up maps to row i - 3.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        // if we have more then 1 test we need to put them to the corrct
                        // postsion because we start from acceloremeter so we don't want
                        // to override the calibration test
                        if (Bit_test_param.Count >= i - 2 && Bit_test_param.Count > 2) {

                        // send back the battery voltage and the reset reasons to first row
                        if (i == 1)
                        {
                            // A row is overwritten only when the grid has more than two rows and
                            // at least i - 2 of them, which keeps i - 3 in range. Example: with
                            // three rows, outputs 1, 4 and 5 overwrite rows 0, 1 and 2. With an
                            // empty grid, each output is appended and lands in rows 0, 1 and 2 in
                            // that order. When an empty name is skipped, later appended outputs
                            // move up one row.
                            Bit_test_param[i - 1].Output_name = bit_test_results_event.Output_names[i];
                            Bit_test_param[i - 1].Output_value = bit_test_results_event.Output_values[i];
                        }
                        else
                        {
                            Bit_test_param[i - 3].Output_name = bit_test_results_event.Output_names[i];
                            Bit_test_param[i - 3].Output_value = bit_test_results_event.Output_values[i];
                        }
                    }
                        else {
                        Bit_test_param.Add(new BitsParamModel
                        {
                            Output_name = bit_test_results_event.Output_names[i],
                            Output_value = bit_test_results_event.Output_values[i],
                        });
                    }
                });
                }
            }

            // fill the erros message
            for (int i = 0; i < bit_test_results_event.Errors_messages.Count; i++)
            {
                // Error i goes to row i. When the grid is shorter, a row holding only the message
                // is appended. Example: two errors and one row set row 0 and add row 1.
                if (Bit_test_param.Count >= i + 1)
                    Bit_test_param[i].Error_message = bit_test_results_event.Errors_messages[i];
                else
                {
                    Bit_test_param.Add(new BitsParamModel
                    {
                        Error_message = bit_test_results_event.Errors_messages[i]
                    });
                }
            }

        }

        /// <summary>
        /// Handle bit test event when we collect the params values for specific test
        /// </summary>
        /// <param name="bit_test_inputs_event"></param>
        public void Handle_bit_test_inputs_event(BitTestInputsEvent bit_test_inputs_event)
        {
            // Input_values must have at least as many entries as Input_names. Row_number equals
            // the row's position only because callers clear Bit_test_param first. Cell_edit_event
            // and Cell_changed_event use it as an index. The defaults are this test's alone.
            default_bit_test_param.Clear();
            for (int i = 0; i < bit_test_inputs_event.Input_names.Count; i++)
            {
                Bit_test_param.Add(new BitsParamModel
                {
                    Row_number = i,
                    Input_name = bit_test_inputs_event.Input_names[i],
                    Input_value = bit_test_inputs_event.Input_values[i]
                });

                // These are separate objects from the rows above, so grid edits change only
                // Bit_test_param and the defaults stay as received.
                default_bit_test_param.Add(new BitsParamModel
                {
                    Row_number = i,
                    Input_name = bit_test_inputs_event.Input_names[i],
                    Input_value = bit_test_inputs_event.Input_values[i]
                });
            }

            // Go over the params to change from defualt
            // we use this logic when user start on going
            // test that has params to cahnge
            if (params_to_change_from_defualt.Count > 0)
            {
                // Reapplies the stored edits for selected_test_id by row number, so an entry
                // beyond the new row count would throw. The value comes back from a double, so an
                // edit typed as 2.50 reappears as 2.5.
                foreach (TestParamToChangeFromDefualt param in params_to_change_from_defualt)
                {
                    if (param.Test_id == selected_test_id)
                    {
                        Bit_test_param[param.Param_id].Input_value = param.Param_value.ToString();
                    }
                }
            }
        }

        /// <summary>
        /// Process start test.
        /// If user change the params from defualt the test wait for user to press on the test button again
        /// else the tests starts as normal
        /// Until user hit new test all arrow need to be disabled with no choice.
        /// If user wants to run new test he need to hit stop and then start again
        /// In evey start test we fill the params
        /// </summary>
        /// <param name="test_id"></param>
        private void Start_test(int test_id)
        {
            // If user not waiting to bit params change
            if (start_test == false || test_id != selected_test_id)
            {
                // On the first press of a test, or a press on a different test, its parameters are
                // loaded into the grid and no run is requested yet.
                Bit_test_param.Clear(); // clear prev params
                Manager.Get_bit_test_input_params(test_id);
                selected_test_id = test_id;
                start_test = true;
            }
            else
            {
                // Check box params are in place
                Check_box_checked(test_id);

                // The call above reloads the grid, and the inputs handler writes this test's
                // stored edits back onto the rows. Only entries for this test are sent, keyed by
                // row number. Cell_changed_event keeps at most one entry per test and Param_id, so Add
                // meets no duplicate key.
                if (params_to_change_from_defualt.Count > 0)
                {
                    Dictionary<int, string> defualt_params = new Dictionary<int, string>();

                    foreach (TestParamToChangeFromDefualt param in params_to_change_from_defualt)
                    {
                        if (param.Test_id == test_id)
                        {
                            defualt_params.Add(param.Param_id, param.Param_value.ToString());
                        }
                    }

                    // Sends only this test's edits, keyed by row. With no stored edits at all,
                    // null is sent; when edits exist only for other tests, an empty dictionary is
                    // sent.
                    Manager.Start_bit_test(1, test_id, defualt_params);
                }
                else
                    Manager.Start_bit_test(1, test_id, null);
            }
        }

        private void Cell_changed_event(object obj)
        {
            // obj must be the DataGrid; any other object makes grid null, and the next line
            // throws.
            DataGrid grid = obj as DataGrid;


            // Goint to update the dictionary of params
            // to change from defualt
            if (grid.SelectedItems.Count > 0)
            {
                test_param_to_change = new TestParamToChangeFromDefualt();
                // Only the last selected item counts. A value that does not parse is stored as 0,
                // since TryParse writes 0 on failure. Its Row_number indexes Bit_test_param, which
                // holds only while rows stay in load order.
                double.TryParse((grid.SelectedItems[grid.SelectedItems.Count - 1] as BitsParamModel).Input_value, out test_param_to_change.Param_value);
                test_param_to_change.Param_id = (grid.SelectedItems[grid.SelectedItems.Count - 1] as BitsParamModel).Row_number;
                test_param_to_change.Test_id = selected_test_id;

                // Acts only when the cell's value differs from the one recorded at edit start and
                // the row is the same one. last_selected_row_value is then updated, so a repeated
                // change event with the same value does nothing.
                if (Bit_test_param[test_param_to_change.Param_id].Input_value != last_selected_row_value &&
                    grid.SelectedItems[grid.SelectedItems.Count - 1] is BitsParamModel &&
                    (grid.SelectedItems[grid.SelectedItems.Count - 1] as BitsParamModel).Row_number == last_selected_row_index)
                {
                    last_selected_row_value = Bit_test_param[test_param_to_change.Param_id].Input_value;
                    // check records whether an entry for this test and row already exists; if none
                    // does, the new entry is appended after the loop.
                    bool check = false;

                    foreach (TestParamToChangeFromDefualt param in params_to_change_from_defualt)
                    {
                        if (grid.SelectedItems[grid.SelectedItems.Count - 1] is BitsParamModel &&
                            (grid.SelectedItems[grid.SelectedItems.Count - 1] as BitsParamModel).Row_number == param.Param_id &&
                            param.Test_id == test_param_to_change.Test_id)
                        {
                            check = true;

                            // If the user back to defualt params
                            // remove from list and continue to first
                            // test run as normal
                            if (Bit_test_param[test_param_to_change.Param_id].Input_value == default_bit_test_param[test_param_to_change.Param_id].Input_value)
                            {
                                // The comparison is on text, so typing 2.50 over a default of 2.5
                                // still counts as a change. The break right after Remove stops the
                                // foreach before it would move on over the changed List, which
                                // throws.
                                params_to_change_from_defualt.Remove(param);

                            }
                            else // update list
                            {
                                // Updates the existing entry in place, which keeps one entry per
                                // test and row.
                                param.Param_value = test_param_to_change.Param_value;
                            }
                            break;
                        }
                    }

                    // params are aleardy empty
                    if (!check) params_to_change_from_defualt.Add(test_param_to_change);
                }
            }
        }

        private void Cell_edit_event(object obj)
        {
            // need to get the selected row for prev value and index
            last_selected_row_index = ((obj as DataGrid).SelectedItems[(obj as DataGrid).SelectedItems.Count - 1] as BitsParamModel).Row_number;
            // obj must be a DataGrid whose last selected item is a BitsParamModel; its row and
            // current value are kept for Cell_changed_event.
            last_selected_row_value = Bit_test_param[last_selected_row_index].Input_value;
        }

        private void Check_box_checked(object obj)
        {
            // obj must be a boxed int, or the cast throws. This sets the current test and reloads
            // the grid from Manager; stored edits are reapplied by the inputs handler.
            selected_test_id = (int)obj;
            Bit_test_param.Clear();
            Manager.Get_bit_test_input_params((int)obj);

        }

        private void Check_box_unchecked(object obj)
        {
            // Clears only the rows; selected_test_id, the defaults and the stored edits stay.
            Bit_test_param.Clear();
        }

        /// <summary>
        /// One user edit: the test, the row number and the parsed value.
        /// </summary>
        private class TestParamToChangeFromDefualt
        {
            public int Test_id;
            public int Param_id;
            /// <summary>
            /// A field, not a property, so Cell_changed_event can pass it to double.TryParse as
            /// out.
            /// </summary>
            public double Param_value;

            public TestParamToChangeFromDefualt()
            {
                Test_id = 0;
                Param_id = 0;
                Param_value = 0;
            }
        }

    }
}
