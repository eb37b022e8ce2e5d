// Stand-in for the robot's telemetry (part of the robot stand-in, see Robot.cs): the telemetry
// message, streamed or asked once, with the keys of the robot's type in the API data's order; the
// fake button presses it then reports in robot_buttons; reading one eeprom string.
using System;
using System.Collections.Generic;
using System.Linq;
using Server;
using static Server.GlobalVariables;

namespace Robot
{
    public partial class Robot
    {
        /// <summary> How long a fake press shows in robot_buttons. </summary>
        public const int FAKE_PRESS_MS = 2000;

        /// <summary>
        /// The robot's readings by telemetry key, in the raw units Server expects (mV, mA, °C, tenths
        /// of a degree, pwm 0-255, state codes). Other parts set them (e.g. a motor's
        /// "drive_left_pwm" and "drive_left_direction"; lock the table while writing). Each motor's
        /// speed, current and odometer follow its pwm; the analog readings vary a little each message.
        /// </summary>
        public Dictionary<string, double> Telemetry_values = new Dictionary<string, double>
        {
            ["hardware_version_id"] = 2,
            ["battery_state"] = 3, ["battery_current"] = 1450,
            ["battery_capacity_max"] = 50, ["battery_capacity"] = 3800, ["battery_capacity_charge"] = 12,
            ["battery_cell_1_voltage"] = 3702, ["battery_cell_2_voltage"] = 3698, ["battery_cell_3_voltage"] = 3710, ["battery_cell_4_voltage"] = 3695,
            ["battery_cell_5_voltage"] = 3705, ["battery_cell_6_voltage"] = 3700, ["battery_cell_7_voltage"] = 3690, ["battery_cell_8_voltage"] = 3707,
            ["mow_left_odometer_ticks"] = 152340, ["mow_right_odometer_ticks"] = 151980, ["mow_odometer_ticks"] = 152340,
            ["robot_heading_direction"] = 1275, ["robot_drive_distance"] = 1234560,
            ["drive_left_odometer_ticks"] = 88210, ["drive_right_odometer_ticks"] = 88170,
            ["humidity_reading"] = 38,
            ["charge_voltage"] = 30200, ["charge_current"] = 1500, ["charge_pwm"] = 128, ["charge_stage"] = 2,
            ["charge_source"] = 1, ["charge_battery_cell_voltage_balance"] = 1,
            ["mainboard_temperature"] = 41, ["battery_temperature"] = 32,
            ["mow_left_temperature"] = 38, ["mow_right_temperature"] = 37, ["mow_temperature"] = 38,
            ["Wire_state"] = 3,
            ["wire_left_amplitude"] = 820, ["wire_right_amplitude"] = 790, ["wire_left_linear_amplitude"] = 410, ["wire_right_linear_amplitude"] = 395,
            ["wire_left_relative_amplitude"] = 96, ["wire_right_relative_amplitude"] = 93, ["wire_left_in_out_count"] = 12, ["wire_right_in_out_count"] = 12,
            ["wire_left_frequency_magnitude"] = 1530, ["wire_right_frequency_magnitude"] = 1490,
            ["wire_left_double_frequency_magnitude"] = 210, ["wire_right_double_frequency_magnitude"] = 205,
            ["wire_left_phase_shift"] = 90, ["wire_right_phase_shift"] = 88,
            ["wire_gain_left"] = 50, ["wire_gain_right"] = 50, ["wire_left_gain"] = 50, ["wire_right_gain"] = 50,
            ["wire_left_agc_voltage"] = 1650, ["wire_right_agc_voltage"] = 1630,
            ["accelerometer_x_reading"] = 15, ["accelerometer_y_reading"] = -22, ["accelerometer_z_reading"] = 1002,
            ["tilt_angle_vertical"] = 12, ["tilt_angle_horizontal"] = -8,
            ["handle_reading"] = 35,
            ["front_wheel_dropoff_reading"] = 300, ["front_wheel_odometer_ticks"] = 45210,
            ["system_switch_on_off"] = 1, ["system_switch_voltage"] = 29450,
            ["bumper_left_reading"] = 512, ["bumper_right_reading"] = 498,
        };

        /// <summary> The robot_buttons bit of each fake button index, as the Buttons panel numbers them. </summary>
        private static readonly Dictionary<RobotType, int[]> fake_button_bits = new Dictionary<RobotType, int[]>
        {
            [RobotType.RS] = new[] { 1, 8, 4, 2 },          // go, cancel, up, down
            [RobotType.RC] = new[] { 1, 2, 4, 8, 16, 32 },  // ok, left, right, stop, settings, home
            [RobotType.RX] = new[] { 1, 2 },                // go, stop
        };

        private static readonly string[] motors = { "drive_left", "drive_right", "mow_left", "mow_right", "mow" };
        private static readonly string[] varying = { "_voltage", "_current", "_temperature", "_reading", "_amplitude", "_magnitude", "_phase_shift", "_speed" };
        private readonly Random telemetry_random = new Random();
        private int fake_button_bit;
        private DateTime fake_button_until;

        partial void Register_telemetry()
        {
            commands["telemetry_enable"] = request => Enable_stream(request, "telemetry", int.Parse(request[2]), Telemetry);
            commands["telemetry"] = _ => Telemetry();
            commands["fake_button"] = request =>
            {
                int index = int.Parse(request[1]);
                if (!fake_button_bits.TryGetValue(Type, out int[] bits) || index >= bits.Length)
                    throw new RefusedException("no button " + index);
                lock (Telemetry_values)
                {
                    fake_button_bit = bits[index];
                    fake_button_until = DateTime.UtcNow.AddMilliseconds(FAKE_PRESS_MS);
                }
                return new object[] { index };
            };
            commands["eeprom_string"] = request =>
            {
                int id = int.Parse(request[1]);
                if (!Eeprom_strings.TryGetValue(id, out string text))
                    throw new RefusedException("no eeprom string " + id);
                return new object[] { id, text };
            };
        }

        /// <summary> One telemetry message: the robot's readings now, in the order of its type's keys. </summary>
        private object[] Telemetry()
        {
            lock (Telemetry_values)
            {
                Dictionary<string, double> values = Telemetry_values;
                foreach (string motor in motors)
                {
                    double pwm = values.GetValueOrDefault(motor + "_pwm");
                    bool mow = motor.StartsWith("mow");
                    values[motor + "_speed"] = Math.Round(pwm * (mow ? 12 : 0.2));
                    values[motor + "_current"] = Math.Round(pwm * (mow ? 8 : 6));
                    values[motor + "_odometer_ticks"] = values.GetValueOrDefault(motor + "_odometer_ticks") + values[motor + "_speed"];
                }
                double drive_speed = (values["drive_left_speed"] + values["drive_right_speed"]) / 2;
                values["robot_drive_distance"] += drive_speed;
                values["front_wheel_odometer_ticks"] += drive_speed;

                Dictionary<string, double> reading = values.ToDictionary(pair => pair.Key, pair => Varied(pair.Key, pair.Value));
                double battery = 0;
                for (int cell = 1; cell <= 8; cell++)
                    reading[$"battery_cell_{cell}_absolute_voltage"] = battery += reading[$"battery_cell_{cell}_voltage"];
                reading["battery_voltage"] = battery;
                reading["model_id"] = (int)Type;
                reading["software_version_id"] = Software_release_id;
                reading["software_version_test_id"] = Software_test_id == 0 ? 255 : Software_test_id;   // 255: none
                reading["robot_buttons"] = (int)values.GetValueOrDefault("robot_buttons") | (DateTime.UtcNow < fake_button_until ? fake_button_bit : 0);
                DateTime now = DateTime.Now;
                reading["get_robot_current_date"] = (now.Date - new DateTime(2000, 1, 1)).Days;
                reading["get_robot_current_rtc_time"] = (int)now.TimeOfDay.TotalSeconds;
                return RobotApi.Parameters("telemetry", Type).Select(key => (object)reading.GetValueOrDefault(key)).ToArray();
            }
        }

        /// <summary> An analog reading with its small variation (about 1 %, at least 2 units); others as they are. </summary>
        private double Varied(string key, double value)
        {
            if (value == 0 || !(varying.Any(key.EndsWith) || key.StartsWith("tilt_angle")))
                return value;
            return Math.Round(value + (telemetry_random.NextDouble() * 2 - 1) * Math.Max(2, Math.Abs(value) * 0.01));
        }
    }
}
