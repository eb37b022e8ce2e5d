using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using static Server.GlobalVariables;

namespace Server
{
    /// <summary>
    /// Manager: software updates, burning and mainboard replacement.
    /// </summary>
    public static partial class Manager
    {
        public static void Check_for_software_update()
        {
            throw new NotImplementedException();
        }

        public static void Check_for_software_update(string esb)
        {
            throw new NotImplementedException();
        }

        public static List<string> Get_Baud_rate_List()
        {
            throw new NotImplementedException();
        }

        public static void Robot_enable_periodic_communication(bool enable)
        {
            throw new NotImplementedException();
        }

        public static void Save_robot_setting_before_Burning()
        {
            throw new NotImplementedException();
        }

        public static void Robot_burnning(RobotType robot_type, string baud_rate, string path, string port)
        {
            throw new NotImplementedException();
        }

        public static void Wait_for_robot_response()
        {
            throw new NotImplementedException();
        }

        public static void Robot_mainboard_replacement(string robot_serial_number)
        {
            throw new NotImplementedException();
        }
    }
}
