using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using static Server.GlobalVariables;

namespace Server
{
    /// <summary>
    /// Manager: analog data and the robot's debug output.
    /// </summary>
    public static partial class Manager
    {
        public static void Robot_enable_analog_data(bool enable)
        {
            throw new NotImplementedException();
        }

        public static void Robot_debug_enable(bool enable)
        {
            throw new NotImplementedException();
        }

        public static void Set_robot_debug_misc_bitmap(uint bitmap)
        {
            throw new NotImplementedException();
        }

        public static List<DebugInfoType> Get_robot_gebug_setting(DebugTypes debug_type)
        {
            throw new NotImplementedException();
        }

        public static void Set_robot_gebug_parameter_visibility(DebugTypes debug_type, string parameter_name, bool visible)
        {
            throw new NotImplementedException();
        }
    }
}
