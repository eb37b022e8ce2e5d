using System;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Server.Communication;
using Server.Events;
using static Server.GlobalVariables;

namespace Server
{
    /// <summary>
    /// Manager: remote access. A session with the remote service (HTTP at
    /// Settings.remote_service_address, plain text bodies, see stubs/RemoteService) lets a remote
    /// operator command the robot: while it is open Server pulls the service's queued robot
    /// requests, carries them out on the robot and posts the answers back, and pushes the
    /// telemetry it receives.
    /// </summary>
    public static partial class Manager
    {
        public const int DEFAULT_REMOTE_PULL_INTERVAL = 500;
        public const int DEFAULT_REMOTE_WAITING_TIME = 2000;

        private static readonly HttpClient remote_client = new HttpClient();
        private static readonly object remote_lock = new object();
        private static int remote_session;
        private static int remote_pull_interval = DEFAULT_REMOTE_PULL_INTERVAL;
        private static int remote_waiting_time = DEFAULT_REMOTE_WAITING_TIME;
        private static int remote_pulling;
        private static Timer remote_pull_timer;

        /// <summary>
        /// Opens (open) or closes the session with the remote service in the background and
        /// reports RemoteAccessEvent with its id (0 once closed).
        /// </summary>
        public static void Remote_access(bool open, string robot_serial_number, string station_name)
        {
            Task.Run(() => Guarded(() =>
            {
                lock (remote_lock)
                {
                    Close_remote_session();
                    if (open)
                    {
                        remote_session = int.Parse(Remote_call("open?serial=" + Uri.EscapeDataString(robot_serial_number) + "&station=" + Uri.EscapeDataString(station_name), string.Empty));
                        Publisher.Instance.Raise_custom_event += Push_remote_telemetry;
                        remote_pull_timer = new Timer(_ => Guarded(Pull_remote_requests, nameof(Remote_access)), null, remote_pull_interval, remote_pull_interval);
                    }
                    Publisher.Instance.Publish(new RemoteAccessEvent { Robot_serial_number = robot_serial_number, Station_name = station_name, Session_id = remote_session });
                }
            }, nameof(Remote_access)));
        }

        /// <summary>
        /// How often the service's requests are pulled and how long a pull waits for the service
        /// (-1: the defaults). There is one kind of service (HTTP), so http_server_type chooses nothing.
        /// </summary>
        public static void Set_incoming_timer_interval(int http_server_type, int get_configuration_waiting_time, int http_pull_data_interval)
        {
            lock (remote_lock)
            {
                remote_waiting_time = get_configuration_waiting_time > 0 ? get_configuration_waiting_time : DEFAULT_REMOTE_WAITING_TIME;
                remote_pull_interval = http_pull_data_interval > 0 ? http_pull_data_interval : DEFAULT_REMOTE_PULL_INTERVAL;
                remote_pull_timer?.Change(remote_pull_interval, remote_pull_interval);
            }
        }

        private static void Close_remote_session()
        {
            int session = remote_session;
            if (session == 0)
                return;
            remote_session = 0;
            remote_pull_timer.Dispose();
            Publisher.Instance.Raise_custom_event -= Push_remote_telemetry;
            Remote_call("close?session=" + session, string.Empty);
        }

        /// <summary> Carries out the requests queued at the service and posts the robot's answers back. </summary>
        private static void Pull_remote_requests()
        {
            int session = remote_session;
            if (session == 0 || Interlocked.Exchange(ref remote_pulling, 1) == 1)
                return;
            try
            {
                // Each line: request id|message name|fields...
                foreach (string line in Remote_call("pull?session=" + session, null, remote_waiting_time).Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] request = RobotProtocol.Parse(line);
                    string[] answer = Robot_request(request[1], request.Skip(2).ToArray()) ?? new[] { RobotProtocol.Error, request[1], "no answer" };
                    Remote_call("answer?session=" + session + "&request=" + request[0], RobotProtocol.Frame(answer[0], answer.Skip(1).ToArray()));
                }
            }
            finally
            {
                remote_pulling = 0;
            }
        }

        /// <summary> Pushes each telemetry the robot sends while a session is open, as "name|value" lines. </summary>
        private static void Push_remote_telemetry(object sender, BaseEventArgs event_to_process)
        {
            int session = remote_session;
            if (!(event_to_process is TelemetryResponseEvent telemetry) || session == 0)
                return;
            ResponseInfoType values = telemetry.Response_info[Get_robot_api_message_id("telemetry")];
            string body = string.Join("\n", telemetry.Telemetry_data_dictionary.Select(parameter => RobotProtocol.Frame(parameter.Key, values.api_parameters[parameter.Value].parameter)));
            Task.Run(() => Guarded(() => Remote_call("telemetry?session=" + session, body), nameof(Push_remote_telemetry)));
        }

        /// <summary> GET (no body) or POST to the service; its answer's text. </summary>
        private static string Remote_call(string path, string body, int timeout_ms = Timeout.Infinite)
        {
            using (CancellationTokenSource timeout = new CancellationTokenSource(timeout_ms))
            using (HttpRequestMessage request = new HttpRequestMessage(body == null ? HttpMethod.Get : HttpMethod.Post, new Uri(new Uri(Settings.remote_service_address), path)))
            {
                if (body != null)
                    request.Content = new StringContent(body);
                using (HttpResponseMessage response = remote_client.SendAsync(request, timeout.Token).GetAwaiter().GetResult())
                    return response.EnsureSuccessStatusCode().Content.ReadAsStringAsync().GetAwaiter().GetResult();
            }
        }
    }
}
