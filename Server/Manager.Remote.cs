using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using static Server.GlobalVariables;

namespace Server
{
    /// <summary>
    /// Manager: remote access.
    /// </summary>
    public static partial class Manager
    {
        public static void Remote_access(bool open, string robot_serial_number, string station_name)
        {
            throw new NotImplementedException();
        }

        public static void Set_incoming_timer_interval(int http_server_type, int get_configuration_waiting_time, int http_pull_data_interval)
        {
            throw new NotImplementedException();
        }
    }
}
