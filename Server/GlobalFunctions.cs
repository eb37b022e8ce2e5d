using System;
using System.Collections.Generic;
using System.Globalization;

namespace Server
{
    /// <summary>
    /// Turns the robot's raw values into the text the panels show. The robot sends whole numbers:
    /// millivolts, milliamps, degrees Celsius, pwm 0-255, rpm, mAh, tenths of a degree of
    /// angle, centimetres, and state codes.
    /// </summary>
    public static class GlobalFunctions
    {
        private static string Format(double value, string format, string unit)
        {
            return value.ToString(format, CultureInfo.InvariantCulture) + " " + unit;
        }

        /// <summary> Millivolts to volts: 12345 gives "12.35 V". </summary>
        public static string Convert_robot_voltage_to_string(double millivolts)
        {
            return Format(millivolts / 1000, "0.00", "V");
        }

        /// <summary> Milliamps to amps: 1500 gives "1.50 A". </summary>
        public static string Convert_robot_current_to_string(double milliamps)
        {
            return Format(milliamps / 1000, "0.00", "A");
        }

        /// <summary> Degrees Celsius: 25 gives "25 °C" (the Temperatures panel's limit is 100). </summary>
        public static string Convert_robot_temperature_to_string(double celsius)
        {
            return Format(celsius, "0", "°C");
        }

        /// <summary> Pwm 0-255 to a share of full power: 255 gives "100 %". </summary>
        public static string Convert_robot_pwm_to_string(double pwm)
        {
            return Format(Math.Round(pwm * 100 / 255), "0", "%");
        }

        public static string Convert_robot_speed_to_string(double rpm)
        {
            return Format(rpm, "0", "RPM");
        }

        /// <summary> A capacity the robot counts in 1/divisor Ah: 2500 with divisor 1000 gives "2.50 Ah". </summary>
        public static string Convert_robot_capacity_to_string(double capacity, int divisor)
        {
            return Format(capacity / divisor, "0.00", "Ah");
        }

        /// <summary> Tenths of a degree: 125 gives "12.5°". </summary>
        public static string Convert_robot_angle_to_string(double tenths_degree)
        {
            return (tenths_degree / 10).ToString("0.0", CultureInfo.InvariantCulture) + "°";
        }

        /// <summary> Centimetres to metres: 1234 gives "12.34 m". </summary>
        public static string Convert_robot_distance_to_string(double centimetres)
        {
            return Format(centimetres / 100, "0.00", "m");
        }

        private static string State_name(double code, params string[] names)
        {
            int index = (int)code;
            return index >= 0 && index < names.Length && code == index ? names[index] : "Unknown";
        }

        public static string Convert_robot_drive_direction_to_string(double direction)
        {
            return State_name(direction, "Forward", "Backward");
        }

        public static string Convert_robot_mow_direction_to_string(double direction)
        {
            return State_name(direction, "Clockwise", "Counterclockwise");
        }

        public static string Convert_robot_charge_source_to_string(double source)
        {
            return State_name(source, "None", "Charging station", "Power supply");
        }

        public static string Convert_robot_Handle_state_to_string(double state)
        {
            return State_name(state, "Closed", "Open");
        }

        public static string Convert_robot_tilt_state_to_string(double state)
        {
            return State_name(state, "Level", "Tilted", "Upside down");
        }

        public static string Convert_robot_bumper_state_to_string(double state)
        {
            return State_name(state, "Released", "Pressed");
        }

        /// <summary> Wire_state holds one bit a side (bit 0 left, bit 1 right): set when that side hears the wire. </summary>
        public static string Convert_robot_wire_state_to_string(double wire_state, int side)
        {
            return (((int)wire_state >> side) & 1) == 1 ? "Signal" : "No signal";
        }

        /// <summary> A release id major*1000+minor: 12034 with prefix "v" gives "v12.034". </summary>
        public static string Convert_robot_software_release_id_to_string(double release_id, string prefix)
        {
            int id = (int)release_id;
            return prefix + (id / 1000) + "." + (id % 1000).ToString("000");
        }

        /// <summary> The model id: the robot type it names, else the number. </summary>
        public static string Convert_robot_model_id_to_string(double model_id)
        {
            return Enum.IsDefined(typeof(GlobalVariables.RobotType), (int)model_id) && model_id != 0
                ? ((GlobalVariables.RobotType)(int)model_id).ToString()
                : ((int)model_id).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The value of an eeprom parameter: its default from the robot API data when get_default
        /// is set, else the value in the given table (0 when it has none).
        /// </summary>
        public static long Get_eeprom_value_by_id(int id, Dictionary<int, long> values, bool get_default)
        {
            if (get_default)
                return RobotApi.Eeprom_default(Manager.Connected_robot_type, id);
            return values != null && values.TryGetValue(id, out long value) ? value : 0;
        }
    }
}
