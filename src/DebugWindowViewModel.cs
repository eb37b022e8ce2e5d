using GalaSoft.MvvmLight.Command;
using GUI.Model;
using LiveCharts;
using LiveCharts.Wpf;
using Server;
using Server.Events;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Dynamic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace GUI
{
    /// <summary>
    /// View model behind the debug window. It collects plain and structured debug text from the
    /// robot, sends the check-box debug bitmap, and keeps the chart lines for the selected
    /// parameters.
    /// </summary>
    public class DebugWindowViewModel : ViewModelBase
    {
        #region Variables
        // Singelton variables
        static volatile DebugWindowViewModel instance;
        private static readonly object lockObj = new object();

        // Debug window components
        private List<System.Windows.Controls.Label> debug_types_list;      
        private uint debug_misc_bitmap;                                   // the debug misc bitmap last sent or reported by the robot
        private string debug_messages;                                    //Getting the debug code messages
        private string debug_smart_messages;                              //Getting the debug smart code messages        
        /// <summary>
        /// Static, so every instance of this class shares this value, not only Instance.
        /// </summary>
        private static bool wire_debug_check_box_checked;
        private bool battery_and_charge_debug_check_box_checked;
        private bool program_debug_check_box_checked;
        private bool drive_debug_check_box_checked;
        private bool mow_debug_check_box_checked;
        private bool bumper_debug_check_box_checked;
        private bool front_wheel_debug_check_box_checked;
        private bool tilt_debug_check_box_checked;
        private bool humidity_debug_check_box_checked;
        private bool ir_debug_check_box_checked;
        private bool behavior_debug_check_box_checked;
        private bool a2d_debug_check_box_checked;
        private bool navigation_debug_check_box_checked;
        private bool gsm_debug_check_box_checked;
        private bool bluetooth_debug_check_box_checked;
        private bool floater_debug_check_box_checked;
        private bool marker_debug_check_box_checked;
        private bool follow_wire_debug_check_box_checked;

        // charts components
        public SeriesCollection debug_params_values;         // data of the parameters

        // Debug checkboxes pre view options - this is the bitmap that determine which check-box parameters will appear 
        private bool[] check_boxes_visability_bitmap;

        // Selected smart debug parameters that will be shown in graph
        private List<DebugParametersToShow> selected_debug_parameters_state;

        // Selected debug type that is in view and curreently changed
        private GlobalVariables.DebugTypes Selected_Debug_type;

        // smart debug variables
        ObservableCollection<DebugRowsModel> debug_row_parameters;
        private List<System.Windows.Controls.Label> debug_smart_select_labels;

        // debug_enable
        private static bool debug_enable;

        #endregion

        #region Properties
        /// <summary>
        /// Lazily created shared instance. lockObj is taken only while instance is still null, so
        /// later reads cost one volatile read.
        /// </summary>
        public static DebugWindowViewModel Instance
        {
            get
            {
                // The second null check inside the lock stops two threads that both saw null from
                // each creating an instance. volatile keeps a thread from seeing the reference
                // before the constructor has finished.
                if (instance == null)
                {
                    lock (lockObj)
                    {
                        if (instance == null)
                        {
                            instance = new DebugWindowViewModel();
                        }
                    }
                }

                return instance;
            }
        }
        public RelayCommand<DebugCommandParameters> Check_box_checked_command { get; set; } // quiary when check-box will be changed
        public RelayCommand Clear_messages_command { get; set; }                        // quiary when Clear button will be pressed
        public RelayCommand<Object> debug_parameters_selected_changed_command { get; set; }                 // quiary when Selected parameters that needs to be shown had been changed
        public RelayCommand Start_debug_command { get; set; }                           // quiary when debug need to be started
        public RelayCommand Stop_debug_command { get; set; }                            // quiary when debug need to be deleted

        public List<Label> Debug_types_list
        {
            get { return debug_types_list; }
            set
            {
                debug_types_list = value;
                On_property_changed("Debug_types_list");
            }
        }

        public string Debug_messages
        {
            get
            {
                return debug_messages;
            }
            set
            {
                debug_messages = value;
                // Assigning null stores it but raises no change, so the view keeps showing the old
                // text until a non-null value arrives.
                if (value != null)
                {
                    On_property_changed("Debug_messages");
                }
            }
        }

        public string Debug_smart_messages
        {
            get
            {
                return debug_smart_messages;
            }
            set
            {
                debug_smart_messages = value;
                // Same rule as Debug_messages: a null assignment is stored silently.
                if (value != null)
                {
                    On_property_changed("Debug_smart_messages");
                }
            }
        }

        public bool Wire_debug_check_box_checked
        {
            get { return wire_debug_check_box_checked; }
            set
            {
                wire_debug_check_box_checked = value;
                On_property_changed("Wire_debug_check_box_checked");
            }
        }
        public bool Battery_and_charge_debug_check_box_checked
        {
            get { return battery_and_charge_debug_check_box_checked; }
            set
            {
                battery_and_charge_debug_check_box_checked = value;
                On_property_changed("Battery_and_charge_debug_check_box_checked");
            }
        }
        public bool Program_debug_check_box_checked
        {
            get { return program_debug_check_box_checked; }
            set
            {
                program_debug_check_box_checked = value;
                On_property_changed("Program_debug_check_box_checked");
            }
        }
        public bool Drive_debug_check_box_checked
        {
            get { return drive_debug_check_box_checked; }
            set
            {
                drive_debug_check_box_checked = value;
                On_property_changed("Drive_debug_check_box_checked");
            }
        }
        public bool Mow_debug_check_box_checked
        {
            get { return mow_debug_check_box_checked; }
            set
            {
                mow_debug_check_box_checked = value;
                On_property_changed("Mow_debug_check_box_checked");
            }
        }
        public bool Bumper_debug_check_box_checked
        {
            get { return bumper_debug_check_box_checked; }
            set
            {
                bumper_debug_check_box_checked = value;
                On_property_changed("Bumper_debug_check_box_checked");
            }
        }

        public bool Front_wheel_debug_check_box_checked
        {
            get { return front_wheel_debug_check_box_checked; }
            set
            {
                front_wheel_debug_check_box_checked = value;
                On_property_changed("Front_wheel_debug_check_box_checked");
            }
        }
        public bool Tilt_debug_check_box_checked
        {
            get { return tilt_debug_check_box_checked; }
            set
            {
                tilt_debug_check_box_checked = value;
                On_property_changed("Tilt_debug_check_box_checked");
            }
        }
        public bool Humidity_debug_check_box_checked
        {
            get { return humidity_debug_check_box_checked; }
            set
            {
                humidity_debug_check_box_checked = value;
                On_property_changed("Humidity_debug_check_box_checked");
            }
        }
        public bool Ir_debug_check_box_checked
        {
            get { return ir_debug_check_box_checked; }
            set
            {
                ir_debug_check_box_checked = value;
                On_property_changed("Ir_debug_check_box_checked");
            }
        }
        public bool Behavior_debug_check_box_checked
        {
            get { return behavior_debug_check_box_checked; }
            set
            {
                behavior_debug_check_box_checked = value;
                On_property_changed("Behavior_debug_check_box_checked");
            }
        }
        public bool A2d_debug_check_box_checked
        {
            get { return a2d_debug_check_box_checked; }
            set
            {
                a2d_debug_check_box_checked = value;
                On_property_changed("A2d_debug_check_box_checked");
            }
        }
        public bool Navigation_debug_check_box_checked
        {
            get { return navigation_debug_check_box_checked; }
            set
            {
                navigation_debug_check_box_checked = value;
                On_property_changed("Navigation_debug_check_box_checked");
            }
        }

        public bool Gsm_debug_check_box_checked
        {
            get { return gsm_debug_check_box_checked; }
            set
            {
                gsm_debug_check_box_checked = value;
                On_property_changed("Gsm_debug_check_box_checked");
            }
        }

        public bool Bluetooth_debug_check_box_checked
        {
            get { return bluetooth_debug_check_box_checked; }
            set
            {
                bluetooth_debug_check_box_checked = value;
                On_property_changed("Bluetooth_debug_check_box_checked");
            }
        }

        public bool Floater_debug_check_box_checked
        {
            get { return floater_debug_check_box_checked; }
            set
            {
                floater_debug_check_box_checked = value;
                On_property_changed("Floater_debug_check_box_checked");
            }
        }

        public bool Marker_debug_check_box_checked
        {
            get { return marker_debug_check_box_checked; }
            set
            {
                marker_debug_check_box_checked = value;
                On_property_changed("Marker_debug_check_box_checked");
            }
        }
        public bool Follow_wire_debug_check_box_checked
        {
            get { return follow_wire_debug_check_box_checked; }
            set
            {
                follow_wire_debug_check_box_checked = value;
                On_property_changed("Follow_wire_debug_check_box_checked");
            }
        }


        /// <summary>
        /// Series at index i belongs to the name at Labels[i]. Add_value_to_graph finds a line by
        /// that index, so both lists must always grow and reset together.
        /// </summary>
        public SeriesCollection Debug_params_values
        {
            get { return debug_params_values; }
            set
            {
                debug_params_values = value;
                On_property_changed("Debug_params_values");
            }
        }
        public List<string> Labels { get; set; }
        public Func<int, string> YFormatter { get; set; }
        public ObservableCollection<DebugRowsModel> Debug_row_parameters
        {
            get
            {
                return debug_row_parameters;

            }
            set
            {
                debug_row_parameters = value;
                On_property_changed("Debug_row_parameters");
            }
        }
        public List<System.Windows.Controls.Label> Debug_smart_select_labels
        {
            get { return debug_smart_select_labels; }
            set
            {
                debug_smart_select_labels = value;
                On_property_changed("Debug_smart_select_labels");
            }
        }

        /// <summary>
        /// The backing field is static, so pausing affects every instance.
        /// </summary>
        public bool Debug_enable
        {
            get { return debug_enable; }
            set
            {
                debug_enable = value;
                On_property_changed("Debug_enable");
            }
        }
        #endregion



        #region Functions

        /// <summary>
        /// Subscribing here means robot events reach this instance as soon as it is built.
        /// </summary>
        public DebugWindowViewModel()
        {
            // Initial variables
            check_boxes_visability_bitmap = new bool[20];
            Publisher.Instance.Raise_custom_event += Process_event_core;

            // Init Commands
            Check_box_checked_command = new RelayCommand<DebugCommandParameters>(CheckBoxChecked);
            Clear_messages_command = new RelayCommand(Clear_messages);
            Start_debug_command = new RelayCommand(Start_debug);
            Stop_debug_command = new RelayCommand(Stop_debug);
            debug_parameters_selected_changed_command = new RelayCommand<Object>(debug_parameters_selected_changed);

            // Initial Smart Debug
            selected_debug_parameters_state = new List<DebugParametersToShow>();
            // MiscDebugType stays the current debug type until a check-box command names another
            // one.
            Selected_Debug_type = GlobalVariables.DebugTypes.MiscDebugType;
            Debug_row_parameters = new ObservableCollection<DebugRowsModel>();
            Debug_row_parameters.Add(new DebugRowsModel("sada"));
            Debug_row_parameters.Add(new DebugRowsModel("saas"));
            Debug_smart_select_labels = new List<System.Windows.Controls.Label>();

            Labels = new List<string>();
            YFormatter = value => value.ToString("C");            
            Debug_params_values = new SeriesCollection();
            Debug_enable = true;
        }

        /// <summary>
        /// Processes incoming events and call matching function
        /// </summary>
        /// <param name="event_to_process">The event to process</param>
        void Process_event_core(object sender, BaseEventArgs event_to_process)
        {
            // Events are matched by runtime type. Any event type not listed here is ignored.
            if (event_to_process is ConnectedRobotChangeEvent)
            {
                Handle_selected_robot_change_event(event_to_process as ConnectedRobotChangeEvent);
            }
            else if (event_to_process is DebugEvent)
            {
                Handle_debug_event(event_to_process as DebugEvent);
            }
            else if (event_to_process is EepromParameterResponseEvent)
            {
                Handle_eeprom_parameter_response_event(event_to_process as EepromParameterResponseEvent);
            }

        }
        /// <summary>
        /// Handles changes to connected robot by setting visible check-boxes
        /// </summary>
        /// <param name="selectedRobotChangeEvent">The event that contains the selected robot</param>
        public void Handle_selected_robot_change_event(ConnectedRobotChangeEvent selectedRobotChangeEvent)
        {
            // The Labels are WPF elements and carry thread affinity, so they are created through
            // the UI dispatcher. The lambda has no await, so all of it runs on the UI thread
            // before Invoke returns.
            Application.Current.Dispatcher.Invoke(new Func<System.Threading.Tasks.Task>(async () =>
            {
                // initial lable list that will be shown in combo-box of debug types options
                Debug_types_list = new List<System.Windows.Controls.Label>();                
                foreach (string debug in Manager.Get_enum_as_list("MiscDebugType"))
                {
                    System.Windows.Controls.Label label = new System.Windows.Controls.Label();
                    label.Content = debug;
                    Debug_types_list.Add(label);
                }

                // Only slots 0 to 16 are set. Slots 17 to 19 of the 20-slot array keep their
                // default false.
                check_boxes_visability_bitmap[0] = true;
                check_boxes_visability_bitmap[1] = true;
                check_boxes_visability_bitmap[2] = true;
                check_boxes_visability_bitmap[3] = true;
                check_boxes_visability_bitmap[4] = true;
                check_boxes_visability_bitmap[5] = true;
                check_boxes_visability_bitmap[6] = true;
                check_boxes_visability_bitmap[7] = true;
                check_boxes_visability_bitmap[8] = true;
                check_boxes_visability_bitmap[9] = true;
                check_boxes_visability_bitmap[10] = true;
                check_boxes_visability_bitmap[11] = true;
                check_boxes_visability_bitmap[12] = true;
                check_boxes_visability_bitmap[13] = true;
                check_boxes_visability_bitmap[14] = true;
                check_boxes_visability_bitmap[15] = true;
                check_boxes_visability_bitmap[16] = true;

                // Determining options by robot type
                switch (selectedRobotChangeEvent.Robot_type)
                {
                    case (GlobalVariables.RobotType.RS):
                        break;
                    case (GlobalVariables.RobotType.RC):
                        break;
                    case (GlobalVariables.RobotType.RX):
                        break;
                    default:
                        break;
                }
            }));
        }

        /// <summary>
        /// Handles to response of debug bitmap paramter. if it was process and all is ok - makes setting of debug options.
        /// </summary>
        /// <param name="eeprom_parameter_response_event">The event that contains the debug bitmap value</param>
        public void Handle_eeprom_parameter_response_event(EepromParameterResponseEvent eeprom_parameter_response_event)
        {
            // Only the debug misc bitmap response is acted on. Responses for any other parameter
            // name fall through unhandled.
            switch (eeprom_parameter_response_event.Param_name)
            {
                case "API_EEPROM_PARAM_ID_DEBUG_MISC_BITMAP":
                    Selected_debug(eeprom_parameter_response_event.Param_value);
                    Wire_debug_check_box_checked = (eeprom_parameter_response_event.Param_value & 1) != 0;
                    break;                

            }
        }

        /// <summary>
        /// Recived debug messages and add them to the messages tabs (simple or smart)
        /// </summary>
        /// <param name="debug_event">The event that recive the new debug messages</param>
        public void Handle_debug_event(DebugEvent debug_event) 
        {
            // show simple debug massage
            if (Debug_enable)
            {
                // Each message is preceded by a line break, so the text begins with an empty line.
                // += on a null string treats it as empty, so the first message needs no initial
                // value.
                Debug_messages += Environment.NewLine;
                Debug_messages += debug_event.Debug_data;

                bool show_smart_data = false;

                // show smart debug massages 
                if (debug_event.Debug_smart_data != null && debug_event.Debug_smart_data.Debug_data.Count > 0)
                {
                    // Shown lines are gathered first so the group header is written only when at
                    // least one parameter is shown.
                    string temp_smart_data = string.Empty;

                    foreach (var debug_data in debug_event.Debug_smart_data.Debug_data)
                    {
                        // Int32.Parse throws on text that is not a whole number, so every value
                        // with Show_param set must be integer text. A value is plotted only if a
                        // chart line already has its name.
                        if (debug_data.Show_param)
                        {
                            temp_smart_data += debug_data.Name + ": " + debug_data.Value;
                            temp_smart_data += Environment.NewLine;
                            show_smart_data = true;

                            // Add data to array of graph
                            Add_value_to_graph(debug_data.Name, Int32.Parse(debug_data.Value));
                        }
                    }
                    // The output looks like "Drive:", then "speed: 12" and then a blank line. One
                    // line is written per shown parameter.
                    if (show_smart_data)
                    {
                        Debug_smart_messages += debug_event.Debug_smart_data.Debug_gruop_name + ":";
                        Debug_smart_messages += Environment.NewLine;
                        Debug_smart_messages += temp_smart_data;
                        Debug_smart_messages += Environment.NewLine;
                    }
                }
            }
        }

        /// <summary>
        /// When the check-box changed this function is called
        /// </summary>
        /// <param name="parameters">- type of debug (Misc Debug for example)
        ///                          - is_checked or not check-box
        ///                          - shimoff of the wanted check-box bit in the debug bitmap</param>
        private void CheckBoxChecked(DebugCommandParameters parameters)
        {
            // The bitmap starts from the one last sent or reported by the robot, so what is sent
            // keeps the bits of the other check-boxes and sets or clears only this one.
            uint selected_debug = debug_misc_bitmap;    // for the matching type debug bitmap            
            Selected_Debug_type = parameters.debug_type; // get type of debug bitmap that is wnated to be shown

            // Creates bitmap of selected debug type, by getting status from binding MODEL
            uint checked_bit = parameters.is_checked == true ? 1u : 0u;  // convert the check_box value to int
            // For example, shifting 3 while checked sets 1 << 3 = 8. For a uint, C# uses only the
            // low five bits of the shift count, so 32 acts like 0.
            selected_debug = checked_bit == 1 ? selected_debug | 1u << parameters.shifting : selected_debug & ~(1u << parameters.shifting);  // depend on selected check_box shift respectively 
            debug_misc_bitmap = selected_debug;

            // sending the debug bitmap to the robot 
            Server.Manager.Set_robot_debug_misc_bitmap(selected_debug);

            // showing debug parameters status
            // An unchecked box means its type is not selected, so the parameter list is cleared
            // instead of filled.
            Select_debug_parameters_to_Show(Server.Manager.Get_robot_gebug_setting(Selected_Debug_type), checked_bit != 0 ? false : true);
        }
                            

        /// <summary>
        /// Ses selected parameters Name and visability
        /// </summary>
        /// <param name="selected_parameters">list of parameters Name and visability value</param>
        public void Select_debug_parameters_to_Show(List<GlobalVariables.DebugInfoType> selected_parameters, bool clear)
        {
            // Clears the labels asscoate with Debug_smart_select_labels combobox list
            Debug_smart_select_labels = new List<System.Windows.Controls.Label>();

            // When clear is true, the new list stays empty.
            if (clear == false)
            {
                foreach (var parameters in selected_parameters)
                {
                    foreach (var debugParameter in parameters.Debug_data)
                    {
                        // Content must stay the bare parameter name.
                        // debug_parameters_selected_changed reads it back with ToString() and uses
                        // it as the name sent to the robot.
                        Debug_smart_select_labels.Add(new System.Windows.Controls.Label() { Content = debugParameter.Name ,Background = Brushes.Transparent});
                    }
                }
            }
        }


        /// <summary>
        /// Calls when selected parameters are send to graph of smart debug
        /// </summary>
        /// <param name="Selected_item">Selected parameter that need to be shown in graph</param>
        private void debug_parameters_selected_changed(Object Selected_item)
        {
            // this is the selected parameter from list box
            IList<object> selected_item_ilist = Selected_item as IList<object>;
            DebugParametersToShow unselected_parameter;   // to remove from the list (when check false)


            // Only one item is expected to change per call. A longer selection than the saved
            // state means an item was added, and it is taken to be the last one. Otherwise, the
            // first saved name that is missing from the selection is the one removed. Example:
            // state [A, B] and selection [A] removes B.
            if (selected_item_ilist.Count > 0)
            {
                // Name of the last selected parameter
                string selected_param_name = ((selected_item_ilist[selected_item_ilist.Count - 1] as System.Windows.Controls.Label).Content).ToString();

                // Add to list
                if (selected_debug_parameters_state.Count < selected_item_ilist.Count)   // than this is selected now!
                {
                    // save changes to parameter state
                    selected_debug_parameters_state.Add(new DebugParametersToShow(selected_param_name, true, Selected_Debug_type));
                    // The state entry records the current debug type so that a later clear-all can
                    // address the right type.
                    Server.Manager.Set_robot_gebug_parameter_visibility(Selected_Debug_type, selected_param_name, true);
                    Add_line_to_graph(selected_param_name);
                }

                // Remove from list
                else                                                                                    // then this is unsekected                  
                {
                      // this is the unselected parameter in selected
                        unselected_parameter = selected_debug_parameters_state.
                        Where(list => !selected_item_ilist.Any(secondlist => list.Name == (secondlist as System.Windows.Controls.Label).Content.ToString()))
                        .ToList().First();
                    // remove this parametere from the selected list
                    selected_debug_parameters_state.Remove(unselected_parameter);
                    // Only visibility on the robot is turned off. The chart line and its label
                    // stay in place.
                    Server.Manager.Set_robot_gebug_parameter_visibility(Selected_Debug_type, unselected_parameter.Name, false);
                }
            }
            // all parameters were unselected
            else
            {
                // This is the same list, not a copy. Iterating it is sound because the field is
                // replaced, not modified, after the loop.
                List<DebugParametersToShow> temp_save_before_clear = selected_debug_parameters_state;
                foreach (var items in temp_save_before_clear)
                {
                    // Each entry uses its own saved type, not Selected_Debug_type, because the
                    // selections may come from different debug types.
                    Server.Manager.Set_robot_gebug_parameter_visibility(items.Debug_type,items.Name, false);
                }
                selected_debug_parameters_state = new List<DebugParametersToShow>();
            }
        }

        /// <summary>
        /// While paused, no line is created. Values for that name are then dropped even after
        /// resuming, until the parameter is selected again.
        /// </summary>
        private void Add_line_to_graph(string param_name)
        {
            if (Debug_enable)
            {
                Labels.Add(param_name);
                Debug_params_values.Add(new LineSeries { Title = param_name, Values = new ChartValues<int>() });
            }
        }

        private void Add_value_to_graph(string param_name, int added_value)
        {
            if (Debug_enable)
            {
                // find the matched parameter graph line and add the recived param value
                int line_index = Labels.FindIndex(index => index == param_name);
                // Values for names that have no line are dropped without error. With duplicate
                // names, FindIndex returns the first match, so all values go to the first line.
                if (line_index < 0)
                {
                    return;
                }
                (Debug_params_values[line_index].Values as ChartValues<int>).Add(added_value);
            }
        }
        /// <summary>
        /// Labels and the series are replaced together, which keeps index i of each pointing at the
        /// same parameter. The selected parameter state is kept, so values for those parameters are
        /// dropped until they are selected again and get new lines.
        /// </summary>
        private void Clear_messages()
        {
            Debug_messages = string.Empty;
            Debug_smart_messages = string.Empty;
            Labels = new List<string>(); 
            YFormatter = value => value.ToString("C");
            Debug_params_values = new SeriesCollection();
        }

        private void Selected_debug(int debug_bitmap)
        {
            debug_misc_bitmap = (uint)debug_bitmap;
            // Bit i of the robot's debug misc bitmap belongs to the check box at bit i.
            Wire_debug_check_box_checked = (debug_bitmap & (1 << 0)) != 0;
            Battery_and_charge_debug_check_box_checked = (debug_bitmap & (1 << 1)) != 0;
            Program_debug_check_box_checked = (debug_bitmap & (1 << 2)) != 0;
            Drive_debug_check_box_checked = (debug_bitmap & (1 << 3)) != 0;
            Mow_debug_check_box_checked = (debug_bitmap & (1 << 4)) != 0;
            Bumper_debug_check_box_checked = (debug_bitmap & (1 << 5)) != 0;
            Front_wheel_debug_check_box_checked = (debug_bitmap & (1 << 6)) != 0;
            Tilt_debug_check_box_checked = (debug_bitmap & (1 << 7)) != 0;
            Humidity_debug_check_box_checked = (debug_bitmap & (1 << 8)) != 0;
            Ir_debug_check_box_checked = (debug_bitmap & (1 << 9)) != 0;
            Behavior_debug_check_box_checked = (debug_bitmap & (1 << 10)) != 0;
            A2d_debug_check_box_checked = (debug_bitmap & (1 << 11)) != 0;
            Navigation_debug_check_box_checked = (debug_bitmap & (1 << 12)) != 0;
            Gsm_debug_check_box_checked = (debug_bitmap & (1 << 13)) != 0;
            Bluetooth_debug_check_box_checked = (debug_bitmap & (1 << 14)) != 0;
            Floater_debug_check_box_checked = (debug_bitmap & (1 << 15)) != 0;
            Marker_debug_check_box_checked = (debug_bitmap & (1 << 16)) != 0;
            Follow_wire_debug_check_box_checked = (debug_bitmap & (1 << 17)) != 0;
        }

        private void Start_debug()
        {
                // Only sets the flag. Incoming messages and new lines are still received, but are
                // skipped while it is false.
                Debug_enable = true;
        }

        private void Stop_debug()
        {
                Debug_enable = false;
        }
        #endregion
    }
}
