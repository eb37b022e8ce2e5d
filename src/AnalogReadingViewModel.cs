/*
 * Shows a connected robot's analog sensor readings as bindable string properties, with per-model
 * row visibility and label text. Instance lazily builds the single object. Its constructor
 * subscribes to Publisher's custom event. Process_event_core then routes each
 * ConnectedRobotChangeEvent to the method that sets labels and visibilities for RS, RC or RX. It
 * routes each AnalogDataResponseEvent to the method that fills in readings. Each reading is found
 * by looking up its key in the event's dictionary, which gives an index into the api_parameters of
 * the second response entry. The global Connected_robot_type decides which keys are read, so a
 * change event and readings both depend on that shared value.
 */
using GalaSoft.MvvmLight;
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Windows;
using Server;
using Server.Events;
using static Server.GlobalVariables;

namespace GUI
{
    /// <summary>
    /// Only one instance can exist, because the constructor is private and Instance is the only
    /// code that calls it. Every view that binds to Instance therefore shares the same readings,
    /// labels and visibilities.
    /// </summary>
    public class AnalogReadingViewModel : ViewModelBase
    {
        /// <summary>
        /// Marked volatile so the unlocked first check in Instance reads the most recently written
        /// reference instead of a cached one.
        /// </summary>
        private static volatile AnalogReadingViewModel instance;
        /// <summary>
        /// Private lock object used only by Instance to serialize creation. No code outside this
        /// class can lock on it.
        /// </summary>
        private static readonly object lockObj = new object();

        /// <summary>
        /// Double-checked lazy creation. The first call builds the object under the lock, and later
        /// calls return it without locking.
        /// </summary>
        public static AnalogReadingViewModel Instance
        {
            get
            {
                // Once the instance exists, this check skips the lock entirely, so ordinary reads
                // cost only one volatile read.
                if (instance == null)
                {
                    lock (lockObj)
                    {
                        // Two threads can both pass the first check while instance is null. The
                        // one that enters the lock second finds the object the first one built and
                        // does not build another. A second object would attach a second handler to
                        // Raise_custom_event, and every event would then be processed twice.
                        if (instance == null)
                        {
                            instance = new AnalogReadingViewModel();
                        }
                    }
                }
                return instance;
            }
        }
        #region Property
        /// <summary>
        /// Every reading property follows this pattern. The string taken from the response is
        /// stored, and a change is reported through On_property_changed under the property's own
        /// name only when the new value is not null. Assigning null clears the stored value but
        /// sends no notice, so anything listening still holds the earlier text.
        /// </summary>
        private string battery_cell1_volltage;
        public string Battery_cell1_volltage
        {
            get { return battery_cell1_volltage; }
            set
            {
                battery_cell1_volltage = value;
                // The string passed to On_property_changed matches the property name exactly. When
                // this block is copied for a new reading, the field, the property and this string
                // must all be renamed together.
                if (value != null) { On_property_changed("Battery_cell1_volltage"); }
            }
        }
        /// <summary>
        /// Cell 1 to 2 through cell 1 to 8 are filled only in the RS and RC branch, from keys
        /// battery_cell_1_2_voltage up to battery_cell_1_8_voltage. While RX is connected they keep
        /// whatever value they last held.
        /// </summary>
        private string battery_cell_1_to_2_volltage;
        public string Battery_cell_1_to_2_volltage
        {
            get { return battery_cell_1_to_2_volltage; }
            set
            {
                battery_cell_1_to_2_volltage = value; ;
                if (value != null) { On_property_changed("Battery_cell_1_to_2_volltage"); }
            }
        }
        private string battery_cell_1_to_3_volltage;
        public string Battery_cell_1_to_3_volltage
        {
            get { return battery_cell_1_to_3_volltage; }
            set
            {
                battery_cell_1_to_3_volltage = value;
                if (value != null) { On_property_changed("Battery_cell_1_to_3_volltage"); }
            }
        }
        private string battery_cell_1_to_4_volltage;
        public string Battery_cell_1_to_4_volltage
        {
            get { return battery_cell_1_to_4_volltage; }
            set
            {
                battery_cell_1_to_4_volltage = value;
                if (value != null) { On_property_changed("Battery_cell_1_to_4_volltage"); }
            }
        }
        private string battery_cell_1_to_5_volltage;
        public string Battery_cell_1_to_5_volltage
        {
            get { return battery_cell_1_to_5_volltage; }
            set
            {
                battery_cell_1_to_5_volltage = value;
                if (value != null) { On_property_changed("Battery_cell_1_to_5_volltage"); }
            }
        }
        private string battery_cell_1_to_6_volltage;
        public string Battery_cell_1_to_6_volltage
        {
            get { return battery_cell_1_to_6_volltage; }
            set
            {
                battery_cell_1_to_6_volltage = value;
                if (value != null) { On_property_changed("Battery_cell_1_to_6_volltage"); }
            }
        }
        private string battery_cell_1_to_7_volltage;
        public string Battery_cell_1_to_7_volltage
        {
            get { return battery_cell_1_to_7_volltage; }
            set
            {
                battery_cell_1_to_7_volltage = value;
                if (value != null) { On_property_changed("Battery_cell_1_to_7_volltage"); }
            }
        }
        private string battery_cell_1_to_8_volltage;
        public string Battery_cell_1_to_8_volltage
        {
            get { return battery_cell_1_to_8_volltage; }
            set
            {
                battery_cell_1_to_8_volltage = value;
                if (value != null) { On_property_changed("Battery_cell_1_to_8_volltage"); }
            }
        }
        /// <summary>
        /// Battery_high_current and Battery_temperature are read only for RS and RC.
        /// Battery_low_current is read for all three models, but from battery_low_current for RS
        /// and RC and from system_current_low for RX.
        /// </summary>
        private string battery_high_current;
        public string Battery_high_current
        {
            get { return battery_high_current; }
            set
            {
                battery_high_current = value;
                if (value != null) { On_property_changed("Battery_high_current"); }
            }
        }
        private string battery_low_current;
        public string Battery_low_current
        {
            get { return battery_low_current; }
            set
            {
                battery_low_current = value;
                if (value != null) { On_property_changed("Battery_low_current"); }
            }
        }
        private string battery_temperature;
        public string Battery_temperature
        {
            get { return battery_temperature; }
            set
            {
                battery_temperature = value;
                if (value != null) { On_property_changed("Battery_temperature"); }
            }
        }
        /// <summary>
        /// The right-side mow readings are filled only for RS. The left-side current is filled for
        /// every listed model, from mow_left_current, mow_current or mow_motor_current depending on
        /// the type. The left-side temperature is filled only for RS and RC.
        /// </summary>
        private string mow_right_current;
        public string Mow_right_current
        {
            get { return mow_right_current; }
            set
            {
                mow_right_current = value;
                if (value != null) { On_property_changed("Mow_right_current"); }
            }
        }
        private string mow_left_current;
        public string Mow_left_current
        {
            get { return mow_left_current; }
            set
            {
                mow_left_current = value;
                if (value != null) { On_property_changed("Mow_left_current"); }
            }
        }
        private string mow_right_temperature;
        public string Mow_right_temperature
        {
            get { return mow_right_temperature; }
            set
            {
                mow_right_temperature = value;
                if (value != null) { On_property_changed("Mow_right_temperature"); }
            }
        }
        private string mow_left_temperature;
        public string Mow_left_temperature
        {
            get { return mow_left_temperature; }
            set
            {
                mow_left_temperature = value;
                if (value != null) { On_property_changed("Mow_left_temperature"); }
            }
        }
        /// <summary>
        /// Both front wheel readings are read only in the RS and RC branch.
        /// </summary>
        private string front_wheel_drop_off;
        public string Front_wheel_drop_off
        {
            get { return front_wheel_drop_off; }
            set
            {
                front_wheel_drop_off = value;
                if (value != null) { On_property_changed("Front_wheel_drop_off"); }
            }
        }
        private string front_wheel_odometer;
        public string Front_wheel_odometer
        {
            get { return front_wheel_odometer; }
            set
            {
                front_wheel_odometer = value;
                if (value != null) { On_property_changed("Front_wheel_odometer"); }
            }
        }
        /// <summary>
        /// Drive currents are read for every listed model, but under different keys:
        /// drive_right_current and drive_left_current for RS and RC, and drive_motor_2_current and
        /// drive_motor_1_current for RX.
        /// </summary>
        private string drive_right_current;
        public string Drive_right_current
        {
            get { return drive_right_current; }
            set
            {
                drive_right_current = value;
                if (value != null) { On_property_changed("Drive_right_current"); }
            }
        }
        private string drive_left_current;
        public string Drive_left_current
        {
            get { return drive_left_current; }
            set
            {
                drive_left_current = value;
                if (value != null) { On_property_changed("Drive_left_current"); }
            }
        }
        private string drive_left_version;
        public string Drive_left_version
        {
            get { return drive_left_version; }
            set
            {
                drive_left_version = value;
                if (value != null) { On_property_changed("Drive_left_version"); }
            }
        }
        private string drive_right_version;
        public string Drive_right_version
        {
            get { return drive_right_version; }
            set
            {
                drive_right_version = value;
                if (value != null) { On_property_changed("Drive_right_version"); }
            }
        }
        /// <summary>
        /// The mainboard readings, together with Wire_amplitude, are refreshed on every analog
        /// response, whatever the connected type is, including None.
        /// </summary>
        private string mainboard_temperature;
        public string Mainboard_temperature
        {
            get { return mainboard_temperature; }
            set
            {
                mainboard_temperature = value;
                if (value != null) { On_property_changed("Mainboard_temperature"); }
            }
        }
        private string mainboard_version;
        public string Mainboard_version
        {
            get { return mainboard_version; }
            set
            {
                mainboard_version = value;
                if (value != null) { On_property_changed("Mainboard_version"); }
            }
        }
        /// <summary>
        /// Multiplexter4, Multiplexter5 and Handle_state are read only for RS. The dictionary keys
        /// are spelled multiplexer_4 and multiplexer_5, unlike these property names.
        /// </summary>
        private string multiplexter4;
        public string Multiplexter4
        {
            get { return multiplexter4; }
            set
            {
                multiplexter4 = value;
                if (value != null) { On_property_changed("Multiplexter4"); }
            }
        }
        private string multiplexter5;
        public string Multiplexter5
        {
            get { return multiplexter5; }
            set
            {
                multiplexter5 = value;
                if (value != null) { On_property_changed("Multiplexter5"); }
            }
        }
        private string wire_amplitude;
        public string Wire_amplitude
        {
            get { return wire_amplitude; }
            set
            {
                wire_amplitude = value;
                if (value != null) { On_property_changed("Wire_amplitude"); }
            }
        }
        /// <summary>
        /// Wire_gain is read only for RX, and only the RX case makes its row visible.
        /// </summary>
        private string wire_gain;
        public string Wire_gain
        {
            get { return wire_gain; }
            set
            {
                wire_gain = value;
                if (value != null) { On_property_changed("Wire_gain"); }
            }
        }
        private string handle_state;
        public string Handle_state
        {
            get { return handle_state; }
            set
            {
                handle_state = value;
                if (value != null) { On_property_changed("Handle_state"); }
            }
        }
        /// <summary>
        /// System_switch_voltage and Humidity are read only for RS and RC.
        /// </summary>
        private string system_switch_voltage;
        public string System_switch_voltage
        {
            get { return system_switch_voltage; }
            set
            {
                system_switch_voltage = value;
                if (value != null) { On_property_changed("System_switch_voltage"); }
            }
        }
        private string humidity;
        public string Humidity
        {
            get { return humidity; }
            set
            {
                humidity = value;
                if (value != null) { On_property_changed("Humidity"); }
            }
        }
        private string charge_voltage;
        public string Charge_voltage
        {
            get { return charge_voltage; }
            set
            {
                charge_voltage = value;
                if (value != null) { On_property_changed("Charge_voltage"); }
            }
        }
        /// <summary>
        /// Charge_current is read only for RX, the only model whose change case shows
        /// Charge_current_visibility.
        /// </summary>
        private string charge_current;
        public string Charge_current
        {
            get { return charge_current; }
            set
            {
                charge_current = value;
                if (value != null) { On_property_changed("Charge_current"); }
            }
        }
        /// <summary>
        /// Lift_value is read only for RX. Stop_button_value is filled for both RX and RC.
        /// Setting_button_value is filled only for RC.
        /// </summary>
        private string lift_value;
        public string Lift_value
        {
            get { return lift_value; }
            set
            {
                lift_value = value;
                if (value != null) { On_property_changed("Lift_value"); }
            }
        }
        private string stop_button_value;
        public string Stop_button_value
        {
            get { return stop_button_value; }
            set
            {
                stop_button_value = value;
                if (value != null) { On_property_changed("Stop_button_value"); }
            }
        }
        private string setting_button_value;
        public string Setting_button_value
        {
            get { return setting_button_value; }
            set
            {
                setting_button_value = value;
                if (value != null) { On_property_changed("Setting_button_value"); }
            }
        }
        /// <summary>
        /// Read only for RX, matching the RX case that shows System_disable_device_visibility.
        /// </summary>
        private string system_disable_device;
        public string System_disable_device
        {
            get { return system_disable_device; }
            set
            {
                system_disable_device = value;
                if (value != null) { On_property_changed("System_disable_device"); }
            }
        }
        private string bumper_left;
        public string Bumper_left
        {
            get { return bumper_left; }
            set
            {
                bumper_left = value;
                if (value != null) { On_property_changed("Bumper_left"); }
            }
        }
        private string bumper_right;
        public string Bumper_right
        {
            get { return bumper_right; }
            set
            {
                bumper_right = value;
                if (value != null) { On_property_changed("Bumper_right"); }
            }
        }
        #endregion

        #region Visibility
        /// <summary>
        /// These visibility backing fields are static while their properties are instance members,
        /// so the stored values live at type level. Because Visibility.Visible is the enum's
        /// default value, every row starts visible until the first ConnectedRobotChangeEvent.
        /// Unlike the reading setters, these setters report the change on every assignment,
        /// including a repeated value.
        /// </summary>
        private static Visibility battery_visibility;
        public Visibility Battery_visibility
        {
            get { return battery_visibility; }
            set { battery_visibility = value; On_property_changed("Battery_visibility"); }
        }
        private static Visibility mow_right_current_visibility;
        public Visibility Mow_right_current_visibility
        {
            get { return mow_right_current_visibility; }
            set { mow_right_current_visibility = value; On_property_changed("Mow_right_current_visibility"); }
        }
        private static Visibility mow_left_temperature_visibility;
        public Visibility Mow_left_temperature_visibility
        {
            get { return mow_left_temperature_visibility; }
            set { mow_left_temperature_visibility = value; On_property_changed("Mow_left_temperature_visibility"); }
        }
        private static Visibility mow_right_temperature_visibility;
        public Visibility Mow_right_temperature_visibility
        {
            get { return mow_right_temperature_visibility; }
            set { mow_right_temperature_visibility = value; On_property_changed("Mow_right_temperature_visibility"); }
        }
        private static Visibility front_wheel_visibility;
        public Visibility Front_wheel_visibility
        {
            get { return front_wheel_visibility; }
            set { front_wheel_visibility = value; On_property_changed("Front_wheel_visibility"); }
        }
        /// <summary>
        /// General_a2d_visibility is visible for RS and RC and collapsed for RX.
        /// </summary>
        private static Visibility general_a2d_visibility;
        public Visibility General_a2d_visibility
        {
            get { return general_a2d_visibility; }
            set { general_a2d_visibility = value; On_property_changed("General_a2d_visibility"); }
        }
        private static Visibility handle_visibility;
        public Visibility Handle_visibility
        {
            get { return handle_visibility; }
            set { handle_visibility = value; On_property_changed("Handle_visibility"); }
        }
        private static Visibility multiplexter_visibility;
        public Visibility Multiplexter_visibility
        {
            get { return multiplexter_visibility; }
            set { multiplexter_visibility = value; On_property_changed("Multiplexter_visibility"); }
        }
        private static Visibility bumper_visibility;
        public Visibility Bumper_visibility
        {
            get { return bumper_visibility; }
            set { bumper_visibility = value; On_property_changed("Bumper_visibility"); }
        }
        private static Visibility system_disable_device_visibility;
        public Visibility System_disable_device_visibility
        {
            get { return system_disable_device_visibility; }
            set { system_disable_device_visibility = value; On_property_changed("System_disable_device_visibility"); }
        }
        private static Visibility lift_visibility;
        public Visibility Lift_visibility
        {
            get { return lift_visibility; }
            set { lift_visibility = value; On_property_changed("Lift_visibility"); }
        }
        private static Visibility robot_stop_button_visibility;
        public Visibility Robot_stop_button_visibility
        {
            get { return robot_stop_button_visibility; }
            set { robot_stop_button_visibility = value; On_property_changed("Robot_stop_button_visibility"); }
        }
        private static Visibility robot_button_setting_visibility;
        public Visibility Robot_button_setting_visibility
        {
            get { return robot_button_setting_visibility; }
            set { robot_button_setting_visibility = value; On_property_changed("Robot_button_setting_visibility"); }
        }
        private static Visibility wire_gain_visibility;
        public Visibility Wire_gain_visibility
        {
            get { return wire_gain_visibility; }
            set { wire_gain_visibility = value; On_property_changed("Wire_gain_visibility"); }
        }
        private static Visibility charge_current_visibility;
        public Visibility Charge_current_visibility
        {
            get { return charge_current_visibility; }
            set { charge_current_visibility = value; On_property_changed("Charge_current_visibility"); }
        }
        private static Visibility drive_motors_version_visibility;
        public Visibility Drive_motors_version_visibility
        {
            get { return drive_motors_version_visibility; }
            set { drive_motors_version_visibility = value; On_property_changed("Drive_motors_version_visibility"); }
        }
        #endregion

        #region Name
        /// <summary>
        /// The label backing fields are also static. They stay null until the constructor assigns
        /// its starting text.
        /// </summary>
        private static string battery_cell1_name;
        public string Battery_cell1_name
        {
            get { return battery_cell1_name; }
            set { battery_cell1_name = value; On_property_changed("Battery_cell1_name"); }
        }
        private static string mow_left_current_name;
        public string Mow_left_current_name
        {
            get { return mow_left_current_name; }
            set { mow_left_current_name = value; On_property_changed("Mow_left_current_name"); }
        }
        private static string mow_right_current_name;
        public string Mow_right_current_name
        {
            get { return mow_right_current_name; }
            set { mow_right_current_name = value; On_property_changed("Mow_right_current_name"); }
        }
        private static string mow_left_temperature_name;
        public string Mow_left_temperature_name
        {
            get { return mow_left_temperature_name; }
            set { mow_left_temperature_name = value; On_property_changed("Mow_left_temperature_name"); }
        }
        private static string mow_right_temperature_name;
        public string Mow_right_temperature_name
        {
            get { return mow_right_temperature_name; }
            set { mow_right_temperature_name = value; On_property_changed("Mow_right_temperature_name"); }
        }
        #endregion

        /// <summary>
        /// The handler is attached once, because the singleton builds only one instance. The
        /// initial labels match the RS case. The right-side mow labels are set only here
        /// and never change per model.
        /// </summary>
        private AnalogReadingViewModel()
        {
            // Nothing in this class detaches this handler, so Publisher keeps calling
            // Process_event_core for as long as its event keeps the handler.
            Publisher.Instance.Raise_custom_event += Process_event_core;
            // The labels are set through the properties rather than the fields, so a change notice
            // goes out for each one, just as when the robot type changes later.
            Battery_cell1_name = "Cell 1 Volltage:";
            Mow_left_current_name = "Left Current:";
            Mow_right_current_name = "Right Current:";
            Mow_left_temperature_name = "Left Temperature:";
            Mow_right_temperature_name = "Right Temperature:";
        }

        /// <summary>
        /// Handles every event raised by Publisher but acts on only two types. Any other
        /// BaseEventArgs is ignored. A null event also matches neither `is` test, so nothing
        /// happens.
        /// </summary>
        private void Process_event_core(object sender, BaseEventArgs event_to_process)
        {
            if (event_to_process is AnalogDataResponseEvent)
            {
                // After the `is` check, the `as` cast cannot yield null, so the handler always
                // receives the event object.
                Handle_analog_data_response_event(event_to_process as AnalogDataResponseEvent);
            }
            else if (event_to_process is ConnectedRobotChangeEvent)
            {
                Handle_selected_robot_change_event(event_to_process as ConnectedRobotChangeEvent);
            }
        }

        /// <summary>
        /// Sets the labels and row visibilities for the newly connected model. It does not touch
        /// any reading values, so readings from the earlier model stay stored in fields whose rows
        /// may now be collapsed. For example, switching from RS to RX collapses the battery, front
        /// wheel and bumper rows, shows the lift, charge current and wire gain rows, and relabels
        /// the cell 1 row "Battery Volltage:".
        /// </summary>
        private void Handle_selected_robot_change_event(ConnectedRobotChangeEvent selected_robot_change_event)
        {
            // The switch has cases only for RS, RC, RX and None. Any other value falls through
            // without a match and leaves every label and visibility unchanged.
            switch (selected_robot_change_event.Robot_type)
            {
                case RobotType.RS:
                {
                    #region RS
                    Battery_cell1_name = "Cell 1 Volltage:";
                    Mow_left_current_name = "Left Current:";
                    Mow_left_temperature_name = "Left Temperature:";
                    // RS shows the battery, both mow sides, front wheel, general, handle,
                    // multiplexer and bumper rows. It collapses lift, both buttons, disable
                    // device, charge current, wire gain and drive version.
                    Battery_visibility = Visibility.Visible;
                    Mow_right_current_visibility = Visibility.Visible;
                    Mow_left_temperature_visibility = Visibility.Visible;
                    Mow_right_temperature_visibility = Visibility.Visible;
                    Front_wheel_visibility = Visibility.Visible;
                    General_a2d_visibility = Visibility.Visible;
                    Handle_visibility = Visibility.Visible;
                    Multiplexter_visibility = Visibility.Visible;
                    Bumper_visibility = Visibility.Visible;
                    Lift_visibility = Visibility.Collapsed;
                    Robot_stop_button_visibility = Visibility.Collapsed;
                    Robot_button_setting_visibility = Visibility.Collapsed;
                    System_disable_device_visibility = Visibility.Collapsed;
                    Charge_current_visibility = Visibility.Collapsed;
                    Wire_gain_visibility = Visibility.Collapsed;
                    Drive_motors_version_visibility = Visibility.Collapsed;
                    #endregion
                    break;
                }
                // RC keeps the battery, front wheel and general rows, collapses every right-side
                // mow row, and adds the stop and setting buttons and the drive motor versions.
                case RobotType.RC:
                {
                    #region RC
                    Battery_cell1_name = "Cell 1 Volltage:";
                    // Dropping "Left" from these two labels matches the data handler, which puts
                    // RC's single mow current and temperature into the left-side fields.
                    Mow_left_current_name = "Current:";
                    Mow_left_temperature_name = "Temperature:";
                    Battery_visibility = Visibility.Visible;
                    Mow_right_current_visibility = Visibility.Collapsed;
                    Mow_left_temperature_visibility = Visibility.Visible;
                    Mow_right_temperature_visibility = Visibility.Collapsed ;
                    Front_wheel_visibility = Visibility.Visible ;
                    General_a2d_visibility = Visibility.Visible;
                    Handle_visibility = Visibility.Collapsed ;
                    Multiplexter_visibility = Visibility.Collapsed;
                    Bumper_visibility = Visibility.Collapsed;
                    Lift_visibility = Visibility.Collapsed;
                    Robot_stop_button_visibility = Visibility.Visible;
                    Robot_button_setting_visibility = Visibility.Visible;
                    System_disable_device_visibility = Visibility.Collapsed;
                    Charge_current_visibility = Visibility.Collapsed;
                    Wire_gain_visibility = Visibility.Collapsed;
                    Drive_motors_version_visibility = Visibility.Visible;
                    #endregion
                    break;
                }
                // RX does not assign Mow_left_temperature_name. That label keeps the text set by
                // the previous case, while this case collapses its row.
                case RobotType.RX:
                {
                    #region RX
                    Battery_cell1_name = "Battery Volltage:";
                    Mow_left_current_name = "Current:"; 
                    // RX collapses most RS and RC rows and shows the lift, stop button, disable
                    // device, charge current and wire gain rows.
                    Battery_visibility = Visibility.Collapsed ;
                    Mow_right_current_visibility = Visibility.Collapsed;
                    Mow_left_temperature_visibility = Visibility.Collapsed ;
                    Mow_right_temperature_visibility = Visibility.Collapsed;
                    Front_wheel_visibility = Visibility.Collapsed;
                    General_a2d_visibility = Visibility.Collapsed;
                    Handle_visibility = Visibility.Collapsed;
                    Multiplexter_visibility = Visibility.Collapsed;
                    Bumper_visibility = Visibility.Collapsed ;
                    Lift_visibility = Visibility.Visible ;
                    Robot_stop_button_visibility = Visibility.Visible ;
                    Robot_button_setting_visibility = Visibility.Collapsed ;
                    System_disable_device_visibility = Visibility.Visible ;
                    Charge_current_visibility = Visibility.Visible;
                    Wire_gain_visibility = Visibility.Visible;
                    Drive_motors_version_visibility = Visibility.Collapsed;
                    #endregion
                    break;
                }
                // None changes nothing, so the view keeps the labels and visibilities of the last
                // listed model.
                case RobotType.None:
                {
                    break;
                }
            }
           
        }

        /// <summary>
        /// Public, so it can also be called directly and not only through the event. Every
        /// exception inside is caught at the end, so callers never see a failure. A failed call can
        /// leave some properties updated and others unchanged.
        /// </summary>
        public void Handle_analog_data_response_event(AnalogDataResponseEvent analog_data_response_event)
        {
            try
            {
                // The constructor copies the event's Response_info sequence into a new collection.
                // The reads below go through this copy. A null Response_info throws at this point,
                // before any property changes.
                ObservableCollection<Server.GlobalVariables.ResponseInfoType> response_info = new ObservableCollection<ResponseInfoType>(analog_data_response_event.Response_info);
                // Index 1 selects the second response entry, so every reading comes from that
                // entry. A response with fewer than two entries throws on the first read, and no
                // property is updated.
                int id = 1;
                // The dictionary maps each reading name to its position in api_parameters. A
                // missing key throws KeyNotFoundException, and an index past the end of
                // api_parameters throws as well. Either way, the catch stops the method with every
                // earlier assignment already applied. For example, if an RS response lacks
                // "humidity", readings up to System_switch_voltage update, while Humidity,
                // Charge_voltage and the multiplexer, handle and bumper readings keep their old
                // values.
                Dictionary<string, int> a2d_dic = analog_data_response_event.Analog_data_dictionary;

                // The three common readings come first, so they still refresh when a
                // model-specific key fails later. This also holds when the type is None and the
                // model branches read nothing.
                Mainboard_temperature = response_info[id].api_parameters[a2d_dic["mainboard_temperature"]].parameter.ToString();
                Mainboard_version = response_info[id].api_parameters[a2d_dic["mainboard_version"]].parameter.ToString();
                Wire_amplitude = response_info[id].api_parameters[a2d_dic["wire_amplitude"]].parameter.ToString();

                // The branch depends on Connected_robot_type, not on anything carried by this
                // event, so the robot type must already be set before readings arrive. While it is
                // None or any other unlisted type, only the three common readings above are
                // refreshed.
                if (Connected_robot_type == RobotType.RX)
                {
                    #region RX
                    // This model reports one pack voltage. It goes into the cell 1 field, and the
                    // RX case relabels that row "Battery Volltage:".
                    Battery_cell1_volltage = response_info[id].api_parameters[a2d_dic["battery_volt"]].parameter.ToString();
                    // RX has no high current reading. Its only battery current goes to
                    // Battery_low_current, so Battery_high_current keeps any value from an earlier
                    // RS or RC connection.
                    Battery_low_current = response_info[id].api_parameters[a2d_dic["system_current_low"]].parameter.ToString();
                    Mow_left_current = response_info[id].api_parameters[a2d_dic["mow_motor_current"]].parameter.ToString();
                    // Motor 2 feeds the right-side drive current and motor 1 feeds the left, so
                    // changing this mapping would swap the two rows on screen.
                    Drive_right_current = response_info[id].api_parameters[a2d_dic["drive_motor_2_current"]].parameter.ToString();
                    Drive_left_current = response_info[id].api_parameters[a2d_dic["drive_motor_1_current"]].parameter.ToString();
                    // The key names differ from the RS/RC branch ("charge_volt" here,
                    // "charge_voltage" there), so each branch must keep its own key spellings.
                    Charge_voltage = response_info[id].api_parameters[a2d_dic["charge_volt"]].parameter.ToString();
                    Charge_current = response_info[id].api_parameters[a2d_dic["charge_current"]].parameter.ToString();
                    Lift_value = response_info[id].api_parameters[a2d_dic["lift"]].parameter.ToString();
                    Stop_button_value = response_info[id].api_parameters[a2d_dic["robot_button_stop"]].parameter.ToString();
                    Wire_gain = response_info[id].api_parameters[a2d_dic["wire_gain"]].parameter.ToString();
                    System_disable_device = response_info[id].api_parameters[a2d_dic["system_disable_device"]].parameter.ToString();
                    #endregion
                }
                else if (Connected_robot_type == RobotType.RS || Connected_robot_type == RobotType.RC)
                {
                    #region RS and RC
                    // Key names in this branch use underscores around each cell pair, for example
                    // battery_cell_1_3_voltage feeds Battery_cell_1_to_3_volltage. Each lookup
                    // string must match the dictionary's key exactly.
                    Battery_cell1_volltage = response_info[id].api_parameters[a2d_dic["battery_cell_1_voltage"]].parameter.ToString();
                    Battery_cell_1_to_2_volltage = response_info[id].api_parameters[a2d_dic["battery_cell_1_2_voltage"]].parameter.ToString();
                    Battery_cell_1_to_3_volltage = response_info[id].api_parameters[a2d_dic["battery_cell_1_3_voltage"]].parameter.ToString();
                    Battery_cell_1_to_4_volltage = response_info[id].api_parameters[a2d_dic["battery_cell_1_4_voltage"]].parameter.ToString();
                    Battery_cell_1_to_5_volltage = response_info[id].api_parameters[a2d_dic["battery_cell_1_5_voltage"]].parameter.ToString();
                    Battery_cell_1_to_6_volltage = response_info[id].api_parameters[a2d_dic["battery_cell_1_6_voltage"]].parameter.ToString();
                    Battery_cell_1_to_7_volltage = response_info[id].api_parameters[a2d_dic["battery_cell_1_7_voltage"]].parameter.ToString();
                    Battery_cell_1_to_8_volltage = response_info[id].api_parameters[a2d_dic["battery_cell_1_8_voltage"]].parameter.ToString();
                    Battery_high_current = response_info[id].api_parameters[a2d_dic["battery_high_current"]].parameter.ToString();
                    Battery_low_current = response_info[id].api_parameters[a2d_dic["battery_low_current"]].parameter.ToString();
                    Battery_temperature = response_info[id].api_parameters[a2d_dic["battery_temperature"]].parameter.ToString();
                    // RC has a single mow motor. Its readings go into the left-side fields, which
                    // the RC case relabels "Current:" and "Temperature:" while collapsing the
                    // right-side rows.
                    if (Connected_robot_type == RobotType.RC)
                    {
                        Mow_left_current = response_info[id].api_parameters[a2d_dic["mow_current"]].parameter.ToString();
                        Mow_left_temperature = response_info[id].api_parameters[a2d_dic["mow_temperature"]].parameter.ToString();
                    }
                    else
                    {
                        Mow_right_current = response_info[id].api_parameters[a2d_dic["mow_right_current"]].parameter.ToString();
                        Mow_left_current = response_info[id].api_parameters[a2d_dic["mow_left_current"]].parameter.ToString();
                        Mow_right_temperature = response_info[id].api_parameters[a2d_dic["mow_right_temperature"]].parameter.ToString();
                        Mow_left_temperature = response_info[id].api_parameters[a2d_dic["mow_left_temperature"]].parameter.ToString();
                    }
                    // The lookup key is spelled front_wheel_dropoff, without the underscore that
                    // the property name has.
                    Front_wheel_drop_off = response_info[id].api_parameters[a2d_dic["front_wheel_dropoff"]].parameter.ToString();
                    Front_wheel_odometer = response_info[id].api_parameters[a2d_dic["front_wheel_odometer"]].parameter.ToString();
                    Drive_right_current = response_info[id].api_parameters[a2d_dic["drive_right_current"]].parameter.ToString();
                    Drive_left_current = response_info[id].api_parameters[a2d_dic["drive_left_current"]].parameter.ToString();
                    // Drive motor versions are read only for RC, the only model whose robot
                    // change case shows Drive_motors_version_visibility.
                    if (Connected_robot_type == RobotType.RC)
                    {
                        Drive_left_version = response_info[id].api_parameters[a2d_dic["drive_motor_left_version"]].parameter.ToString();
                        Drive_right_version = response_info[id].api_parameters[a2d_dic["drive_motor_right_version"]].parameter.ToString();
                    }
                    // These reads are shared by RS and RC and run for both before the per-model
                    // button and sensor reads below.
                    System_switch_voltage = response_info[id].api_parameters[a2d_dic["system_switch_voltage"]].parameter.ToString();
                    Humidity = response_info[id].api_parameters[a2d_dic["humidity"]].parameter.ToString();
                    Charge_voltage = response_info[id].api_parameters[a2d_dic["charge_voltage"]].parameter.ToString();
                    if (Connected_robot_type == RobotType.RC )
                    {
                        // RC sends its stop button under "robot_button_stop_disconnect", while
                        // RX uses "robot_button_stop". Both feed Stop_button_value.
                        Stop_button_value = response_info[id].api_parameters[a2d_dic["robot_button_stop_disconnect"]].parameter.ToString();
                        Setting_button_value = response_info[id].api_parameters[a2d_dic["robot_button_setting"]].parameter.ToString();
                    }
                    else if (Connected_robot_type == RobotType.RS)
                    {
                        // These three keys are read only for RS. An RC response that lacks them
                        // does not fail here.
                        Multiplexter4 = response_info[id].api_parameters[a2d_dic["multiplexer_4"]].parameter.ToString();
                        Multiplexter5 = response_info[id].api_parameters[a2d_dic["multiplexer_5"]].parameter.ToString();
                        Handle_state = response_info[id].api_parameters[a2d_dic["handle_state"]].parameter.ToString();
                    }
                    // Bumper keys are looked up only for RS. When another model is
                    // connected, the bumper fields keep their last values, but their rows are
                    // collapsed.
                    if (Connected_robot_type == RobotType.RS)
                    {
                        // Each bumper value is converted with ToString, like every other reading,
                        // so a null parameter in the response throws here and the catch below
                        // handles it.
                        Bumper_left = response_info[id].api_parameters[a2d_dic["bumper_left"]].parameter.ToString();
                        Bumper_right = response_info[id].api_parameters[a2d_dic["bumper_right"]].parameter.ToString(); 
                    }
                    #endregion
                }
            }
            catch (Exception ex)
            {
                // The exception goes to Manager.Catch_exception together with this method's name
                // and is not rethrown. The next analog response starts again from the top and can
                // refresh everything.
                Manager.Catch_exception(ex,"Handle_analog_data_response_event");
            }
        }
    }
}
