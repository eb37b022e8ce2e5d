/*
 * Tests drive Manager against simulated robots from Link, covering update checks, firmware burns,
 * a corrupt firmware file and a mainboard replacement. Each test starts a robot with a chosen
 * software release, calls Manager, then checks the events Manager raises and the robot's state
 * afterwards. Events are caught either through Link.Wait_for or through a handler on
 * Publisher.Instance.Raise_custom_event, and both are set up before the call that raises them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Server.Events;
using Xunit;
using static Server.GlobalVariables;

namespace Server.Tests
{
    public class UpdatesTests
    {
        /// <summary> Starts a robot with that software release and connects Server to it. </summary>
        private static Robot.Robot Connect(RobotType robot_type, int software_release_id)
        {
            return Link.Connect(robot_type, robot => robot.Software_release_id = software_release_id);
        }

        private static async Task<SoftwareUpdatesEvent> Check(string esb = null)
        {
            // The wait is created before the check is started, so an event raised during the call
            // is not missed.
            var checked_event = Link.Wait_for<SoftwareUpdatesEvent>();
            // With no esb name the check runs for the connected robot; with a name it runs for
            // that esb.
            if (esb == null)
                Manager.Check_for_software_update();
            else
                Manager.Check_for_software_update(esb);
            return await checked_event;
        }

        [Fact]
        public async Task An_older_robot_or_a_picked_esb_is_told_of_the_newest_version()
        {
            // Release 12034 is behind the newest release, so it is offered "RS 12.1.00". Release
            // 12100 is the current one, so it gets neither an update nor a failure.
            Connect(RobotType.RS, 12034);
            SoftwareUpdatesEvent older = await Check();
            Assert.True(older.Have_update);
            Assert.Equal("RS 12.1.00", older.Version_name);
            Connect(RobotType.RS, 12100);
            SoftwareUpdatesEvent current = await Check();
            Assert.False(current.Have_update || current.Check_Fail);

            Manager.Find_robot(false, null);
            SoftwareUpdatesEvent esb = await Check("MB-RC-V1");
            Assert.True(esb.Have_update);
            Assert.Equal("RC 12.1.00", esb.Version_name);
            // An unknown esb name yields Check_Fail rather than an update.
            Assert.True((await Check("MB-XX-V9")).Check_Fail);
        }

        [Fact]
        public async Task A_burn_of_the_newest_release_completes_and_the_robot_answers_with_it()
        {
            Robot.Robot robot = Connect(RobotType.RC, 12034);
            robot.Restart_ms = 500;
            // Looks up the numeric id of the wire gain parameter by its name instead of fixing the
            // number.
            int wire_gain = Manager.Get_robot_eeprom_param_names().Single(pair => pair.Value == "API_EEPROM_PARAM_ID_WIRE_GAIN").Key;
            // The robot must hold 63 again at the end, after the post-burn service default has
            // run.
            robot.Eeprom_params[wire_gain] = 63;
            var events = new List<BaseEventArgs>();
            // Only progress and burn-result events are kept, so the assertions below see just the
            // burn's sequence.
            EventHandler<BaseEventArgs> handler = (sender, e) => { if (e is UpdateProgressBarEvent || e is BurningResponseEvent) events.Add(e); };
            Publisher.Instance.Raise_custom_event += handler;
            Manager.Robot_enable_periodic_communication(false);
            Manager.Save_robot_setting_before_Burning();
            // With no file path the burn installs the newest release, which the test expects to be
            // 12100. The events are read straight after this call returns, without awaiting
            // anything.
            Manager.Robot_burnning(RobotType.RC, "38400", null, "Auto");
            Publisher.Instance.Raise_custom_event -= handler;

            // The progress states must begin with Start, include In_progress and end with
            // Completed.
            List<ProccesState> states = events.OfType<UpdateProgressBarEvent>().Select(e => e.Procces_state).ToList();
            Assert.Equal(ProccesState.Start, states.First());
            Assert.Contains(ProccesState.In_progress, states);
            Assert.Equal(ProccesState.Completed, states.Last());
            BurningResponseEvent result = events.OfType<BurningResponseEvent>().Single();
            Assert.True(result.Success, result.Message);
            Assert.Equal(12100, robot.Software_release_id);

            // As above, the wait is armed before Manager polls for the robot's answer.
            var answered = Link.Wait_for<RobotResponseEvent>();
            Manager.Wait_for_robot_response();
            Assert.Equal(RobotType.RC, (await answered).Robot_type);
            Assert.Equal(12100, Manager.Get_robot_info().Software_release_id);
            // The view model's sequence after a good burn: the service default resets the wire gain.
            Manager.Get_robot_telemetry();
            Manager.Robot_factory_default(FactoryDefaultType.Service_default);
            Manager.Robot_enable_get_settings();
            Assert.Equal(63, robot.Eeprom_params[wire_gain]);
        }

        [Fact]
        public async Task A_corrupt_file_fails_with_the_boot_loaders_reason()
        {
            Manager.Find_robot(false, null);
            Robot.Robot robot = Link.Start_robot(RobotType.RS);
            string path = Path.GetTempFileName();
            // The file declares two blocks, and the boot loader is expected to reject block 2 and
            // name it in the message.
            File.WriteAllText(path, "ROBOT-FIRMWARE RS 12200 2\n0102 03\n0A0C 15\n");
            var burned = Link.Wait_for<BurningResponseEvent>();
            Manager.Robot_burnning(RobotType.RS, "38400", path, Link.Pc_port);
            BurningResponseEvent result = await burned;
            // The file is deleted only after the burn result has arrived.
            File.Delete(path);
            Assert.False(result.Success);
            Assert.Contains("block 2 is broken", result.Message);
            // A failed burn leaves the robot on the release it was started with.
            Assert.Equal(12034, robot.Software_release_id);
        }

        [Fact]
        public void A_mainboard_replacement_writes_the_serial_once_the_software_is_current()
        {
            // A random serial makes the database row found below belong to this run only.
            string serial = "SN-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            var events = new List<MainboardReplecementEvent>();
            EventHandler<BaseEventArgs> handler = (sender, e) => { if (e is MainboardReplecementEvent replacement) events.Add(replacement); };
            Publisher.Instance.Raise_custom_event += handler;
            Robot.Robot robot = Connect(RobotType.RX, 12034);
            Manager.Robot_mainboard_replacement(serial);
            // While the software is outdated, the replacement asks for an update and does not
            // write the serial.
            Assert.True(events.Last().Need_software_update);
            Assert.NotEqual(serial, robot.Eeprom_strings[0]);

            robot = Connect(RobotType.RX, 12100);
            Manager.Robot_mainboard_replacement(serial);
            Publisher.Instance.Raise_custom_event -= handler;
            Assert.False(events.Last().Need_software_update || events.Last().Software_update_fail);
            Assert.Contains(serial, events.Last().Message);
            Assert.Equal(serial, robot.Eeprom_strings[0]);
            // The operation is recorded in service_operations under the robot serial.
            DataTable recorded = Database.Database.Query("SELECT operation FROM service_operations WHERE robot_serial = @p0", serial);
            Assert.Equal("Mainboard replacement", (string)recorded.Rows[0]["operation"]);
        }
    }
}
