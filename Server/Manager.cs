using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Server.Communication;
using Server.Events;
using Server.Loggers;
using static Server.GlobalVariables;

namespace Server
{
    /// <summary>
    /// Manager: the one entry point of the GUI. This part holds the robot link: ports, finding the
    /// robot, the connection check and keep-alive, the robot's identity and its settings.
    /// </summary>
    public static partial class Manager
    {
        public const int DEFAULT_CONNECTION_CHECK_INTERVAL = 3000;
        public const int DEFAULT_KEEP_ALIVE_INTERVAL = 2000;
        public const int REQUEST_TIMEOUT = 1000;

        private static readonly object link_lock = new object();
        private static RobotLink link;
        private static RobotInfo robot_info = new RobotInfo();
        private static string requested_port;
        private static bool port_closed_by_user;
        private static readonly object connect_lock = new object();
        private static volatile bool connecting;
        private static Timer connection_check_timer;
        private static Timer keep_alive_timer;
        private static int missed_keep_alives;

        public static ServerSettings Settings = ServerSettings.Load();

        public static DeviceType Device_type { get; private set; }
        public static ConnectionType Connection_type { get; private set; }

        public static RobotType Connected_robot_type => robot_info.Robot_type;

        /// <summary> The latest response of every robot message, indexed by message id. </summary>
        public static List<ResponseInfoType> Response_info = RobotApi.Messages
            .Select(message => new ResponseInfoType { message_id = RobotApi.Id(message), message_name = RobotApi.Name(message) })
            .OrderBy(info => info.message_id).ToList();

        /// <summary> The device the program services, and how it is reached. </summary>
        public static void Add_new_device(DeviceType device_type, ConnectionType connection_type)
        {
            Device_type = device_type;
            Connection_type = connection_type;
        }

        /// <summary> Reports the serial ports of this machine in ServerSettingEvent. </summary>
        public static void Get_all_ports()
        {
            Publisher.Instance.Publish(new ServerSettingEvent { Server_com_ports = SerialPort.GetPortNames().ToList() });
        }

        /// <summary>
        /// Looks for the robot in the background on the named port, or on every port for "Auto",
        /// and reports ConnectedRobotChangeEvent with its type, or None when no robot answers.
        /// The search begins once the tables' load that Client_up started has ended, so the
        /// tables are reported before the robot.
        /// </summary>
        public static void Find_robot(bool enable, string port)
        {
            if (!enable)
            {
                Disconnect();
                return;
            }
            requested_port = string.IsNullOrEmpty(port) ? Settings.com_port : port;
            port_closed_by_user = false;
            tables_load.ContinueWith(_ => Guarded(() => Connect(requested_port, true), nameof(Find_robot)), TaskScheduler.Default);
        }

        /// <summary>
        /// Looks for the robot on the port ("Auto": on every port). One search runs at a time: a
        /// search asked for by the user waits for the one running (wait), the connection check's
        /// own is skipped.
        /// </summary>
        private static void Connect(string port, bool wait)
        {
            bool taken = false;
            if (wait)
                Monitor.Enter(connect_lock, ref taken);
            else
                Monitor.TryEnter(connect_lock, ref taken);
            if (!taken)
                return;
            try
            {
                connecting = true;
                Close_link();
                IEnumerable<string> candidates = port == "Auto" ? SerialPort.GetPortNames() : new[] { port };
                foreach (string candidate in candidates)
                {
                    RobotLink found = Identify(candidate);
                    if (found != null)
                    {
                        Use_link(found);
                        Robot_enable_get_settings();
                        return;
                    }
                }
                Set_connected_robot(RobotType.None, true);
            }
            finally
            {
                connecting = false;
                Monitor.Exit(connect_lock);
            }
        }

        private static RobotLink Identify(string port)
        {
            RobotLink candidate = null;
            try
            {
                candidate = new RobotLink(port, Settings.baud_rate);
                candidate.Traffic += line => Publisher.Instance.Publish(new DebugerEvent { Message = line + Environment.NewLine });
                string[] identity = candidate.Request(REQUEST_TIMEOUT, "identify");
                if (identity != null && identity[0] == "identify" && Enum.TryParse(identity[1], out RobotType robot_type) && robot_type != RobotType.None)
                {
                    robot_info = new RobotInfo
                    {
                        Robot_type = robot_type,
                        Serial_number = identity[2],
                        Software_release_id = int.Parse(identity[3]),
                        Software_test_id = int.Parse(identity[4]),
                        Api_version_id = int.Parse(identity[5]),
                        Robot_configuration = identity[6],
                    };
                    candidate.Message_received += On_robot_message;
                    return candidate;
                }
            }
            catch (Exception exception)
            {
                Catch_exception(exception, "Find_robot " + port);
            }
            candidate?.Dispose();
            return null;
        }

        /// <summary> Takes the link of a robot that answered and reports the robot. </summary>
        private static void Use_link(RobotLink found)
        {
            lock (link_lock)
                link = found;
            missed_keep_alives = 0;
            Set_connected_robot(robot_info.Robot_type, true);
        }

        private static void Set_connected_robot(RobotType robot_type, bool always_report)
        {
            bool changed = robot_type != robot_info.Robot_type;
            if (robot_type == RobotType.None)
                robot_info = new RobotInfo();
            if (changed || always_report)
                Publisher.Instance.Publish(new ConnectedRobotChangeEvent { Robot_type = robot_type });
        }

        private static void Close_link()
        {
            lock (link_lock)
            {
                link?.Dispose();
                link = null;
            }
        }

        private static void Disconnect()
        {
            Close_link();
            Set_connected_robot(RobotType.None, false);
        }

        /// <summary> The open link, or null when no robot is connected. </summary>
        internal static RobotLink Link
        {
            get
            {
                lock (link_lock)
                    return link != null && link.Is_open ? link : null;
            }
        }

        /// <summary> Sends a request to the connected robot; null when none answers or none is connected. </summary>
        internal static string[] Robot_request(string name, params object[] fields)
        {
            string[] answer = Link?.Request(REQUEST_TIMEOUT, name, fields);
            return answer == null || answer[0] == RobotProtocol.Error ? null : answer;
        }

        /// <summary>
        /// While no robot is connected, looks for it again on the port last asked for, every
        /// interval (-1: the default).
        /// </summary>
        public static void Robot_check_connection(bool enable, int interval)
        {
            connection_check_timer?.Dispose();
            connection_check_timer = null;
            if (!enable)
                return;
            int period = interval > 0 ? interval : DEFAULT_CONNECTION_CHECK_INTERVAL;
            connection_check_timer = new Timer(_ => Guarded(() =>
            {
                if (periodic_communication && Link == null && requested_port != null && !port_closed_by_user)
                    Connect(requested_port, false);
            }, nameof(Robot_check_connection)), null, period, period);
        }

        /// <summary>
        /// While a robot is connected, asks it every interval (-1: the default) whether it is
        /// there; after two unanswered asks the link is closed and the robot reported None.
        /// </summary>
        public static void Robot_enable_keep_alive(bool enable, int interval)
        {
            keep_alive_timer?.Dispose();
            keep_alive_timer = null;
            if (!enable)
                return;
            int period = interval > 0 ? interval : DEFAULT_KEEP_ALIVE_INTERVAL;
            keep_alive_timer = new Timer(_ => Guarded(Keep_alive, nameof(Robot_enable_keep_alive)), null, period, period);
        }

        private static void Keep_alive()
        {
            if (!periodic_communication)
                return;
            RobotLink current = Link;
            if (current == null)
            {
                if (robot_info.Robot_type != RobotType.None && !connecting)
                    Disconnect();
                return;
            }
            if (current.Request(REQUEST_TIMEOUT, "keep_alive") != null)
                missed_keep_alives = 0;
            else if (++missed_keep_alives >= 2)
                Disconnect();
        }

        /// <summary> The port in use, or the one set to be used. </summary>
        public static string Get_com_setting()
        {
            return Link?.Port_name ?? requested_port ?? Settings.com_port;
        }

        /// <summary> Closes the port (close) or opens it again and looks for the robot. </summary>
        public static void Close_com_port(bool close)
        {
            if (close)
            {
                port_closed_by_user = true;
                Disconnect();
            }
            else if (requested_port != null)
                Find_robot(true, requested_port);
        }

        /// <summary>
        /// Reads every eeprom parameter of the robot into Eeprom_param_values, reporting the
        /// progress in EepromParametersResponseEvent, then its eeprom strings into
        /// EepromStringResponseEvent.
        /// </summary>
        public static void Robot_enable_get_settings()
        {
            Publisher.Instance.Publish(new EepromParametersResponseEvent { Get_settings_init = true });
            bool connected = Link != null;
            Dictionary<int, string> names = Get_robot_eeprom_param_names();
            Dictionary<int, long> values = Read_eeprom_params(names.Keys);
            foreach (KeyValuePair<int, long> value in values)
            {
                Eeprom_param_values[value.Key] = value.Value;
                if (names[value.Key] == DEBUG_MISC_BITMAP)
                    Publisher.Instance.Publish(new EepromParameterResponseEvent { Param_name = DEBUG_MISC_BITMAP, Param_value = (int)value.Value });
            }
            Publisher.Instance.Publish(new EepromParametersResponseEvent { All_params_requested = true, All_params_returned = connected && values.Count == names.Count });

            RobotType robot_type = Connected_robot_type;
            Dictionary<string, int> string_ids = RobotApi.Names("eeprom_string", robot_type).ToDictionary(pair => pair.Value, pair => pair.Key);
            List<ApiParameter> strings = new List<ApiParameter>();
            foreach (string name in RobotApi.Parameters("eeprom_strings", robot_type))
            {
                string text = string_ids.TryGetValue(name, out int id) ? Get_robot_eeprom_string_value_by_id(id) : null;
                strings.Add(new ApiParameter { parameter_string = text ?? "" });
            }
            Response_info[Get_robot_api_message_id("eeprom_strings")].api_parameters = strings;
            Publisher.Instance.Publish(new EepromStringResponseEvent
            {
                Response_info = Response_info,
                Eeprom_string_dictionary = RobotApi.Parameter_dictionary("eeprom_strings", robot_type),
            });
        }

        /// <summary> A robot message's values (its fields after the name) become its latest response in Response_info. </summary>
        private static void Store_response(string message_name, string[] fields)
        {
            Response_info[Get_robot_api_message_id(message_name)].api_parameters = fields.Skip(1)
                .Select(field => new ApiParameter { parameter = RobotProtocol.Number(field), parameter_string = field }).ToList();
        }

        /// <summary> The values of the robot's eeprom parameters with those ids, of those it answers. </summary>
        private static Dictionary<int, long> Read_eeprom_params(IEnumerable<int> ids)
        {
            Dictionary<int, long> values = new Dictionary<int, long>();
            foreach (int id in ids)
            {
                string[] answer = Robot_request("eeprom_param", id);
                if (answer != null)
                    values[id] = long.Parse(answer[2]);
            }
            return values;
        }

        /// <summary> Every message the robot sends; streams are handed to their handler. </summary>
        private static void On_robot_message(string[] fields)
        {
            try
            {
                if (Stream_handlers.TryGetValue(fields[0], out Action<string[]> handler))
                    handler(fields);
            }
            catch (Exception exception)
            {
                Catch_exception(exception, "robot message " + fields[0]);
            }
        }

        /// <summary>
        /// Handlers of the messages the robot sends unasked, by message name. They run on the
        /// link's reader thread, so none may wait for a robot answer itself.
        /// </summary>
        private static readonly Dictionary<string, Action<string[]>> Stream_handlers = new Dictionary<string, Action<string[]>>();

        static Manager()
        {
            Add_telemetry_stream_handlers();
            Add_debug_stream_handlers();
        }

        // Each part of Manager adds the handlers of its streams in its own file.
        static partial void Add_telemetry_stream_handlers();
        static partial void Add_debug_stream_handlers();

        /// <summary> The connected robot's identity (type None when no robot is connected). </summary>
        public static RobotInfo Get_robot_info()
        {
            return robot_info;
        }

        /// <summary>
        /// Whether the connected robot meets a test's requirements. Each requirement left empty
        /// (null, "" or 0) accepts any robot: the configuration must be one of the listed ones
        /// (comma separated), the software release and API version at least the ones given, and
        /// the software test id the one given.
        /// </summary>
        public static bool Check_robot_validation(string robot_configuration, int software_release_id, int software_test_id, int api_version_id)
        {
            RobotInfo robot = robot_info;
            if (robot.Robot_type == RobotType.None)
                return false;
            if (!string.IsNullOrWhiteSpace(robot_configuration) &&
                !robot_configuration.Split(',').Select(configuration => configuration.Trim()).Contains(robot.Robot_configuration))
                return false;
            if (software_release_id != 0 && robot.Software_release_id < software_release_id)
                return false;
            if (software_test_id != 0 && robot.Software_test_id != software_test_id)
                return false;
            return api_version_id == 0 || robot.Api_version_id >= api_version_id;
        }

        /// <summary> Runs work that no caller waits for (timers, background tasks), logging its errors. </summary>
        internal static void Guarded(Action work, string source)
        {
            try
            {
                work();
            }
            catch (Exception exception)
            {
                Catch_exception(exception, source);
            }
        }

        /// <summary> Writes the error to the log and reports it in DebugerEvent. </summary>
        public static void Catch_exception(Exception exception, string source)
        {
            string message = DateTime.Now.ToString("HH:mm:ss") + " " + source + ": " + exception.Message;
            Logger.Write(message + Environment.NewLine + exception);
            Publisher.Instance.Publish(new DebugerEvent { Message = message + Environment.NewLine });
        }

        public static int Get_robot_api_message_id(string robot_message)
        {
            return RobotApi.Message_id(robot_message);
        }

        public static ServerSettings Get_server_settings()
        {
            return Settings;
        }

        public static DealerInfo Get_dealer_info()
        {
            return new DealerInfo { Dealer_logo_image_path = Settings.dealer_logo_image_path };
        }

        /// <summary> Keeps a dealer detail in the settings file. </summary>
        public static void Set_dealer_info(DealerDetails detail, string value)
        {
            if (detail == DealerDetails.Image_path)
                Settings.dealer_logo_image_path = value;
            Settings.Save();
        }

        /// <summary> The member names of one of GlobalVariables' enums. </summary>
        public static List<string> Get_enum_as_list(string enum_name)
        {
            return Enum.GetNames(typeof(GlobalVariables).GetNestedType(enum_name)).ToList();
        }
    }
}
