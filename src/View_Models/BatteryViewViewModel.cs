/*
 * Keeps the battery panel's display state: voltage, state, capacities, current, returned charge,
 * eight cell voltages, per-field visibilities and background image settings. The constructor
 * subscribes Process_event_core to the server publisher, which passes telemetry events to
 * Handle_telemetry_response_event and robot change events to Handle_selected_robot_change_event.
 * The robot change handler sets the image and chooses which fields are visible for the robot type.
 * The telemetry handler fills voltage and state for every type and the remaining fields only for
 * RS and RC, based on the connected type at the moment the event arrives. A static checkbox flag
 * selects between two sets of cell readings, and a double click command toggles the panel height.
 */
using System;
using System.Collections.Generic;

using System.Windows;
using System.Windows.Media;

using Server.Events;

using GalaSoft.MvvmLight.Command;
using System.Collections.ObjectModel;


namespace GUI.View_Models
{
    class BatteryViewViewModel : ViewModelBase
    {
  /// <summary>
  /// Shared lock object for the first creation in Instance.
  /// </summary>
  private static readonly object lockObj = new object();

        /// <summary>
        /// volatile so the check in Instance made outside the lock sees an assignment made under it
        /// by another thread.
        /// </summary>
        private static volatile BatteryViewViewModel instance;

        // variables
        String background_image_path, background_image_path2, battery_border_height;
        /// <summary>
        /// Static, like several fields below, so every instance returns the same value; only the
        /// instance whose setter runs calls On_property_changed.
        /// </summary>
        static String battery_cells_checkbox_content;

        /// <summary>
        /// Static and not set by the constructor, so it starts false and telemetry reads the
        /// battery_cell_N_voltage keys. It is read again on each telemetry event, so a change takes
        /// effect on the next one.
        /// </summary>
        static bool battery_cells_absolute_voltage_checkbox;

        /// <summary>
        /// The constructor sets this to disable, then each telemetry event that reaches the
        /// battery_state check sets it to enable or error.
        /// </summary>
        GuiVariables.ComponentState state;

        /// <summary>
        /// Null until the first telemetry event that reaches each one; their setters store a null
        /// but raise no notification for it.
        /// </summary>
        String battery_max_capacity, battery_actual_capacity, battery_voltage, battery_current, battery_state, battery_returend;

        /// <summary>
        /// The constructor does not set these, so each starts at Visibility's default, Visible,
        /// until a robot change event assigns it.
        /// </summary>
        Visibility max_battery_capacity_visibility, actual_battery_capacity_visibility, battery_current_visibility, battery_capacity_returend_visibility, battery_cells_visibility;

        /// <summary>
        /// Static, unlike the other visibilities: the constructor sets it to Visible, and each
        /// robot change event handled by any instance changes the value every instance returns.
        /// </summary>
        static Visibility battery_cells_absolute_voltage_visibility;

        // battery cells
        String battery_cell1_volltage, battery_cell2_volltage, battery_cell3_volltage, battery_cell4_volltage, battery_cell5_volltage, battery_cell6_volltage, battery_cell7_volltage, battery_cell8_volltage;

        // initial general background image paramaters
        static AlignmentX grid_default_background_image_alignment_x;
        /// <summary>
        /// Static and shared across instances; each construction writes all of these again through
        /// their setters.
        /// </summary>
        static AlignmentY grid_default_background_image_alignment_y;
        static Stretch grid_default_background_image_stretch;
        static TileMode grid_default_background_tile_mode;
        static double grid_default_background_opacity;

        /// <summary>
        /// Static and not set by the constructor, so it stays null until assigned through
        /// Down_arrow_background.
        /// </summary>
        static String down_arrow_background;

        /// <summary>
        /// Builds one object on first access, with a second null check under the lock for threads
        /// that both passed the first. The constructor is public as well, and each object built
        /// subscribes its own handler to the publisher.
        /// </summary>
        public static BatteryViewViewModel Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (lockObj)
                    {
                        if (instance == null)
                        {
                            instance = new BatteryViewViewModel();
                        }
                    }
                }

                return instance;
            }
        }

        /// <summary>
        /// Runs Border_resize with the command parameter, which that method does not use.
        /// </summary>
        public RelayCommand<object> Border_double_click_command { get; set; }

        public String Background_image_path
        {
            set
            {
                background_image_path = value;
                if (value != null)
                {
                    On_property_changed("Background_image_path");
                }
            }
            get
            {
                return background_image_path;
            }
        }
        public String Background_image_path2
        {
            set
            {
                background_image_path2 = value;
                if (value != null)
                {
                    On_property_changed("Background_image_path2");
                }
            }
            get
            {
                return background_image_path2;
            }
        }
        /// <summary>
        /// A null field reads as "Auto", so the getter never returns null; the setter notifies for
        /// every value, null included.
        /// </summary>
        public String Battery_border_height
        {
            get
            {
                if (battery_border_height == null)
                {
                    return "Auto";
                }
                else return battery_border_height;
            }
            set
            {
                battery_border_height = value;
                On_property_changed("Battery_border_height");
            }
        }

        /// <summary>
        /// Backed by a static field, so every construction overwrites the value shared by all
        /// instances.
        /// </summary>
        public String Battery_cells_checkbox_content
        {
            get { return battery_cells_checkbox_content; }
            set
            {
                battery_cells_checkbox_content = value;
                On_property_changed("Battery_cells_checkbox_content");
            }
        }

        /// <summary>
        /// Changing this does not refresh the cell values itself; the next telemetry event reads
        /// the other key set.
        /// </summary>
        public bool Battery_cells_absolute_voltage_checkbox
        {
            get { return battery_cells_absolute_voltage_checkbox; }
            set
            {
                battery_cells_absolute_voltage_checkbox = value;
                On_property_changed("Battery_cells_absolute_voltage_checkbox");
            }
        }

        public String Battery_max_capacity
        {
            get { return battery_max_capacity; }
            set
            {
                battery_max_capacity = value;
                if (value != null)
                {
                    On_property_changed("Battery_max_capacity");
                }
            }
        }
        public String Battery_actual_capacity
        {
            get { return battery_actual_capacity; }
            set
            {
                battery_actual_capacity = value;
                if (value != null)
                {
                    On_property_changed("Battery_actual_capacity");
                }
            }
        }
        public String Battery_voltage
        {
            get { return battery_voltage; }
            set
            {
                battery_voltage = value;
                if (value != null)
                {
                    On_property_changed("Battery_voltage");
                }
            }
        }
        public String Battery_current
        {
            get { return battery_current; }
            set
            {
                battery_current = value;
                if (value != null)
                {
                    On_property_changed("Battery_current");
                }
            }
        }
        public String Battery_state
        {
            get { return battery_state; }
            set
            {
                battery_state = value;
                if (value != null)
                {
                    On_property_changed("Battery_state");
                }
            }
        }
        public String Battery_returend
        {
            get { return battery_returend; }
            set
            {
                battery_returend = value;
                if (value != null)
                {
                    On_property_changed("Battery_returend");
                }
            }
        }

        /// <summary>
        /// Filled from either the absolute or the plain cell reading, chosen by
        /// Battery_cells_absolute_voltage_checkbox when the telemetry event arrives; the property
        /// itself does not record which one.
        /// </summary>
        public String Battery_cell1_volltage
        {
            get { return battery_cell1_volltage; }
            set
            {
                battery_cell1_volltage = value;
                if (value != null)
                {
                    On_property_changed("Battery_cell1_volltage");
                }
            }
        }
        public String Battery_cell2_volltage
        {
            get { return battery_cell2_volltage; }
            set
            {
                battery_cell2_volltage = value;
                if (value != null)
                {
                    On_property_changed("Battery_cell2_volltage");
                }
            }
        }
        public String Battery_cell3_volltage
        {
            get { return battery_cell3_volltage; }
            set
            {
                battery_cell3_volltage = value;
                if (value != null)
                {
                    On_property_changed("Battery_cell3_volltage");
                }
            }
        }
        public String Battery_cell4_volltage
        {
            get { return battery_cell4_volltage; }
            set
            {
                battery_cell4_volltage = value;
                if (value != null)
                {
                    On_property_changed("Battery_cell4_volltage");
                }
            }
        }
        public String Battery_cell5_volltage
        {
            get { return battery_cell5_volltage; }
            set
            {
                battery_cell5_volltage = value;
                if (value != null)
                {
                    On_property_changed("Battery_cell5_volltage");
                }
            }
        }
        public String Battery_cell6_volltage
        {
            get { return battery_cell6_volltage; }
            set
            {
                battery_cell6_volltage = value;
                if (value != null)
                {
                    On_property_changed("Battery_cell6_volltage");
                }
            }
        }
        public String Battery_cell7_volltage
        {
            get { return battery_cell7_volltage; }
            set
            {
                battery_cell7_volltage = value;
                if (value != null)
                {
                    On_property_changed("Battery_cell7_volltage");
                }
            }
        }
        public String Battery_cell8_volltage
        {
            get { return battery_cell8_volltage; }
            set
            {
                battery_cell8_volltage = value;
                if (value != null)
                {
                    On_property_changed("Battery_cell8_volltage");
                }
            }
        }


        /// <summary>
        /// Notifies on every set, even when the value is unchanged.
        /// </summary>
        public GuiVariables.ComponentState State
        {
            get { return state; }
            set
            {
                state = value;
                On_property_changed("State");
            }
        }

        /// <summary>
        /// Within this class, this and the visibilities below are assigned only by
        /// Handle_selected_robot_change_event, plus the constructor for the absolute voltage one.
        /// </summary>
        public Visibility Max_battery_capacity_visibility { 
            get { return max_battery_capacity_visibility; }
            set
            {
                max_battery_capacity_visibility = value;
                On_property_changed("Max_battery_capacity_visibility");
            }
        }

        public Visibility Actual_battery_capacity_visibility
        {
            get { return actual_battery_capacity_visibility; }
            set
            {
                actual_battery_capacity_visibility = value;
                On_property_changed("Actual_battery_capacity_visibility");
            }
        }

        public Visibility Battery_current_visibility
        {
            get { return battery_current_visibility; }
            set
            {
                battery_current_visibility = value;
                On_property_changed("Battery_current_visibility");
            }
        }

        public Visibility Battery_capacity_returend_visibility
        {
            get { return battery_capacity_returend_visibility; }
            set
            {
                battery_capacity_returend_visibility = value;
                On_property_changed("Battery_capacity_returend_visibility");
            }
        }

        public Visibility Battery_cells_visibility
        {
            get { return battery_cells_visibility; }
            set
            {
                battery_cells_visibility = value;
                On_property_changed("Battery_cells_visibility");
            }
        }

        public Visibility Battery_cells_absolute_voltage_visibility
        {
            get { return battery_cells_absolute_voltage_visibility; }
            set
            {
                battery_cells_absolute_voltage_visibility = value;
                On_property_changed("Battery_cells_absolute_voltage_visibility");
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

        public String Down_arrow_background
        {
            get { return down_arrow_background; }
            set
            {
                down_arrow_background = value;
                On_property_changed("Down_arrow_background");
            }
        }


        /// <summary>
        /// Sets only the image, state, background settings, checkbox text, absolute voltage
        /// visibility and border height. The other visibilities keep Visible, and the readings stay
        /// null until events arrive.
        /// </summary>
        public BatteryViewViewModel()
        {
            //Default subscription
            Server.Publisher.Instance.Raise_custom_event += Process_event_core;
            //-------------------------------------

            Border_double_click_command = new RelayCommand<object>(Border_resize);

            // Starts on the RS image, the same one the robot change handler sets for that type.
            Background_image_path = GuiVariables.SYSTEM_VIEW_DEFAULT_PATH + "RS Battery.png";
            State = GuiVariables.ComponentState.disable;

            Grid_default_background_image_alignment_x = AlignmentX.Left;
            Grid_default_background_image_alignment_y = AlignmentY.Bottom;
            Grid_default_background_image_stretch = Stretch.None;
            Grid_default_background_image_tile_mode = TileMode.Tile;
            Grid_default_background_image_opacity = GuiVariables.GRID_DEFAULT_BACKGROUND_IMAGE_OPACITY;


            Battery_cells_checkbox_content = "Show Absolute Voltage";
            // Visible at start, matching the RS and RC cases of the robot change handler; an RX
            // change collapses it.
            Battery_cells_absolute_voltage_visibility = Visibility.Visible;
            // Assigned explicitly because Border_resize tests the field: if it were left null, the
            // getter would show "Auto" but the first double click would set "Auto" again instead
            // of the minimum.
            Battery_border_height = "Auto";
        }


        // Event manager core method
        private void Process_event_core(Object sender, Server.Events.BaseEventArgs event_to_process)
        {
            // Two independent type tests; the second runs even after the first matches, and events
            // of neither type are ignored.
            if (event_to_process is Server.Events.TelemetryResponseEvent)
            {
                Handle_telemetry_response_event(event_to_process as Server.Events.TelemetryResponseEvent);
            }

            if (event_to_process is Server.Events.ConnectedRobotChangeEvent)
            {
                Handle_selected_robot_change_event(event_to_process as Server.Events.ConnectedRobotChangeEvent);
            }
        }



        //===========================================================================
        // Selected robot change event handler
        //===========================================================================
        private void Handle_selected_robot_change_event(Server.Events.ConnectedRobotChangeEvent selected_robot_change_event)
        {
            // RX collapses current, both capacities, returned charge and cells, leaving only
            // voltage and state. This matches the telemetry handler, which fills only those two
            // for RX. RS and RC show everything. Any other type leaves the image and
            // visibilities unchanged.
            switch (selected_robot_change_event.Robot_type)
            {
                // rx
                case Server.GlobalVariables.RobotType.RX:
                    {
                        // Nothing here clears the collapsed fields' values, so after RX and then
                        // RS or RC they show their last readings until a telemetry event replaces
                        // them.
                        Background_image_path = GuiVariables.SYSTEM_VIEW_DEFAULT_PATH + "RX Battery.png";
                        Battery_current_visibility = Visibility.Collapsed;
                        Max_battery_capacity_visibility = Visibility.Collapsed;
                        Actual_battery_capacity_visibility = Visibility.Collapsed;
                        Battery_capacity_returend_visibility = Visibility.Collapsed;
                        Battery_cells_visibility = Visibility.Collapsed;
                        Battery_cells_absolute_voltage_visibility = Visibility.Collapsed;
                    }; break;


                    // rs
                case Server.GlobalVariables.RobotType.RS:
                    {
                        Background_image_path = GuiVariables.SYSTEM_VIEW_DEFAULT_PATH + "RS Battery.png";
                        Battery_current_visibility = Visibility.Visible;
                        Max_battery_capacity_visibility = Visibility.Visible;
                        Actual_battery_capacity_visibility = Visibility.Visible;
                        Battery_capacity_returend_visibility = Visibility.Visible;
                        Battery_cells_visibility = Visibility.Visible;
                        Battery_cells_absolute_voltage_visibility = Visibility.Visible;

                    }; break;

                // rc
                case Server.GlobalVariables.RobotType.RC:
                    {
                        Background_image_path = GuiVariables.SYSTEM_VIEW_DEFAULT_PATH + "RC Battery.png";
                        Battery_current_visibility = Visibility.Visible;
                        Max_battery_capacity_visibility = Visibility.Visible;
                        Actual_battery_capacity_visibility = Visibility.Visible;
                        Battery_capacity_returend_visibility = Visibility.Visible;
                        Battery_cells_visibility = Visibility.Visible;
                        Battery_cells_absolute_voltage_visibility = Visibility.Visible;
                    }; break;
                default:
                    break;
            }
        }





        //===========================================================================
        //===========================================================================
        //===========================================================================
        // Robot telemetry response event handler, core data event is telemetry...
        //===========================================================================
        public void Handle_telemetry_response_event(TelemetryResponseEvent telemetry_response_event)
        {
            // Readings are located by the "telemetry" message id in Response_info, then by name
            // through Telemetry_data_dictionary to an index in api_parameters. A missing name or
            // bad index throws, and the catch stops the update there. Earlier fields keep their
            // new values and later ones keep their old ones. For example, if "battery_current" is
            // missing on an RS, voltage, state and both capacities update, but the cells and
            // returned charge do not.
            try
            {
                // Connected_robot_type is not declared in this class, so it is inherited. Copying
                // it into a local once means the switch below branches on the type as it stood at
                // the start of this event.
                Server.GlobalVariables.RobotType Connected_robot_type = this.Connected_robot_type;
                // The copy and the message id lookup are redone on every event; an id outside the
                // collection's range throws before any property changes.
                ObservableCollection<Server.GlobalVariables.ResponseInfoType> Response_info = new ObservableCollection<Server.GlobalVariables.ResponseInfoType>(telemetry_response_event.Response_info);
                int Robot_api_message_id = Server.Manager.Get_robot_api_message_id("telemetry");
                // Maps each reading name to its index in api_parameters; every lookup below goes
                // through this dictionary and throws for a name it lacks.
                Dictionary<string, int> Telemetry_data_dictionary = telemetry_response_event.Telemetry_data_dictionary;

                // battery parameters
                Battery_voltage = Server.GlobalFunctions.Convert_robot_voltage_to_string(Response_info[Robot_api_message_id].api_parameters[Telemetry_data_dictionary["battery_voltage"]].parameter);

                // Shown as the raw number; the same parameter is looked up a second time for the
                // component state.
                Battery_state = Response_info[Robot_api_message_id].api_parameters[Telemetry_data_dictionary["battery_state"]].parameter.ToString();
                // Values above 2 give enable, so 3 enables while 0, 1 and 2 give error.
                if (Response_info[Robot_api_message_id].api_parameters[Telemetry_data_dictionary["battery_state"]].parameter > 2)
                {
                    State = GuiVariables.ComponentState.enable;
                }
                else State = GuiVariables.ComponentState.error;

                // Voltage and state above are filled for every type. The remaining fields are
                // filled only for RS and RC.
                switch (Connected_robot_type)
                {
                    case Server.GlobalVariables.RobotType.RS:
                    case Server.GlobalVariables.RobotType.RC:
                        {
                            // Max capacity and returned charge pass 10 as the second argument
                            // while actual capacity passes 1000, so each call's argument has to be
                            // kept with its own reading.
                            Battery_max_capacity = Server.GlobalFunctions.Convert_robot_capacity_to_string(Response_info[Robot_api_message_id].api_parameters[Telemetry_data_dictionary["battery_capacity_max"]].parameter, 10);
                            Battery_actual_capacity = Server.GlobalFunctions.Convert_robot_capacity_to_string(Response_info[Robot_api_message_id].api_parameters[Telemetry_data_dictionary["battery_capacity"]].parameter, 1000);
                            Battery_current = Server.GlobalFunctions.Convert_robot_current_to_string(Response_info[Robot_api_message_id].api_parameters[Telemetry_data_dictionary["battery_current"]].parameter);

                            // battery cells
                            if (Battery_cells_absolute_voltage_checkbox)
                            {
                                // Absolute mode reads the battery_cell_N_absolute_voltage keys;
                                // both key sets go through the same voltage conversion.
                                Battery_cell1_volltage = Server.GlobalFunctions.Convert_robot_voltage_to_string(Response_info[Robot_api_message_id].api_parameters[Telemetry_data_dictionary["battery_cell_1_absolute_voltage"]].parameter);
                                Battery_cell2_volltage = Server.GlobalFunctions.Convert_robot_voltage_to_string(Response_info[Robot_api_message_id].api_parameters[Telemetry_data_dictionary["battery_cell_2_absolute_voltage"]].parameter);
                                Battery_cell3_volltage = Server.GlobalFunctions.Convert_robot_voltage_to_string(Response_info[Robot_api_message_id].api_parameters[Telemetry_data_dictionary["battery_cell_3_absolute_voltage"]].parameter);
                                Battery_cell4_volltage = Server.GlobalFunctions.Convert_robot_voltage_to_string(Response_info[Robot_api_message_id].api_parameters[Telemetry_data_dictionary["battery_cell_4_absolute_voltage"]].parameter);
                                Battery_cell5_volltage = Server.GlobalFunctions.Convert_robot_voltage_to_string(Response_info[Robot_api_message_id].api_parameters[Telemetry_data_dictionary["battery_cell_5_absolute_voltage"]].parameter);
                                Battery_cell6_volltage = Server.GlobalFunctions.Convert_robot_voltage_to_string(Response_info[Robot_api_message_id].api_parameters[Telemetry_data_dictionary["battery_cell_6_absolute_voltage"]].parameter);
                                Battery_cell7_volltage = Server.GlobalFunctions.Convert_robot_voltage_to_string(Response_info[Robot_api_message_id].api_parameters[Telemetry_data_dictionary["battery_cell_7_absolute_voltage"]].parameter);
                                Battery_cell8_volltage = Server.GlobalFunctions.Convert_robot_voltage_to_string(Response_info[Robot_api_message_id].api_parameters[Telemetry_data_dictionary["battery_cell_8_absolute_voltage"]].parameter);

                            }

                            else
                            {
                                // Plain mode, used while the static flag is false (its starting
                                // value), reads the battery_cell_N_voltage keys.
                                Battery_cell1_volltage = Server.GlobalFunctions.Convert_robot_voltage_to_string(Response_info[Robot_api_message_id].api_parameters[Telemetry_data_dictionary["battery_cell_1_voltage"]].parameter);
                                Battery_cell2_volltage = Server.GlobalFunctions.Convert_robot_voltage_to_string(Response_info[Robot_api_message_id].api_parameters[Telemetry_data_dictionary["battery_cell_2_voltage"]].parameter);
                                Battery_cell3_volltage = Server.GlobalFunctions.Convert_robot_voltage_to_string(Response_info[Robot_api_message_id].api_parameters[Telemetry_data_dictionary["battery_cell_3_voltage"]].parameter);
                                Battery_cell4_volltage = Server.GlobalFunctions.Convert_robot_voltage_to_string(Response_info[Robot_api_message_id].api_parameters[Telemetry_data_dictionary["battery_cell_4_voltage"]].parameter);
                                Battery_cell5_volltage = Server.GlobalFunctions.Convert_robot_voltage_to_string(Response_info[Robot_api_message_id].api_parameters[Telemetry_data_dictionary["battery_cell_5_voltage"]].parameter);
                                Battery_cell6_volltage = Server.GlobalFunctions.Convert_robot_voltage_to_string(Response_info[Robot_api_message_id].api_parameters[Telemetry_data_dictionary["battery_cell_6_voltage"]].parameter);
                                Battery_cell7_volltage = Server.GlobalFunctions.Convert_robot_voltage_to_string(Response_info[Robot_api_message_id].api_parameters[Telemetry_data_dictionary["battery_cell_7_voltage"]].parameter);
                                Battery_cell8_volltage = Server.GlobalFunctions.Convert_robot_voltage_to_string(Response_info[Robot_api_message_id].api_parameters[Telemetry_data_dictionary["battery_cell_8_voltage"]].parameter);
                            }


                            // Read after all eight cells, so a failed lookup in either cell set
                            // leaves this value unchanged.
                            Battery_returend = Server.GlobalFunctions.Convert_robot_capacity_to_string(Response_info[Robot_api_message_id].api_parameters[Telemetry_data_dictionary["battery_capacity_charge"]].parameter, 10);


                        }; break;
                    // Nothing beyond voltage and state is read for RX, matching the fields
                    // collapsed for this type.
                    case Server.GlobalVariables.RobotType.RX:
                        {
                        }; break;
                    // Any type other than RS, RC and RX gets voltage and state only, the same as
                    // RX.
                    default:
                        break;
                }


            }
            catch (Exception ex)
            {
                // Reports the failure together with this method's name and returns, so the
                // exception does not reach the code that raised the event.
                Server.Manager.Catch_exception(ex, "Handle_telemetry_response_event");
            }
        }





        //===========================================================================
        // System View main wrap panels resizing function
        //===========================================================================
        private void Border_resize(Object name)
        {
            // Compares the field, not the property: "Auto" switches to MIN_BORDER_HEIGHT, and any
            // other value, the minimum included, switches back to "Auto".
            if (battery_border_height == "Auto") Battery_border_height = GuiVariables.MIN_BORDER_HEIGHT;
            else Battery_border_height = "Auto";
        }
    }
}
