/*
 * Mirrors a robot's lawn schedule settings as bindable properties on one shared view model, and
 * sends edited settings back through Manager. At construction it subscribes to Publisher's custom
 * event. When an EEPROM-parameters response reports that all parameters were returned, it asks
 * Manager for lawn options. The lawn-options response that follows fills the properties and
 * chooses which panels are shown: the table, the standard options, program or program-enable, and
 * the alternative schedule. Two RelayCommands copy the current property values into a
 * LawnOptionsInfo or a LawnOptionsAlternativeInfo, hand it to Manager, and pulse AnimationBool
 * when the send succeeds.
 */
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Globalization;
using System.Windows;
using GalaSoft.MvvmLight.Command;
using Server;
using Server.Events;
using static Server.GlobalVariables;

namespace GUI
{
    /// <summary>
    /// Every property setter stores its value and then calls On_property_changed with the
    /// property's name so bound controls refresh. The string passed must match the property name
    /// exactly, or the view keeps showing the old value. The seven day checkboxes are shared by
    /// both schedule kinds: the standard options treat them as inactive days, and the alternative
    /// schedule treats them as active days.
    /// </summary>
    public class LawnOptionsViewModel : ViewModelBase
    {
        /// <summary>
        /// Lazily created shared instance returned by Instance. It is volatile so that a thread
        /// reading it outside the lock sees either null or a fully assigned reference.
        /// </summary>
        private static volatile LawnOptionsViewModel instance;
        /// <summary>
        /// Guards creation of the shared instance so that two threads racing through Instance
        /// cannot both construct one.
        /// </summary>
        private static readonly object lockObj = new object();

        /// <summary>
        /// Static, so every LawnOptionsViewModel reads and writes the same value. The send methods
        /// set it to true and then straight back to false, producing two change notifications that
        /// act as a one-shot trigger.
        /// </summary>
        private static bool animationBool = false;

        /// <summary>
        /// Last non-null table received from a lawn-options response. The public setter ignores
        /// null, so a response without a table keeps the old table and only hides it.
        /// </summary>
        private DataTable lawn_options_table;

        /// <summary>
        /// Total width shared out among the table's columns. With 5 columns each gets 1125 / 5 =
        /// 225, and integer division drops any remainder, so 4 columns get 281.
        /// </summary>
        public const int MAX_SCREEN_WIDTH = 1125;

        private Visibility program_visibility;
        private Visibility program_enable_visibility;
        private Visibility lawn_options_alternative_visibility;
        private Visibility lawn_options_visibility;
        private Visibility table_visibility;

        /// <summary>
        /// Culture used to format the time pickers. It starts as en-US and is replaced by
        /// Get_time_format whenever a response carries standard or alternative info.
        /// </summary>
        private CultureInfo time_format;

        /// <summary>
        /// Per-column width bound by the view. The constructor sets it to 80, and it is recomputed
        /// from MAX_SCREEN_WIDTH each time a table arrives.
        /// </summary>
        private int column_max_width = 0;

        /// <summary>
        /// Enable flags and from/to bounds for the two inactive-hour windows of the standard
        /// options. They are copied to and from LawnOptionsInfo field by field.
        /// </summary>
        private bool hours1_checked_unchecked;
        private bool hours2_checked_unchecked;
        private TimeSpan hours1_from;
        private TimeSpan hours1_to;
        private TimeSpan hours2_from;
        private TimeSpan hours2_to;
        /// <summary>
        /// Day flags indexed Sunday = 0 through Saturday = 6 in both info arrays. They are written
        /// by whichever response section arrives, and read by whichever send command runs.
        /// </summary>
        private bool sunday_checked_unchecked;
        private bool monday_checked_unchecked;
        private bool tuesday_checked_unchecked;
        public bool wednesday_checked_unchecked;
        private bool thursday_checked_unchecked;
        private bool friday_checked_unchecked;
        private bool saturday_checked_unchecked;
        /// <summary>
        /// Mirrors program_enable. It is sent with the standard options whether or not the
        /// program-enable panel is visible.
        /// </summary>
        private bool program_enable_checked_unchecked;
        /// <summary>
        /// Zone flags mapped in order to program_zones_enabled indexes 0 to 6. A response only
        /// updates them when show_program_enable is false, but the standard send always writes all
        /// seven.
        /// </summary>
        private bool main_zone_checked_unchecked;
        private bool zone_A_checked_unchecked;
        private bool zone_B_checked_unchecked;
        private bool subzone_1_checked_unchecked;
        private bool subzone_2_checked_unchecked;
        private bool subzone_3_checked_unchecked;
        private bool subzone_4_checked_unchecked;

        /// <summary>
        /// Choices offered to the view. The mow-time entries are strings, matching the string
        /// per-day mow-time properties.
        /// </summary>
        private ObservableCollection<string> mow_time_list;
        /// <summary>
        /// Display labels for zone selection. The per-day active-zone values are ints and pass
        /// between the view and Manager unchanged; this class does not translate them to or from
        /// these labels.
        /// </summary>
        private ObservableCollection<string> active_zones_list;

        /// <summary>
        /// Alternative schedule state: an on/off switch plus a departure time, a mow-time string
        /// and an active-zone int for each day. The per-day values map to array indexes 0 (Sunday)
        /// through 6 (Saturday).
        /// </summary>
        private bool schedule_on_off;
        private TimeSpan departure_sunday;
        private TimeSpan departure_monday;
        private TimeSpan departure_tuesday;
        private TimeSpan departure_wednesday;
        private TimeSpan departure_thursday;
        private TimeSpan departure_friday;
        private TimeSpan departure_saturday;
        private string mow_time_sunday;
        private string mow_time_monday;
        private string mow_time_tuesday;
        private string mow_time_wednesday;
        private string mow_time_thursday;
        private string mow_time_friday;
        private string mow_time_saturday;
        private int active_zone_sunday;
        private int active_zone_monday;
        private int active_zone_tuesday;
        private int active_zone_wednesday;
        private int active_zone_thursday;
        private int active_zone_friday;
        private int active_zone_saturday;

        /// <summary>
        /// True once the latest lawn-options response carried at least one of table, standard info
        /// or alternative info. Each response clears it before checking, so a response with all
        /// three null sets it back to false. Handle_eeprom_parameters_response_event reads it to
        /// decide whether a partial parameter request may trigger a refresh.
        /// </summary>
        private bool Lawn_option_data_exist = false;
        /// <summary>
        /// Result of the most recent Manager.Send_lawn_options_data call, exposed so the view can
        /// react to a failed send.
        /// </summary>
        private bool lawn_option_data_sent_success;

        /// <summary>
        /// Double-checked locking. The unlocked null test keeps the common path free of locking,
        /// and the second test inside the lock stops a thread that waited on the lock from creating
        /// a second instance. The constructor is public, so instances built directly bypass this
        /// property, and each one subscribes to Publisher on its own.
        /// </summary>
        public static LawnOptionsViewModel Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (lockObj)
                    {
                        if (instance == null)
                        {
                            instance = new LawnOptionsViewModel();
                        }
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Both commands are assigned once in the constructor. Their setters are public, so a
        /// caller can replace them after binding has started.
        /// </summary>
        public RelayCommand Send_lawn_options_to_robot_command { get; set; }
        public RelayCommand Send_alternative_lawn_options_to_robot_command { get; set; }

        public bool AnimationBool
        {
            // Reads the static field, so every instance reports the same value.
            get { return animationBool; }
            set
            {
                animationBool = value;
                On_property_changed("AnimationBool");
            }
        }

        public DataTable Lawn_options_table
        {
            get { return lawn_options_table; }
            // A null assignment is silently dropped and raises no notification.
            set
            {
                if (value != null)
                {
                    lawn_options_table = value;
                    On_property_changed("Lawn_options_table");
                }
            }
        }

        public Visibility Program_visibility
        {
            get { return program_visibility; }
            set
            {
                program_visibility = value;
                On_property_changed("Program_visibility");
            }
        }

        public Visibility Program_enable_visibility
        {
            get { return program_enable_visibility; }
            set
            {
                program_enable_visibility = value;
                On_property_changed("Program_enable_visibility");
            }
        }

        public Visibility Lawn_options_alternative_visibility
        {
            get { return lawn_options_alternative_visibility; }
            set
            {
                lawn_options_alternative_visibility = value;
                On_property_changed("Lawn_options_alternative_visibility");
            }
        }

        public Visibility Lawn_options_visibility
        {
            get { return lawn_options_visibility; }
            set
            {
                lawn_options_visibility = value;
                On_property_changed("Lawn_options_visibility");
            }
        }

        public Visibility Table_visibility
        {
            get { return table_visibility; }
            set
            {
                table_visibility = value;
                On_property_changed("Table_visibility");
            }
        }

        public CultureInfo Time_format
        {
            get { return time_format; }
            set
            {
                time_format = value;
                On_property_changed("Time_format");
            }
        }

        public int Column_max_width
        {
            get { return column_max_width; }
            set
            {
                column_max_width = value;
                On_property_changed("Column_max_width");
            }
        }

        public bool Hours1_checked_unchecked
        {
            get { return hours1_checked_unchecked; }
            set
            {
                hours1_checked_unchecked = value;
                On_property_changed("Hours1_checked_unchecked");
            }
        }

        public bool Hours2_checked_unchecked
        {
            get { return hours2_checked_unchecked; }
            set
            {
                hours2_checked_unchecked = value;
                On_property_changed("Hours2_checked_unchecked");
            }
        }

        public TimeSpan Hours1_from
        {
            get { return hours1_from; }
            set
            {
                hours1_from = value;
                On_property_changed("Hours1_from");
            }
        }

        public TimeSpan Hours1_to
        {
            get { return hours1_to; }
            set
            {
                hours1_to = value;
                On_property_changed("Hours1_to");
            }
        }

        public TimeSpan Hours2_from
        {
            get { return hours2_from; }
            set
            {
                hours2_from = value;
                On_property_changed("Hours2_from");
            }
        }

        public TimeSpan Hours2_to
        {
            get { return hours2_to; }
            set
            {
                hours2_to = value;
                On_property_changed("Hours2_to");
            }
        }

        public bool Sunday_checked_unchecked
        {
            get { return sunday_checked_unchecked; }
            set
            {
                sunday_checked_unchecked = value;
                On_property_changed("Sunday_checked_unchecked");
            }
        }

        public bool Monday_checked_unchecked
        {
            get { return monday_checked_unchecked; }
            set
            {
                monday_checked_unchecked = value;
                On_property_changed("Monday_checked_unchecked");
            }
        }

        public bool Tuesday_checked_unchecked
        {
            get { return tuesday_checked_unchecked; }
            set
            {
                tuesday_checked_unchecked = value;
                On_property_changed("Tuesday_checked_unchecked");
            }
        }

        public bool Wednesday_checked_unchecked
        {
            get { return wednesday_checked_unchecked; }
            set
            {
                wednesday_checked_unchecked = value;
                On_property_changed("Wednesday_checked_unchecked");
            }
        }

        public bool Thursday_checked_unchecked
        {
            get { return thursday_checked_unchecked; }
            set
            {
                thursday_checked_unchecked = value;
                On_property_changed("Thursday_checked_unchecked");
            }
        }

        public bool Friday_checked_unchecked
        {
            get { return friday_checked_unchecked; }
            set
            {
                friday_checked_unchecked = value;
                On_property_changed("Friday_checked_unchecked");
            }
        }

        public bool Saturday_checked_unchecked
        {
            get { return saturday_checked_unchecked; }
            set
            {
                saturday_checked_unchecked = value;
                On_property_changed("Saturday_checked_unchecked");
            }
        }

        public bool Program_enable_checked_unchecked
        {
            get { return program_enable_checked_unchecked; }
            set
            {
                program_enable_checked_unchecked = value;
                On_property_changed("Program_enable_checked_unchecked");
            }
        }

        public bool Main_zone_checked_unchecked
        {
            get { return main_zone_checked_unchecked; }
            set
            {
                main_zone_checked_unchecked = value;
                On_property_changed("Main_zone_checked_unchecked");
            }
        }

        public bool Zone_A_checked_unchecked
        {
            get { return zone_A_checked_unchecked; }
            set
            {
                zone_A_checked_unchecked = value;
                On_property_changed("Zone_A_checked_unchecked");
            }
        }

        public bool Zone_B_checked_unchecked
        {
            get { return zone_B_checked_unchecked; }
            set
            {
                zone_B_checked_unchecked = value;
                On_property_changed("Zone_B_checked_unchecked");
            }
        }

        public bool Subzone_1_checked_unchecked
        {
            get { return subzone_1_checked_unchecked; }
            set
            {
                subzone_1_checked_unchecked = value;
                On_property_changed("Subzone_1_checked_unchecked");
            }
        }

        public bool Subzone_2_checked_unchecked
        {
            get { return subzone_2_checked_unchecked; }
            set
            {
                subzone_2_checked_unchecked = value;
                On_property_changed("Subzone_2_checked_unchecked");
            }
        }

        public bool Subzone_3_checked_unchecked
        {
            get { return subzone_3_checked_unchecked; }
            set
            {
                subzone_3_checked_unchecked = value;
                On_property_changed("Subzone_3_checked_unchecked");
            }
        }

        public bool Subzone_4_checked_unchecked
        {
            get { return subzone_4_checked_unchecked; }
            set
            {
                subzone_4_checked_unchecked = value;
                On_property_changed("Subzone_4_checked_unchecked");
            }
        }

        public ObservableCollection<string> Mow_time_list
        {
            get { return mow_time_list; }
            set
            {
                mow_time_list = value;
                On_property_changed("Mow_time_list");
            }
        }

        public ObservableCollection<string> Active_zones_list
        {
            get { return active_zones_list; }
            set
            {
                active_zones_list = value;
                On_property_changed("Active_zones_list");
            }
        }

        public bool Schedule_on_off
        {
            get { return schedule_on_off; }
            set
            {
                schedule_on_off = value;
                On_property_changed("Schedule_on_off");
            }
        }

        public TimeSpan Departure_sunday
        {
            get { return departure_sunday; }
            set
            {
                departure_sunday = value;
                On_property_changed("Departure_sunday");
            }
        }

        public TimeSpan Departure_monday
        {
            get { return departure_monday; }
            set
            {
                departure_monday = value;
                On_property_changed("Departure_monday");
            }
        }

        public TimeSpan Departure_tuesday
        {
            get { return departure_tuesday; }
            set
            {
                departure_tuesday = value;
                On_property_changed("Departure_tuesday");
            }
        }

        public TimeSpan Departure_wednesday
        {
            get { return departure_wednesday; }
            set
            {
                departure_wednesday = value;
                On_property_changed("Departure_wednesday");
            }
        }

        public TimeSpan Departure_thursday
        {
            get { return departure_thursday; }
            set
            {
                departure_thursday = value;
                On_property_changed("Departure_thursday");
            }
        }

        public TimeSpan Departure_friday
        {
            get { return departure_friday; }
            set
            {
                departure_friday = value;
                On_property_changed("Departure_friday");
            }
        }

        public TimeSpan Departure_saturday
        {
            get { return departure_saturday; }
            set
            {
                departure_saturday = value;
                On_property_changed("Departure_saturday");
            }
        }

        public string Mow_time_sunday
        {
            get { return mow_time_sunday; }
            set
            {
                mow_time_sunday = value;
                On_property_changed("Mow_time_sunday");
            }
        }

        public string Mow_time_monday
        {
            get { return mow_time_monday; }
            set
            {
                mow_time_monday = value;
                On_property_changed("Mow_time_monday");
            }
        }

        public string Mow_time_tuesday
        {
            get { return mow_time_tuesday; }
            set
            {
                mow_time_tuesday = value;
                On_property_changed("Mow_time_tuesday");
            }
        }

        public string Mow_time_wednesday
        {
            get { return mow_time_wednesday; }
            set
            {
                mow_time_wednesday = value;
                On_property_changed("Mow_time_wednesday");
            }
        }

        public string Mow_time_thursday
        {
            get { return mow_time_thursday; }
            set
            {
                mow_time_thursday = value;
                On_property_changed("Mow_time_thursday");
            }
        }

        public string Mow_time_friday
        {
            get { return mow_time_friday; }
            set
            {
                mow_time_friday = value;
                On_property_changed("Mow_time_friday");
            }
        }

        public string Mow_time_saturday
        {
            get { return mow_time_saturday; }
            set
            {
                mow_time_saturday = value;
                On_property_changed("Mow_time_saturday");
            }
        }

        public int Active_zone_sunday
        {
            get { return active_zone_sunday; }
            set
            {
                active_zone_sunday = value;
                On_property_changed("Active_zone_sunday");
            }
        }

        public int Active_zone_monday
        {
            get { return active_zone_monday; }
            set
            {
                active_zone_monday = value;
                On_property_changed("Active_zone_monday");
            }
        }

        public int Active_zone_tuesday
        {
            get { return active_zone_tuesday; }
            set
            {
                active_zone_tuesday = value;
                On_property_changed("Active_zone_tuesday");
            }
        }

        public int Active_zone_wednesday
        {
            get { return active_zone_wednesday; }
            set
            {
                active_zone_wednesday = value;
                On_property_changed("Active_zone_wednesday");
            }
        }

        public int Active_zone_thursday
        {
            get { return active_zone_thursday; }
            set
            {
                active_zone_thursday = value;
                On_property_changed("Active_zone_thursday");
            }
        }

        public int Active_zone_friday
        {
            get { return active_zone_friday; }
            set
            {
                active_zone_friday = value;
                On_property_changed("Active_zone_friday");
            }
        }

        public int Active_zone_saturday
        {
            get { return active_zone_saturday; }
            set
            {
                active_zone_saturday = value;
                On_property_changed("Active_zone_saturday");
            }
        }

        public bool Lawn_option_data_sent_success
        {
            get { return lawn_option_data_sent_success; }
            set
            {
                lawn_option_data_sent_success = value;
                On_property_changed("Lawn_option_data_sent_success");
            }
        }

        /// <summary>
        /// Sets up the event subscription, the commands and the defaults. Every panel ends
        /// Collapsed until a lawn-options response says what to show.
        /// </summary>
        public LawnOptionsViewModel()
        {
            // From this point every event raised by Publisher reaches Process_event_core on
            // whichever thread raises it. The handler is never removed in this class.
            Publisher.Instance.Raise_custom_event += Process_event_core;

            Send_lawn_options_to_robot_command = new RelayCommand(Send_lawn_options_to_robot);
            Send_alternative_lawn_options_to_robot_command = new RelayCommand(Send_alternative_lawn_options_to_robot);

            // The column width is a starting value only; the first table received replaces it with
            // MAX_SCREEN_WIDTH divided by its column count.
            Column_max_width = 80;
            Table_visibility = Visibility.Visible;
            Lawn_options_visibility = Visibility.Visible;
            program_visibility = Visibility.Visible;
            Program_enable_visibility = Visibility.Visible;
            Lawn_options_alternative_visibility = Visibility.Visible;
            // Only these later assignments decide the starting state. The Visible values above are
            // overwritten before the view can act on them.
            Table_visibility = Visibility.Collapsed;
            Lawn_options_visibility = Visibility.Collapsed;
            program_visibility = Visibility.Collapsed;
            Program_enable_visibility = Visibility.Collapsed;
            Lawn_options_alternative_visibility = Visibility.Collapsed;
            // Default culture until Get_time_format runs. en-US formats times in 12-hour style
            // with AM/PM.
            Time_format = new CultureInfo("en-US");
            Mow_time_list = new ObservableCollection<string> { "30", "60", "90" };
            Active_zones_list = new ObservableCollection<string> { "Main zone", "Entry point 1", "Entry point 2", "Not set" };
            // No lawn data yet, so only an EEPROM response for a full parameter request can
            // trigger the first fetch.
            Lawn_option_data_exist = false;
        }

        /// <summary>
        /// Dispatches only the two event types this view model handles and ignores all others. The
        /// checks are separate ifs, not else-if, so if one object matched both types it would be
        /// handled twice.
        /// </summary>
        private void Process_event_core(object sender, BaseEventArgs event_to_process)
        {
            if (event_to_process is LawnOptionsResponseEvent)
            {
                Handle_lawn_options_response_event(event_to_process as LawnOptionsResponseEvent);
            }

            if (event_to_process is EepromParametersResponseEvent)
            {
                Handle_eeprom_parameters_response_event(event_to_process as EepromParametersResponseEvent);
            }
        }

        /// <summary>
        /// Decides whether a finished EEPROM read should refresh the lawn options. The condition
        /// reduces to (All_params_requested or Lawn_option_data_exist) and All_params_returned.
        /// Before any lawn data has arrived, only a full parameter request followed by a complete
        /// return triggers Get_lawn_options_data. After data has arrived, any complete return does.
        /// For example, with no data yet and All_params_requested false, nothing is fetched even if
        /// All_params_returned is true.
        /// </summary>
        private void Handle_eeprom_parameters_response_event(EepromParametersResponseEvent eeprom_parameter_response_event)
        {
            if ((!Lawn_option_data_exist && eeprom_parameter_response_event.All_params_requested) || Lawn_option_data_exist)
            {
                if (eeprom_parameter_response_event.All_params_returned)
                {
                    // Asks for the data asynchronously through Manager. The reply arrives later as
                    // a LawnOptionsResponseEvent, not as a return value.
                    Manager.Get_lawn_options_data();
                }
            }
        }

        /// <summary>
        /// Rebuilds the view state from one response in three independent sections: table, standard
        /// info and alternative info. Each present section shows its panel and sets
        /// Lawn_option_data_exist; each missing section hides its panel. Because both info sections
        /// write the shared day checkboxes, alternative info processed last overwrites the standard
        /// inactive days when a response carries both.
        /// </summary>
        private void Handle_lawn_options_response_event(LawnOptionsResponseEvent lawn_options_response_event)
        {
            // Cleared first so that a response with no sections leaves the flag false, restricting
            // the next EEPROM-triggered refresh to full parameter requests.
            Lawn_option_data_exist = false;

            if (lawn_options_response_event.Lawn_options_table == null)
            {
                // Only hides the table. The previous table stays in Lawn_options_table because the
                // setter ignores null.
                Table_visibility = Visibility.Collapsed;
            }
            else
            {
                Lawn_option_data_exist = true;
                Table_visibility = Visibility.Visible;
                Lawn_options_table = lawn_options_response_event.Lawn_options_table;
                // Splits the fixed width evenly across columns, for example 1125 / 3 = 375. A
                // table with zero columns raises DivideByZeroException here.
                Column_max_width = MAX_SCREEN_WIDTH / Lawn_options_table.Columns.Count;
            }

            if (lawn_options_response_event.Lawn_options_info == null)
            {
                Lawn_options_visibility = Visibility.Collapsed;
                Program_visibility = Visibility.Collapsed;
                Program_enable_visibility = Visibility.Collapsed;
            }
            else
            {
                // Refreshes the culture from the server settings so the pickers follow the current
                // 12- or 24-hour choice before the times below are bound.
                Time_format = Get_time_format();
                Lawn_option_data_exist = true;
                Lawn_options_visibility = Visibility.Visible;
                Hours1_checked_unchecked = lawn_options_response_event.Lawn_options_info.incative_time1_enable;
                Hours2_checked_unchecked = lawn_options_response_event.Lawn_options_info.incative_time2_enable;
                Hours1_from = lawn_options_response_event.Lawn_options_info.inactive_hour_from_1;
                Hours1_to = lawn_options_response_event.Lawn_options_info.inactive_hour_to_1;
                Hours2_from = lawn_options_response_event.Lawn_options_info.inactive_hour_from_2;
                Hours2_to = lawn_options_response_event.Lawn_options_info.inactive_hour_to_2;
                // inactive_days and program_zones_enabled are read at indexes 0 to 6, so both
                // arrays need at least seven entries or an IndexOutOfRangeException is thrown
                // partway through, leaving earlier properties already updated.
                Sunday_checked_unchecked = lawn_options_response_event.Lawn_options_info.inactive_days[0];
                Monday_checked_unchecked = lawn_options_response_event.Lawn_options_info.inactive_days[1];
                Tuesday_checked_unchecked = lawn_options_response_event.Lawn_options_info.inactive_days[2];
                Wednesday_checked_unchecked = lawn_options_response_event.Lawn_options_info.inactive_days[3];
                Thursday_checked_unchecked = lawn_options_response_event.Lawn_options_info.inactive_days[4];
                Friday_checked_unchecked = lawn_options_response_event.Lawn_options_info.inactive_days[5];
                Saturday_checked_unchecked = lawn_options_response_event.Lawn_options_info.inactive_days[6];
                Program_enable_checked_unchecked = lawn_options_response_event.Lawn_options_info.program_enable;

                // The program-enable toggle and the per-zone program panel are mutually exclusive.
                // When the toggle is shown, the zone checkboxes keep whatever values they had, and
                // Send_lawn_options_to_robot still sends those values.
                if (lawn_options_response_event.Lawn_options_info.show_program_enable)
                {
                    Program_enable_visibility = Visibility.Visible;
                    Program_visibility = Visibility.Collapsed;
                }
                else
                {
                    // Zone order: main zone, zone A, zone B, then subzones 1 to 4 at indexes 3 to
                    // 6.
                    Program_enable_visibility = Visibility.Collapsed;
                    Program_visibility = Visibility.Visible;
                    Main_zone_checked_unchecked = lawn_options_response_event.Lawn_options_info.program_zones_enabled[0];
                    Zone_A_checked_unchecked = lawn_options_response_event.Lawn_options_info.program_zones_enabled[1];
                    Zone_B_checked_unchecked = lawn_options_response_event.Lawn_options_info.program_zones_enabled[2];
                    Subzone_1_checked_unchecked = lawn_options_response_event.Lawn_options_info.program_zones_enabled[3];
                    Subzone_2_checked_unchecked = lawn_options_response_event.Lawn_options_info.program_zones_enabled[4];
                    Subzone_3_checked_unchecked = lawn_options_response_event.Lawn_options_info.program_zones_enabled[5];
                    Subzone_4_checked_unchecked = lawn_options_response_event.Lawn_options_info.program_zones_enabled[6];
                }
            }

            // Handled independently of the standard section, so one response can show both panels.
            if (lawn_options_response_event.Lawn_options_alternative_info == null)
            {
                Lawn_options_alternative_visibility = Visibility.Collapsed;
            }
            else
            {
                // Repeats the culture refresh because the standard section may have been absent.
                Time_format = Get_time_format();
                Lawn_option_data_exist = true;
                Lawn_options_alternative_visibility = Visibility.Visible;
                Schedule_on_off = lawn_options_response_event.Lawn_options_alternative_info.program_schedule_on_off;
                // active_days uses the same Sunday = 0 layout as inactive_days and writes into the
                // same checkboxes, replacing any values set by the standard section above.
                Sunday_checked_unchecked = lawn_options_response_event.Lawn_options_alternative_info.active_days[0];
                Monday_checked_unchecked = lawn_options_response_event.Lawn_options_alternative_info.active_days[1];
                Tuesday_checked_unchecked = lawn_options_response_event.Lawn_options_alternative_info.active_days[2];
                Wednesday_checked_unchecked = lawn_options_response_event.Lawn_options_alternative_info.active_days[3];
                Thursday_checked_unchecked = lawn_options_response_event.Lawn_options_alternative_info.active_days[4];
                Friday_checked_unchecked = lawn_options_response_event.Lawn_options_alternative_info.active_days[5];
                Saturday_checked_unchecked = lawn_options_response_event.Lawn_options_alternative_info.active_days[6];
                // Departure times, mow times and active zones are each read at indexes 0 to 6, so
                // each array needs at least seven entries.
                Departure_sunday = lawn_options_response_event.Lawn_options_alternative_info.departure_time[0];
                Departure_monday = lawn_options_response_event.Lawn_options_alternative_info.departure_time[1];
                Departure_tuesday = lawn_options_response_event.Lawn_options_alternative_info.departure_time[2];
                Departure_wednesday = lawn_options_response_event.Lawn_options_alternative_info.departure_time[3];
                Departure_thursday = lawn_options_response_event.Lawn_options_alternative_info.departure_time[4];
                Departure_friday = lawn_options_response_event.Lawn_options_alternative_info.departure_time[5];
                Departure_saturday = lawn_options_response_event.Lawn_options_alternative_info.departure_time[6];
                // Mow times are strings and are copied as-is, so a value outside Mow_time_list is
                // stored and later sent back unchanged.
                Mow_time_sunday = lawn_options_response_event.Lawn_options_alternative_info.mow_time_required[0];
                Mow_time_monday = lawn_options_response_event.Lawn_options_alternative_info.mow_time_required[1];
                Mow_time_tuesday = lawn_options_response_event.Lawn_options_alternative_info.mow_time_required[2];
                Mow_time_wednesday = lawn_options_response_event.Lawn_options_alternative_info.mow_time_required[3];
                Mow_time_thursday = lawn_options_response_event.Lawn_options_alternative_info.mow_time_required[4];
                Mow_time_friday = lawn_options_response_event.Lawn_options_alternative_info.mow_time_required[5];
                Mow_time_saturday = lawn_options_response_event.Lawn_options_alternative_info.mow_time_required[6];
                Active_zone_sunday = lawn_options_response_event.Lawn_options_alternative_info.active_zones[0];
                Active_zone_monday = lawn_options_response_event.Lawn_options_alternative_info.active_zones[1];
                Active_zone_tuesday = lawn_options_response_event.Lawn_options_alternative_info.active_zones[2];
                Active_zone_wednesday = lawn_options_response_event.Lawn_options_alternative_info.active_zones[3];
                Active_zone_thursday = lawn_options_response_event.Lawn_options_alternative_info.active_zones[4];
                Active_zone_friday = lawn_options_response_event.Lawn_options_alternative_info.active_zones[5];
                Active_zone_saturday = lawn_options_response_event.Lawn_options_alternative_info.active_zones[6];
            }
        }

        /// <summary>
        /// Runs from Send_lawn_options_to_robot_command. It packs the current standard-option
        /// properties into a new LawnOptionsInfo, using the same indexes the response handler
        /// reads, so a receive followed by a send round-trips the values.
        /// </summary>
        private void Send_lawn_options_to_robot()
        {
            LawnOptionsInfo lawn_options_info = new LawnOptionsInfo();
            // Index writes 0 to 6 require LawnOptionsInfo to expose inactive_days and
            // program_zones_enabled with at least seven slots already allocated.
            lawn_options_info.inactive_days[0] = Sunday_checked_unchecked;
            lawn_options_info.inactive_days[1] = Monday_checked_unchecked;
            lawn_options_info.inactive_days[2] = Tuesday_checked_unchecked;
            lawn_options_info.inactive_days[3] = Wednesday_checked_unchecked;
            lawn_options_info.inactive_days[4] = Thursday_checked_unchecked;
            lawn_options_info.inactive_days[5] = Friday_checked_unchecked;
            lawn_options_info.inactive_days[6] = Saturday_checked_unchecked;
            lawn_options_info.incative_time1_enable = Hours1_checked_unchecked;
            lawn_options_info.incative_time2_enable = Hours2_checked_unchecked;
            lawn_options_info.inactive_hour_from_1 = Hours1_from;
            lawn_options_info.inactive_hour_to_1 = Hours1_to;
            lawn_options_info.inactive_hour_from_2 = Hours2_from;
            lawn_options_info.inactive_hour_to_2 = Hours2_to;
            lawn_options_info.program_enable = Program_enable_checked_unchecked;
            // Sent even when the program panel is hidden. In that case the zone values are the
            // last received ones, or false if no zones have ever been received.
            lawn_options_info.program_zones_enabled[0] = Main_zone_checked_unchecked;
            lawn_options_info.program_zones_enabled[1] = Zone_A_checked_unchecked;
            lawn_options_info.program_zones_enabled[2] = Zone_B_checked_unchecked;
            lawn_options_info.program_zones_enabled[3] = Subzone_1_checked_unchecked;
            lawn_options_info.program_zones_enabled[4] = Subzone_2_checked_unchecked;
            lawn_options_info.program_zones_enabled[5] = Subzone_3_checked_unchecked;
            lawn_options_info.program_zones_enabled[6] = Subzone_4_checked_unchecked;

            // Manager's bool result is stored in a notifying property so the view can react to a
            // failure as well as a success.
            Lawn_option_data_sent_success = Manager.Send_lawn_options_data(lawn_options_info);

            if (Lawn_option_data_sent_success)
            {
                // Setting true and then false raises two notifications in a row. A binding
                // watching for true sees a single pulse, and the value is already false again when
                // this method returns.
                AnimationBool = true;
                AnimationBool = false;
            }
        }

        /// <summary>
        /// Runs from Send_alternative_lawn_options_to_robot_command. It mirrors the alternative
        /// response section in reverse: every per-day property is written to the same array index
        /// it was read from, and the result goes through the Manager.Send_lawn_options_data
        /// overload that takes LawnOptionsAlternativeInfo.
        /// </summary>
        private void Send_alternative_lawn_options_to_robot()
        {
            LawnOptionsAlternativeInfo lawn_options_alternative_info = new LawnOptionsAlternativeInfo();
            lawn_options_alternative_info.program_schedule_on_off = Schedule_on_off;
            // The day checkboxes are shared, so the active days sent here are whatever the user
            // last set on either panel.
            lawn_options_alternative_info.active_days[0] = Sunday_checked_unchecked;
            lawn_options_alternative_info.active_days[1] = Monday_checked_unchecked;
            lawn_options_alternative_info.active_days[2] = Tuesday_checked_unchecked;
            lawn_options_alternative_info.active_days[3] = Wednesday_checked_unchecked;
            lawn_options_alternative_info.active_days[4] = Thursday_checked_unchecked;
            lawn_options_alternative_info.active_days[5] = Friday_checked_unchecked;
            lawn_options_alternative_info.active_days[6] = Saturday_checked_unchecked;
            lawn_options_alternative_info.departure_time[0] = Departure_sunday;
            lawn_options_alternative_info.departure_time[1] = Departure_monday;
            lawn_options_alternative_info.departure_time[2] = Departure_tuesday;
            lawn_options_alternative_info.departure_time[3] = Departure_wednesday;
            lawn_options_alternative_info.departure_time[4] = Departure_thursday;
            lawn_options_alternative_info.departure_time[5] = Departure_friday;
            lawn_options_alternative_info.departure_time[6] = Departure_saturday;
            lawn_options_alternative_info.mow_time_required[0] = Mow_time_sunday;
            lawn_options_alternative_info.mow_time_required[1] = Mow_time_monday;
            lawn_options_alternative_info.mow_time_required[2] = Mow_time_tuesday;
            lawn_options_alternative_info.mow_time_required[3] = Mow_time_wednesday;
            lawn_options_alternative_info.mow_time_required[4] = Mow_time_thursday;
            lawn_options_alternative_info.mow_time_required[5] = Mow_time_friday;
            lawn_options_alternative_info.mow_time_required[6] = Mow_time_saturday;
            // Zone values are sent as ints exactly as bound, with no check against
            // Active_zones_list.
            lawn_options_alternative_info.active_zones[0] = Active_zone_sunday;
            lawn_options_alternative_info.active_zones[1] = Active_zone_monday;
            lawn_options_alternative_info.active_zones[2] = Active_zone_tuesday;
            lawn_options_alternative_info.active_zones[3] = Active_zone_wednesday;
            lawn_options_alternative_info.active_zones[4] = Active_zone_thursday;
            lawn_options_alternative_info.active_zones[5] = Active_zone_friday;
            lawn_options_alternative_info.active_zones[6] = Active_zone_saturday;

            // A failure leaves Lawn_option_data_sent_success false and skips the animation pulse.
            Lawn_option_data_sent_success = Manager.Send_lawn_options_data(lawn_options_alternative_info);

            if (Lawn_option_data_sent_success)
            {
                AnimationBool = true;
                AnimationBool = false;
            }
        }

        /// <summary>
        /// Picks a display culture from the server settings on every call, so each response
        /// reflects the current setting. en-US gives 12-hour times with AM/PM, and sv-SE gives
        /// 24-hour times such as 14:30.
        /// </summary>
        public CultureInfo Get_time_format()
        {
            CultureInfo timeformat;

            if (Manager.Get_server_settings().time_format_twelve_hours)
            {
                timeformat = new CultureInfo("en-US");
            }
            else
            {
                timeformat = new CultureInfo("sv-SE");
            }

            return timeformat;
        }
    }
}
