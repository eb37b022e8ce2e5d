using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using static Server.GlobalVariables;

namespace Server
{
    /// <summary>
    /// Manager: the robot's operation log and lawn options.
    /// </summary>
    public static partial class Manager
    {
        public static void Get_operation_log_data()
        {
            throw new NotImplementedException();
        }

        public static void Erase_operation_log_data()
        {
            throw new NotImplementedException();
        }

        public static void Erase_battery_run_time_log_data()
        {
            throw new NotImplementedException();
        }

        public static void Get_lawn_options_data()
        {
            throw new NotImplementedException();
        }

        public static bool Send_lawn_options_data(LawnOptionsInfo lawn_options_info)
        {
            throw new NotImplementedException();
        }

        public static bool Send_lawn_options_data(LawnOptionsAlternativeInfo lawn_options_alternative_info)
        {
            throw new NotImplementedException();
        }
    }
}
