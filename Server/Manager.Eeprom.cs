using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using static Server.GlobalVariables;

namespace Server
{
    /// <summary>
    /// Manager: eeprom, extra functions, motors, BIT decoding and factory defaults.
    /// </summary>
    public static partial class Manager
    {
        /// <summary> How long a factory default with reset waits for the restarted robot to answer again. </summary>
        public const int RESTART_TIMEOUT = 15000;

        public static Dictionary<int, string> Get_robot_eeprom_param_names()
        {
            return RobotApi.Names("eeprom_parameter", Connected_robot_type);
        }

        public static Dictionary<int, string> Get_robot_eeprom_string_names()
        {
            return RobotApi.Names("eeprom_string", Connected_robot_type);
        }

        public static Dictionary<int, string> Get_robot_miscellaneous_names()
        {
            return RobotApi.Names("miscellaneous", Connected_robot_type);
        }

        /// <summary> Reads one eeprom parameter from the robot into Eeprom_param_values; -1 when it doesn't answer. </summary>
        public static long Get_robot_eeprom_parameter_value_by_index(short index)
        {
            string[] answer = Robot_request("eeprom_param", index);
            if (answer == null)
                return -1;
            return Eeprom_param_values[index] = long.Parse(answer[2]);
        }

        /// <summary> Writes one eeprom parameter; false when the robot refuses or doesn't answer. </summary>
        public static bool Set_robot_eeprom_param(int index, uint value)
        {
            return Robot_request("eeprom_param_set", index, value) != null;
        }

        /// <summary> Reads one eeprom string from the robot; null when it doesn't answer. </summary>
        public static string Get_robot_eeprom_string_value_by_id(int id)
        {
            return Robot_request("eeprom_string", id)?[2];
        }

        /// <summary> Writes one eeprom string; false when the robot refuses it (e.g. too long) or doesn't answer. </summary>
        public static bool Set_robot_eeprom_string(int id, string value)
        {
            return Robot_request("eeprom_string_set", id, value) != null;
        }

        public static void Robot_extra_function(ExtraFunctionType function)
        {
            Robot_request("extra_function", function);
        }

        /// <summary>
        /// Restarts the robot. It stops answering while it restarts: the keep-alive reports None
        /// and the connection check finds it again.
        /// </summary>
        public static void Robot_reset()
        {
            Robot_request("reset");
        }

        public static void Robot_drive_motors_enable(byte direction_left, byte direction_right, byte pwm_left, byte pwm_right)
        {
            Robot_request("drive_motors", direction_left, direction_right, pwm_left, pwm_right);
        }

        /// <summary> Runs the mow motors; the robot stops them after timeout ms. Zeros stop them. </summary>
        public static void Robot_mow_motors_enable(int timeout, byte pwm_left, byte pwm_right, byte direction_left, byte direction_right)
        {
            Robot_request("mow_motors", timeout, pwm_left, pwm_right, direction_left, direction_right);
        }

        /// <summary> Sends the miscellaneous command of that name (as Get_robot_miscellaneous_names shows it) with its bytes. </summary>
        public static void Robot_miscellaneous(string name, List<byte> parameters)
        {
            KeyValuePair<int, string> command = Get_robot_miscellaneous_names().FirstOrDefault(pair => pair.Value == name);
            if (command.Value == null)
                return;
            Robot_request("miscellaneous", new object[] { command.Key }.Concat(parameters.Cast<object>()).ToArray());
        }

        /// <summary> The names of the BIT tests of a robot type. </summary>
        public static List<string> Get_robot_bits(RobotType robot_type)
        {
            return RobotApi.Elements("bit_test", robot_type).Select(RobotApi.Name).ToList();
        }

        /// <summary> The error messages of the bits set in a BIT test's failure bitmap, lowest bit first. </summary>
        public static List<string> Get_bit_error_messages(string test_name, RobotType robot_type, int failure_bitmap)
        {
            XElement test = RobotApi.Elements("bit_test", robot_type).FirstOrDefault(element => RobotApi.Name(element) == test_name);
            List<string> messages = new List<string>();
            if (test == null)
                return messages;
            for (int bit = 0; bit < 32; bit++)
            {
                if ((failure_bitmap >> bit & 1) == 0)
                    continue;
                XElement error = test.Elements("error").FirstOrDefault(element => (int)element.Attribute("bit") == bit);
                messages.Add(error != null ? (string)error.Attribute("message") : "Unknown error bit " + bit);
            }
            return messages;
        }

        /// <summary>
        /// The robot restores the default of every eeprom parameter in the set (record: kept as a
        /// service operation). With reset, after delay ms for the robot to store them, it restarts
        /// and this returns once it answers again, so that its settings can be read; then a service
        /// default writes back the settings saved for the good burn before it.
        /// </summary>
        public static void Robot_factory_default(FactoryDefaultType factory_default_type, bool record = true, int delay = 500, bool reset = true)
        {
            if (Robot_request("factory_default", factory_default_type) == null)
                return;
            if (record)
                Record_service_operation("Factory default", factory_default_type.ToString());
            if (!reset)
                return;
            Thread.Sleep(delay);
            Robot_reset();
            DateTime deadline = DateTime.UtcNow.AddMilliseconds(RESTART_TIMEOUT);
            while (Robot_request("keep_alive") == null && DateTime.UtcNow < deadline)
                Thread.Sleep(200);
            // After a good burn, the settings saved before it are written back over the service default.
            if (factory_default_type != FactoryDefaultType.Service_default)
                return;
            foreach (KeyValuePair<int, long> saved in burned_eeprom_params ?? new Dictionary<int, long>())
                Set_robot_eeprom_param(saved.Key, (uint)saved.Value);
            burned_eeprom_params = null;
        }
    }
}
