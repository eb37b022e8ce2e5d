/*
 * Checks, against robots connected through Link, eeprom parameters and strings written through the
 * manager, factory default, reset and reconnection, motor telemetry, miscellaneous commands and
 * BIT failure messages. Id turns a name into its id by searching the manager's id-to-name
 * dictionary; Single throws if the name is missing or appears twice. Results are read back from
 * the manager's getters, from Eeprom_param_values, or from what the stub robot records.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Server.Events;
using Xunit;
using static Server.GlobalVariables;

namespace Server.Tests
{
    public class EepromTests
    {
        private static int Id(Dictionary<int, string> names, string name) => names.Single(pair => pair.Value == name).Key;

        [Fact]
        public void An_eeprom_parameter_written_reads_back_beside_its_default()
        {
            Link.Connect(RobotType.RS);
            int id = Id(Manager.Get_robot_eeprom_param_names(), "API_EEPROM_PARAM_ID_MOW_HEIGHT");
            Assert.True(Manager.Set_robot_eeprom_param(id, 77));
            // After the write the manager holds 77, while the lookup with its last argument true
            // still gives the default, 40.
            Assert.Equal(77, Manager.Get_robot_eeprom_parameter_value_by_index((short)id));
            Assert.Equal(40, GlobalFunctions.Get_eeprom_value_by_id(id, Eeprom_param_values, true));
            // Id 99 is expected to be no parameter, so the write is refused.
            Assert.False(Manager.Set_robot_eeprom_param(99, 1));
        }

        [Fact]
        public void An_eeprom_string_is_written_unless_too_long()
        {
            Link.Connect(RobotType.RC);
            int id = Id(Manager.Get_robot_eeprom_string_names(), "API_EEPROM_STRING_ID_DEALER_NAME");
            // The pipe in the value checks that it survives the round trip unchanged.
            Assert.True(Manager.Set_robot_eeprom_string(id, "Garden | Co"));
            Assert.Equal("Garden | Co", Manager.Get_robot_eeprom_string_value_by_id(id));
            // 33 characters exceed the string's limit; the refused write must leave the old value
            // in place.
            Assert.False(Manager.Set_robot_eeprom_string(id, new string('x', 33)));
            Assert.Equal("Garden | Co", Manager.Get_robot_eeprom_string_value_by_id(id));
        }

        [Fact]
        public void A_factory_default_restores_its_set_only()
        {
            var robot = Link.Connect(RobotType.RS);
            // A short restart keeps the factory default's wait small.
            robot.Restart_ms = 500;
            robot.Eeprom_params[2] = 70;  // in the Setting set
            robot.Eeprom_params[1] = 80;  // not in it
            Manager.Save_robot_setting_before_Burning();  // a burn that is then cancelled
            Manager.Robot_factory_default(FactoryDefaultType.Setting, true, 500, true);
            Manager.Robot_enable_get_settings();
            // Parameter 2 returns to its default 40, while parameter 1, outside the Setting set,
            // keeps 80 despite the settings saved before.
            Assert.Equal(40, Eeprom_param_values[2]);
            Assert.Equal(80, Eeprom_param_values[1]);
        }

        [Fact]
        public async Task A_reset_robot_is_lost_then_found_again()
        {
            // Reset only once the connect has read the robot's strings: reads still running hold
            // the link through the restart, so no keep-alive misses twice. The test ends once the
            // connection check's new connect has read them too, leaving no connect running.
            var strings_read = Link.Wait_for<EepromStringResponseEvent>();
            Link.Connect(RobotType.RX);
            await strings_read;
            Manager.Robot_enable_keep_alive(true, 200);
            Manager.Robot_check_connection(true, 300);
            var lost = Link.Wait_for<ConnectedRobotChangeEvent>(e => e.Robot_type == RobotType.None);
            // Both waits start before the reset; finding the robot again may take up to 15 s and
            // the second string read up to 20 s.
            var found = Link.Wait_for<ConnectedRobotChangeEvent>(e => e.Robot_type == RobotType.RX, 15000);
            var strings_read_again = Link.Wait_for<EepromStringResponseEvent>(null, 20000);
            Manager.Robot_reset();
            await lost;
            await found;
            await strings_read_again;
            // Keep-alive and the connection check are turned off so that neither keeps running
            // into later tests.
            Manager.Robot_enable_keep_alive(false, -1);
            Manager.Robot_check_connection(false, -1);
        }

        [Fact]
        public async Task The_motors_values_show_in_telemetry_and_stop_with_zeros()
        {
            Link.Connect(RobotType.RS);
            string[] keys = { "drive_left_direction", "drive_right_direction", "drive_left_pwm", "drive_right_pwm",
                "mow_left_pwm", "mow_right_pwm", "mow_left_direction", "mow_right_direction" };
            async Task<double[]> Telemetry()
            {
                var telemetry = Link.Wait_for<TelemetryResponseEvent>();
                Manager.Get_robot_telemetry();
                var e = await telemetry;
                // Telemetry values sit in the response's third section, at the indexes given by
                // Telemetry_data_dictionary.
                return keys.Select(key => e.Response_info[2].api_parameters[e.Telemetry_data_dictionary[key]].parameter).ToArray();
            }
            Manager.Robot_drive_motors_enable(1, 0, 200, 100);
            Manager.Robot_mow_motors_enable(32000, 10, 20, 1, 0);
            // Expected values follow the order of keys: drive directions 1 and 0, drive pwm 200
            // and 100, mow pwm 10 and 20, mow directions 1 and 0. The 32000 passed in has no key
            // here.
            Assert.Equal(new double[] { 1, 0, 200, 100, 10, 20, 1, 0 }, await Telemetry());
            Manager.Robot_drive_motors_enable(0, 0, 0, 0);
            Manager.Robot_mow_motors_enable(0, 0, 0, 0, 0);
            Assert.All(await Telemetry(), value => Assert.Equal(0, value));
        }

        [Fact]
        public void Miscellaneous_commands_and_extra_functions_reach_the_robot()
        {
            var robot = Link.Connect(RobotType.RC);
            // RC's list of miscellaneous commands is expected to lack the GPS cold start.
            Assert.DoesNotContain("API_MISC_ID_GPS_COLD_START", Manager.Get_robot_miscellaneous_names().Values);
            Manager.Robot_miscellaneous("API_MISC_ID_LEDS_TEST", new List<byte> { 1, 255 });
            // The LEDs test arrives as id 1, with its bytes unchanged.
            Assert.Equal(1, robot.Miscellaneous_received.Single().id);
            Assert.Equal(new byte[] { 1, 255 }, robot.Miscellaneous_received.Single().bytes);
            Manager.Robot_extra_function(ExtraFunctionType.EnableFinalTest);
            Assert.Contains(ExtraFunctionType.EnableFinalTest, robot.Extra_functions);
        }

        [Fact]
        public void A_failure_bitmap_gives_the_messages_of_its_set_bits()
        {
            Assert.Contains("BIT_MOW_MOTORS", Manager.Get_robot_bits(RobotType.RS));
            Assert.DoesNotContain("BIT_MOW_MOTORS", Manager.Get_robot_bits(RobotType.RC));
            // 0b101 sets bits 0 and 2. For the two drive motors (n = 2), the stub's Motors_test
            // puts motor 0's no-current failure at bit 0 and its over-limit failure at n + 0 = 2,
            // which gives the two left-motor messages.
            Assert.Equal(new[] { "Left drive motor draws no current", "Left drive motor over current" },
                Manager.Get_bit_error_messages("BIT_DRIVE_MOTORS", RobotType.RS, 0b101));
            // Bit 7 has no message for RX, so it is named by its number.
            Assert.Equal(new[] { "Unknown error bit 7" }, Manager.Get_bit_error_messages("BIT_DRIVE_MOTORS", RobotType.RX, 0x80));
            // RC has no BIT_MOW_MOTORS test, so any bitmap gives no messages.
            Assert.Empty(Manager.Get_bit_error_messages("BIT_MOW_MOTORS", RobotType.RC, 1));
        }
    }
}
