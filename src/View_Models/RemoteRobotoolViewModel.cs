using GalaSoft.MvvmLight.Command;
using Server;
using Server.Events;
using System;

namespace GUI.View_Models
{
    /// <summary>
    /// Defines the <see cref="RemoteRobotoolViewModel" />
    /// </summary>
    public class RemoteRobotoolViewModel : ViewModelBase
    {
        /// <summary>
        /// Defines the lockObj
        /// </summary>
        private static readonly object lockObj = new object();

        /// <summary>
        /// Defines the instance
        /// </summary>
        private static volatile RemoteRobotoolViewModel instance;

        /// <summary>
        /// Defines the robot_serial_number
        /// </summary>
        private static string robot_serial_number;

        /// <summary>
        /// Defines the station_name
        /// </summary>
        private static string station_name;

        /// <summary>
        /// Defines the session_id
        /// </summary>
        private static string session_id;

        /// <summary>
        /// Defines the http_server_type
        /// </summary>
        private static string http_server_type;

        /// <summary>
        /// Defines the get_configuration_waiting_time
        /// </summary>
        private static string get_configuration_waiting_time;

        /// <summary>
        /// Defines the http_pull_data_interval
        /// </summary>
        private static string http_pull_data_interval;

        /// <summary>
        /// Defines the telemetry_push_data_interval
        /// </summary>
        private static string telemetry_push_data_interval;

        /// <summary>
        /// Defines the check_conecction_push_data_interval
        /// </summary>
        private static string check_conecction_push_data_interval;

        /// <summary>
        /// Defines the keep_Alive_push_data_interval
        /// </summary>
        private static string keep_Alive_push_data_interval;

        /// <summary>
        /// Gets the Instance
        /// </summary>
        public static RemoteRobotoolViewModel Instance
        {
            // Double-checked locking with a volatile field: one instance is built even under
            // concurrent first access, and readers never see it half-constructed.
            get
            {
                if (instance == null)
                {
                    lock (lockObj)
                    {
                        if (instance == null)
                        {
                            instance = new RemoteRobotoolViewModel();
                        }
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Gets or sets the Remote_Access_start_command
        /// </summary>
        public RelayCommand Remote_Access_start_command { get; set; }

        /// <summary>
        /// Gets or sets the Remote_Access_stop_command
        /// </summary>
        public RelayCommand Remote_Access_stop_command { get; set; }

        /// <summary>
        /// Gets or sets the Remote_access_change_param_command
        /// </summary>
        public RelayCommand Remote_access_change_param_command { get; set; }

        /// <summary>
        /// Gets or sets the Robot_serial_number
        /// </summary>
        public string Robot_serial_number
        {
            get
            {
                return robot_serial_number;
            }
            set
            {
                // All backing fields in this class are static, so every instance shows and edits
                // the same values. They are kept as text for the text boxes and parsed only when
                // parameters are applied.
                robot_serial_number = value;
                On_property_changed(nameof(Robot_serial_number));
            }
        }

        /// <summary>
        /// Gets or sets the Station_name
        /// </summary>
        public string Station_name
        {
            get
            {
                return station_name;
            }
            set
            {
                station_name = value;
                On_property_changed(nameof(Station_name));
            }
        }

        /// <summary>
        /// Gets or sets the Session_id
        /// </summary>
        public string Session_id
        {
            get
            {
                return session_id;
            }
            set
            {
                session_id = value;
                On_property_changed(nameof(Session_id));
            }
        }

        /// <summary>
        /// Gets or sets the Http_server_type
        /// </summary>
        public string Http_server_type
        {
            get
            {
                return http_server_type;
            }
            set
            {
                http_server_type = value;
                On_property_changed(nameof(Http_server_type));
            }
        }

        /// <summary>
        /// Gets or sets the Get_configuration_waiting_time
        /// </summary>
        public string Get_configuration_waiting_time
        {
            get
            {
                return get_configuration_waiting_time;
            }
            set
            {
                get_configuration_waiting_time = value;
                On_property_changed(nameof(Get_configuration_waiting_time));
            }
        }

        /// <summary>
        /// Gets or sets the Http_pull_data_interval
        /// </summary>
        public string Http_pull_data_interval
        {
            get
            {
                return http_pull_data_interval;
            }
            set
            {
                http_pull_data_interval = value;
                On_property_changed(nameof(Http_pull_data_interval));
            }
        }

        /// <summary>
        /// Gets or sets the Telemetry_push_data_interval
        /// </summary>
        public string Telemetry_push_data_interval
        {
            get
            {
                return telemetry_push_data_interval;
            }
            set
            {
                telemetry_push_data_interval = value;
                On_property_changed(nameof(Telemetry_push_data_interval));
            }
        }

        /// <summary>
        /// Gets or sets the Check_conecction_push_data_interval
        /// </summary>
        public string Check_conecction_push_data_interval
        {
            get
            {
                return check_conecction_push_data_interval;
            }
            set
            {
                check_conecction_push_data_interval = value;
                On_property_changed(nameof(Check_conecction_push_data_interval));
            }
        }

        /// <summary>
        /// Gets or sets the Keep_Alive_push_data_interval
        /// </summary>
        public string Keep_Alive_push_data_interval
        {
            get
            {
                return keep_Alive_push_data_interval;
            }
            set
            {
                keep_Alive_push_data_interval = value;
                On_property_changed(nameof(Keep_Alive_push_data_interval));
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RemoteRobotoolViewModel"/> class.
        /// </summary>
        public RemoteRobotoolViewModel()
        {
            Publisher.Instance.Raise_custom_event += Process_event_core;
            Remote_Access_start_command = new RelayCommand(Remote_Access_start);
            Remote_Access_stop_command = new RelayCommand(Remote_Access_stop);
            Remote_access_change_param_command = new RelayCommand(Remote_access_change_param);
            // These defaults are shown until a RemoteAccessEvent supplies the serial number and
            // station name. The interval texts must be whole numbers for
            // Remote_access_change_param to parse them.
            Robot_serial_number = "RS1737013002";
            Station_name = "A";
            Http_server_type = "2";
            Get_configuration_waiting_time = "150";
            Http_pull_data_interval = "100";
            Telemetry_push_data_interval = "200";
            Check_conecction_push_data_interval = "3000";
            Keep_Alive_push_data_interval = "10000";
        }

        /// <summary>
        /// The Process_event_core
        /// </summary>
        /// <param name="sender">The sender<see cref="System.Object"/></param>
        /// <param name="event_to_process">The event_to_process<see cref="BaseEventArgs"/></param>
        private void Process_event_core(object sender, BaseEventArgs event_to_process)
        {
            // Only remote access events are handled.
            if (event_to_process is RemoteAccessEvent) Handle_remote_access_event(event_to_process as RemoteAccessEvent);
        }

        #region Event handlers functions

        /// <summary>
        /// The Handle_remote_access_event
        /// </summary>
        /// <param name="remote_access_event">The remote_access_event<see cref="RemoteAccessEvent"/></param>
        private void Handle_remote_access_event(RemoteAccessEvent remote_access_event)
        {
            Robot_serial_number = remote_access_event.Robot_serial_number;
            Station_name = remote_access_event.Station_name;
            // The session id has no default and stays null until the first remote access event
            // arrives.
            Session_id = remote_access_event.Session_id.ToString();
        }
        #endregion

        #region Commands functions

        /// <summary>
        /// The Remote_Access_start
        /// </summary>
        private void Remote_Access_start()
        {
            // Sends the serial number and station name as currently shown. These may be user edits
            // rather than the values from the last event.
            Manager.Remote_access(true, Robot_serial_number, Station_name);
        }

        /// <summary>
        /// The Remote_Access_stop
        /// </summary>
        private void Remote_Access_stop()
        {
            // Stop uses the same current values as start, so editing them between start and stop
            // sends different identifiers.
            Manager.Remote_access(false, Robot_serial_number, Station_name);
        }

        /// <summary>
        /// The Remote_access_change_param
        /// </summary>
        private async void Remote_access_change_param()
        {
            // Each text must be a whole number in the int range. Empty, non-numeric or null text
            // applies none of the settings and opens the dialog, so one bad field no longer leaves
            // the earlier ones applied and the later ones skipped.
            int server_type, waiting_time, pull_interval, telemetry_interval, check_interval, keep_alive_interval;
            if (!Int32.TryParse(Http_server_type, out server_type) || !Int32.TryParse(Get_configuration_waiting_time, out waiting_time) ||
                !Int32.TryParse(Http_pull_data_interval, out pull_interval) || !Int32.TryParse(Telemetry_push_data_interval, out telemetry_interval) ||
                !Int32.TryParse(Check_conecction_push_data_interval, out check_interval) || !Int32.TryParse(Keep_Alive_push_data_interval, out keep_alive_interval))
            {
                await Open_message_dialog(GuiVariables.DialogType.Ok, "Remote access", "Please Enter a valid value");
                return;
            }
            Manager.Set_incoming_timer_interval(server_type, waiting_time, pull_interval);
            // Each of these three calls always passes true, so this command only enables the
            // features with new intervals and never turns them off.
            Manager.Robot_enable_telemetry(true, telemetry_interval);
            Manager.Robot_check_connection(true, check_interval);
            Manager.Robot_enable_keep_alive(true, keep_alive_interval);
        }
        #endregion
    }
}
