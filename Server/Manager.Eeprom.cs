using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using static Server.GlobalVariables;

namespace Server
{
    /// <summary>
    /// Manager: eeprom, extra functions, motors, BIT decoding and factory defaults.
    /// </summary>
    public static partial class Manager
    {
        public static Dictionary<int, string> Get_robot_eeprom_param_names()
        {
            throw new NotImplementedException();
        }

        public static Dictionary<int, string> Get_robot_eeprom_string_names()
        {
            throw new NotImplementedException();
        }

        public static Dictionary<int, string> Get_robot_miscellaneous_names()
        {
            throw new NotImplementedException();
        }

        public static long Get_robot_eeprom_parameter_value_by_index(short index)
        {
            throw new NotImplementedException();
        }

        public static bool Set_robot_eeprom_param(int index, uint value)
        {
            throw new NotImplementedException();
        }

        public static string Get_robot_eeprom_string_value_by_id(int id)
        {
            throw new NotImplementedException();
        }

        public static bool Set_robot_eeprom_string(int id, string value)
        {
            throw new NotImplementedException();
        }

        public static void Robot_extra_function(ExtraFunctionType function)
        {
            throw new NotImplementedException();
        }

        public static void Robot_reset()
        {
            throw new NotImplementedException();
        }

        public static void Robot_drive_motors_enable(byte direction_left, byte direction_right, byte pwm_left, byte pwm_right)
        {
            throw new NotImplementedException();
        }

        public static void Robot_mow_motors_enable(int timeout, byte pwm_left, byte pwm_right, byte direction_left, byte direction_right)
        {
            throw new NotImplementedException();
        }

        public static void Robot_miscellaneous(string name, List<byte> parameters)
        {
            throw new NotImplementedException();
        }

        public static List<string> Get_robot_bits(RobotType robot_type)
        {
            throw new NotImplementedException();
        }

        public static List<string> Get_bit_error_messages(string test_name, RobotType robot_type, int failure_bitmap)
        {
            throw new NotImplementedException();
        }

        public static void Robot_factory_default(FactoryDefaultType factory_default_type, bool record = true, int delay = 500, bool reset = true)
        {
            throw new NotImplementedException();
        }
    }
}
