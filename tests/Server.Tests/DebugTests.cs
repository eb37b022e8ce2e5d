/*
 * Exercises the analog-data and debug streams of robots connected through Link: which values
 * arrive, which debug groups the misc bitmap selects, and which parameters are flagged visible. It
 * also checks that disabling a stream stops its events. Collect gathers every event of one type
 * raised within a time window, while Link.Wait_for catches the first event after a call. Waits are
 * multiples of the stub robot's ANALOG_DATA_INTERVAL and DEBUG_INTERVAL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Server.Events;
using Xunit;
using static Server.GlobalVariables;

namespace Server.Tests
{
    public class DebugTests
    {
        /// <summary>
        /// Shared by RS and RC; the trailing space lets each type's own keys be appended directly.
        /// </summary>
        private const string Rs_and_rc_keys = "battery_cell_1_voltage battery_cell_1_2_voltage battery_cell_1_3_voltage battery_cell_1_4_voltage battery_cell_1_5_voltage battery_cell_1_6_voltage battery_cell_1_7_voltage battery_cell_1_8_voltage battery_high_current battery_low_current battery_temperature front_wheel_dropoff front_wheel_odometer drive_right_current drive_left_current system_switch_voltage humidity charge_voltage ";

        /// <summary> The keys AnalogReadingViewModel reads for each robot type, beside the three common ones. </summary>
        private static readonly Dictionary<RobotType, string> View_model_keys = new Dictionary<RobotType, string>
        {
            [RobotType.RS] = Rs_and_rc_keys + "mow_right_current mow_left_current mow_right_temperature mow_left_temperature multiplexer_4 multiplexer_5 handle_state bumper_left bumper_right",
            [RobotType.RC] = Rs_and_rc_keys + "mow_current mow_temperature drive_motor_left_version drive_motor_right_version robot_button_stop_disconnect robot_button_setting",
            [RobotType.RX] = "battery_volt system_current_low mow_motor_current drive_motor_2_current drive_motor_1_current charge_volt charge_current lift robot_button_stop wire_gain system_disable_device",
        };

        /// <summary> The events of type T raised during the next ms milliseconds. </summary>
        private static async Task<List<T>> Collect<T>(int ms) where T : BaseEventArgs
        {
            var found = new List<T>();
            // The lock guards the list, since the handler can run on threads other than the
            // test's.
            EventHandler<BaseEventArgs> handler = (sender, e) => { if (e is T wanted) lock (found) found.Add(wanted); };
            Publisher.Instance.Raise_custom_event += handler;
            await Task.Delay(ms);
            Publisher.Instance.Raise_custom_event -= handler;
            return found;
        }

        [Fact]
        public async Task Analog_data_carries_every_key_the_view_model_reads_for_each_robot_type_until_disabled()
        {
            foreach (var (robot_type, keys) in View_model_keys)
            {
                var robot = Link.Connect(robot_type);
                // Each key gets a distinct value i + 0.5; for example the third key,
                // wire_amplitude, gets 2.5. A key mapped to the wrong slot of the response then
                // shows up as a wrong number.
                string[] names = ("mainboard_temperature mainboard_version wire_amplitude " + keys).Split(' ');
                for (int i = 0; i < names.Length; i++)
                    robot.Analog_readings[names[i]] = i + 0.5;
                var analog = Link.Wait_for<AnalogDataResponseEvent>();
                Manager.Robot_enable_analog_data(true);
                var response = await analog;
                // Analog_data_dictionary gives each key's index among the parameters of the
                // response's second section.
                for (int i = 0; i < names.Length; i++)
                    Assert.Equal(i + 0.5, response.Response_info[1].api_parameters[response.Analog_data_dictionary[names[i]]].parameter);

                Manager.Robot_enable_analog_data(false);
                // The 100 ms pause lets events already under way arrive before the empty window of
                // three intervals starts.
                await Task.Delay(100);
                Assert.Empty(await Collect<AnalogDataResponseEvent>(3 * Robot.Robot.ANALOG_DATA_INTERVAL));
            }
        }

        [Fact]
        public async Task The_debug_bitmap_decides_which_groups_arrive_the_robot_keeps_it_and_disabling_stops_them()
        {
            Link.Connect(RobotType.RS);
            // Bit 3 alone is expected to select only the Drive group.
            Manager.Set_robot_debug_misc_bitmap(1u << 3);
            Manager.Robot_debug_enable(true);
            var groups = (await Collect<DebugEvent>(10 * Robot.Robot.DEBUG_INTERVAL)).Select(e => e.Debug_smart_data.Debug_gruop_name).ToList();
            Assert.NotEmpty(groups);
            Assert.All(groups, name => Assert.Equal(Manager.Get_robot_gebug_setting(DebugTypes.Drive).Single().Debug_gruop_name, name));

            Manager.Set_robot_debug_misc_bitmap(1u << 4 | 1u << 7);
            // Waiting two intervals lets events sent under the old bitmap pass before collecting;
            // bits 4 and 7 should then give only Mow and Tilt.
            await Task.Delay(2 * Robot.Robot.DEBUG_INTERVAL);
            var events = await Collect<DebugEvent>(10 * Robot.Robot.DEBUG_INTERVAL);
            Assert.Equal(new[] { "Mow", "Tilt" }, events.Select(e => e.Debug_smart_data.Debug_gruop_name).Distinct().OrderBy(name => name));

            Manager.Robot_debug_enable(false);
            await Task.Delay(100);
            Assert.Empty(await Collect<DebugEvent>(5 * Robot.Robot.DEBUG_INTERVAL));

            // A new robot search reads the eeprom back. It should show that the robot kept the
            // last bitmap, 1 << 4 | 1 << 7 = 144, after debug was disabled.
            var reported = Link.Wait_for<EepromParameterResponseEvent>();
            Manager.Find_robot(true, Link.Pc_port);
            Assert.Equal("API_EEPROM_PARAM_ID_DEBUG_MISC_BITMAP", (await reported).Param_name);
            Assert.Equal(1 << 4 | 1 << 7, (await reported).Param_value);
        }

        [Fact]
        public async Task Only_the_parameters_made_visible_arrive_with_Show_param()
        {
            var robot = Link.Connect(RobotType.RC);
            // The MiscDebugType groups are expected to match the enum's names, in the same order.
            Assert.Equal(Manager.Get_enum_as_list("MiscDebugType"), Manager.Get_robot_gebug_setting(DebugTypes.MiscDebugType).Select(group => group.Debug_gruop_name));
            var wire = Manager.Get_robot_gebug_setting(DebugTypes.Wire).Single();
            string shown = wire.Debug_data[0].Name, hidden = wire.Debug_data[1].Name;
            robot.Debug_values[shown] = 17;
            // Turning hidden on and then off checks that visibility can be cleared, leaving only
            // shown visible.
            Manager.Set_robot_gebug_parameter_visibility(DebugTypes.Wire, shown, true);
            Manager.Set_robot_gebug_parameter_visibility(DebugTypes.Wire, hidden, true);
            Manager.Set_robot_gebug_parameter_visibility(DebugTypes.Wire, hidden, false);
            Manager.Set_robot_debug_misc_bitmap(1);
            var debug = Link.Wait_for<DebugEvent>();
            Manager.Robot_debug_enable(true);
            var data = (await debug).Debug_smart_data.Debug_data;
            Manager.Robot_debug_enable(false);
            // Reset so that later tests start with this parameter hidden again.
            Manager.Set_robot_gebug_parameter_visibility(DebugTypes.Wire, shown, false);

            // Every wire parameter arrives in order, but only shown is flagged. Since shown is the
            // first parameter, its value 17 comes back as text in data[0].
            Assert.Equal(wire.Debug_data.Select(parameter => parameter.Name), data.Select(parameter => parameter.Name));
            Assert.Equal(new[] { shown }, data.Where(parameter => parameter.Show_param).Select(parameter => parameter.Name));
            Assert.Equal(17, int.Parse(data[0].Value));
        }
    }
}
