using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using static Server.GlobalVariables;

namespace Server
{
    /// <summary>
    /// Manager: telemetry and the fake buttons.
    /// </summary>
    public static partial class Manager
    {
        public static void Robot_enable_telemetry(bool enable, int interval = -1)
        {
            throw new NotImplementedException();
        }

        public static void Get_robot_telemetry()
        {
            throw new NotImplementedException();
        }

        public static void Robot_fake_button_press(byte button)
        {
            throw new NotImplementedException();
        }
    }
}
