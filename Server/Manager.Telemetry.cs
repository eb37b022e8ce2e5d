using Server.Events;
using static Server.GlobalVariables;

namespace Server
{
    /// <summary>
    /// Manager: telemetry and the fake buttons.
    /// </summary>
    public static partial class Manager
    {
        public const int DEFAULT_TELEMETRY_INTERVAL = 1000;

        /// <summary>
        /// Starts the robot's telemetry every interval (-1: the default), or stops it. Each
        /// telemetry message raises TelemetryResponseEvent.
        /// </summary>
        public static void Robot_enable_telemetry(bool enable, int interval = -1)
        {
            Robot_request("telemetry_enable", enable ? 1 : 0, interval > 0 ? interval : DEFAULT_TELEMETRY_INTERVAL);
        }

        /// <summary> Asks the robot for its telemetry once; its answer raises TelemetryResponseEvent. </summary>
        public static void Get_robot_telemetry()
        {
            Robot_request("telemetry");
        }

        /// <summary> Presses a button of the robot as if by hand: button is its index on the Buttons panel. </summary>
        public static void Robot_fake_button_press(byte button)
        {
            Robot_request("fake_button", button);
        }

        static partial void Add_telemetry_stream_handlers()
        {
            Stream_handlers["telemetry"] = On_telemetry;
        }

        /// <summary>
        /// A telemetry message, streamed or answered: its values, in the order of the connected
        /// type's telemetry keys, become the telemetry response and are reported.
        /// </summary>
        private static void On_telemetry(string[] fields)
        {
            Store_response("telemetry", fields);
            Publisher.Instance.Publish(new TelemetryResponseEvent
            {
                Response_info = Response_info,
                Telemetry_data_dictionary = RobotApi.Parameter_dictionary("telemetry", Connected_robot_type),
            });
        }
    }
}
