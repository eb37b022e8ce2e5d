using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Server.Events;
using Xunit;
using static Server.GlobalVariables;

namespace Server.Tests
{
    public class TelemetryTests
    {
        /// <summary>
        /// Each template is expanded twice, with {0} as left and then right. For example,
        /// "wire_{0}_gain" gives wire_left_gain and wire_right_gain.
        /// </summary>
        private static string[] Sides(params string[] names) => names.SelectMany(name => new[] { string.Format(name, "left"), string.Format(name, "right") }).ToArray();

        /// <summary>
        /// These are the per-motor key suffixes. Drive motors are built for both sides, as
        /// drive_left_pwm and drive_right_pwm.
        /// </summary>
        private static readonly string[] motor = { "_direction", "_pwm", "_current", "_speed", "_odometer_ticks", "_overcurrent" };

        // The telemetry keys the System view panels (src/View_Models) read, by robot type.
        private static readonly string[] every_type = new[]
        {
            "model_id", "software_version_id", "software_version_test_id", "hardware_version_id",
            "battery_voltage", "battery_state", "charge_voltage", "charge_pwm", "charge_stage", "charge_current",
            "mainboard_temperature", "ds_ir_detect_front", "ds_ir_detect_rear", "robot_buttons", "Wire_state",
            "accelerometer_x_reading", "accelerometer_y_reading", "accelerometer_z_reading", "tilt_state",
            "tilt_angle_vertical", "tilt_angle_horizontal", "slope_state", "system_switch_on_off", "system_switch_voltage",
            "bumper_state", "robot_heading_direction", "robot_drive_distance",
        }.Concat(Sides(motor.Select(key => "drive_{0}" + key).ToArray()))
         .Concat(Sides("wire_{0}_linear_amplitude", "wire_{0}_amplitude", "wire_{0}_in_out_count", "wire_{0}_frequency_magnitude",
             "wire_{0}_double_frequency_magnitude", "wire_{0}_phase_shift")).ToArray();

        /// <summary>
        /// rs_and_rc adds 16 battery cell keys, a voltage and an absolute voltage for each of cells
        /// 1 to 8.
        /// </summary>
        private static readonly string[] rs_and_rc = new[]
        {
            "battery_capacity_max", "battery_capacity", "battery_current", "battery_capacity_charge", "charge_source",
            "charge_battery_cell_voltage_balance", "battery_temperature", "humidity_reading", "wire_gain_left", "wire_gain_right",
            "front_wheel_dropoff_state", "front_wheel_dropoff_reading", "front_wheel_odometer_ticks",
        }.Concat(Sides("wire_{0}_relative_amplitude"))
         .Concat(Enumerable.Range(1, 8).SelectMany(cell => new[] { $"battery_cell_{cell}_voltage", $"battery_cell_{cell}_absolute_voltage" })).ToArray();

        /// <summary>
        /// An RS robot has mow motors on both sides, plus their temperatures, bumper readings and
        /// the handle keys. An RC robot has one mow motor, with names such as mow_direction. RX
        /// adds its own keys and does not use rs_and_rc.
        /// </summary>
        private static readonly Dictionary<RobotType, string[]> panel_keys = new Dictionary<RobotType, string[]>
        {
            [RobotType.RS] = every_type.Concat(rs_and_rc).Concat(Sides(motor.Select(key => "mow_{0}" + key).ToArray()))
                .Concat(Sides("mow_{0}_temperature", "bumper_{0}_reading")).Concat(new[] { "handle_state", "handle_reading" }).ToArray(),
            [RobotType.RC] = every_type.Concat(rs_and_rc).Concat(motor.Select(key => "mow" + key)).Append("mow_temperature").ToArray(),
            [RobotType.RX] = every_type.Concat(new[] { "mow_pwm", "mow_current", "mow_overcurrent", "get_robot_current_date",
                "get_robot_current_rtc_time", "wire_left_agc_voltage", "wire_right_agc_voltage", "wire_left_gain", "wire_right_gain" }).ToArray(),
        };

        [Theory]
        [InlineData(RobotType.RS)]
        [InlineData(RobotType.RC)]
        [InlineData(RobotType.RX)]
        public async Task A_telemetry_message_carries_every_key_the_panels_read(RobotType robot_type)
        {
            Link.Connect(robot_type);
            var telemetry = Link.Wait_for<TelemetryResponseEvent>();
            Manager.Robot_enable_telemetry(true, 200);
            TelemetryResponseEvent message = await telemetry;
            Manager.Robot_enable_telemetry(false);
            // The values come from the response entry under the telemetry message id. Each key's
            // index must be within that list, and the key's name is the assertion message when one
            // is missing.
            var values = message.Response_info[Manager.Get_robot_api_message_id("telemetry")].api_parameters;
            foreach (string key in panel_keys[robot_type])
                Assert.True(message.Telemetry_data_dictionary.TryGetValue(key, out int index) && index < values.Count, key);
            // model_id carries the robot type's own numeric value.
            Assert.Equal((int)robot_type, values[message.Telemetry_data_dictionary["model_id"]].parameter);
        }

        [Fact]
        public async Task Telemetry_stops_when_disabled_and_Get_robot_telemetry_asks_once()
        {
            Link.Connect(RobotType.RS);
            var first = Link.Wait_for<TelemetryResponseEvent>();
            Manager.Robot_enable_telemetry(true, 100);
            await first;
            Manager.Robot_enable_telemetry(false);
            // The pause lets messages already sent arrive before the counter is attached. After
            // that, 500 ms with no message shows that telemetry has stopped.
            Thread.Sleep(200);
            int count = 0;
            // Events come from another thread, so the counter uses Interlocked.
            EventHandler<BaseEventArgs> counter = (sender, e) => { if (e is TelemetryResponseEvent) Interlocked.Increment(ref count); };
            Publisher.Instance.Raise_custom_event += counter;
            Thread.Sleep(500);
            Assert.Equal(0, count);
            Manager.Get_robot_telemetry();
            Thread.Sleep(300);
            Publisher.Instance.Raise_custom_event -= counter;
            // A single Get_robot_telemetry call gives exactly one message.
            Assert.Equal(1, count);
        }

        [Fact]
        public async Task A_fake_button_press_shows_in_robot_buttons()
        {
            Link.Connect(RobotType.RS);
            var pressed = Link.Wait_for<TelemetryResponseEvent>();
            // The press is sent before the telemetry request, so the reply shows the button.
            Manager.Robot_fake_button_press((byte)FakeButtons.FakeButtonCancel);
            Manager.Get_robot_telemetry();
            TelemetryResponseEvent message = await pressed;
            double buttons = message.Response_info[Manager.Get_robot_api_message_id("telemetry")].api_parameters[message.Telemetry_data_dictionary["robot_buttons"]].parameter;
            Assert.Equal(8, (int)buttons);   // the Buttons panel's RS cancel bit
        }

        [Fact]
        public async Task Connecting_reports_the_eeprom_strings()
        {
            // The robot is started without Link.Connect, so the string event raised while
            // connecting can still be caught by the wait set up next.
            Robot.Robot robot = Link.Start_robot(RobotType.RC);
            robot.Eeprom_strings[1] = "MB-7781";
            var strings = Link.Wait_for<EepromStringResponseEvent>();
            Manager.Find_robot(true, Link.Pc_port);
            EepromStringResponseEvent message = await strings;
            var values = message.Response_info[9].api_parameters;
            Assert.Equal(robot.Serial_number, values[message.Eeprom_string_dictionary["API_EEPROM_STRING_ID_ROBOT_SERIAL_NUMBER"]].parameter_string);
            Assert.Equal("MB-7781", values[message.Eeprom_string_dictionary["API_EEPROM_STRING_ID_MAINBOARD_SERIAL_NUMBER"]].parameter_string);
            Assert.Equal(robot.Eeprom_strings[2], values[message.Eeprom_string_dictionary["API_EEPROM_STRING_ID_MAINBOARD_VERSION_NAME"]].parameter_string);
        }
    }
}
