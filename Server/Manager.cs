using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using static Server.GlobalVariables;

namespace Server
{
    /// <summary>
    /// Manager: the robot link: ports, finding the robot, keep-alive, identity and settings (issue: robot link).
    /// </summary>
    public static partial class Manager
    {
        public static void Add_new_device(DeviceType device_type, ConnectionType connection_type)
        {
            throw new NotImplementedException();
        }

        public static void Get_all_ports()
        {
            throw new NotImplementedException();
        }

        public static void Robot_check_connection(bool enable, int interval)
        {
            throw new NotImplementedException();
        }

        public static void Robot_enable_keep_alive(bool enable, int interval)
        {
            throw new NotImplementedException();
        }

        public static void Find_robot(bool enable, string port)
        {
            throw new NotImplementedException();
        }

        public static string Get_com_setting()
        {
            throw new NotImplementedException();
        }

        public static void Close_com_port(bool close)
        {
            throw new NotImplementedException();
        }

        public static void Robot_enable_get_settings()
        {
            throw new NotImplementedException();
        }

        public static RobotInfo Get_robot_info()
        {
            throw new NotImplementedException();
        }

        public static bool Check_robot_validation(string robot_configuration, int software_release_id, int software_test_id, int api_version_id)
        {
            throw new NotImplementedException();
        }

        public static void Catch_exception(Exception exception, string source)
        {
            throw new NotImplementedException();
        }

        public static int Get_robot_api_message_id(string robot_message)
        {
            throw new NotImplementedException();
        }

        public static ServerSettings Get_server_settings()
        {
            throw new NotImplementedException();
        }

        public static DealerInfo Get_dealer_info()
        {
            throw new NotImplementedException();
        }

        public static void Set_dealer_info(DealerDetails detail, string value)
        {
            throw new NotImplementedException();
        }

        public static List<string> Get_enum_as_list(string enum_name)
        {
            throw new NotImplementedException();
        }
    }
}
