using System.Threading.Tasks;
using Server.Events;
using Xunit;
using static Server.GlobalVariables;

namespace Server.Tests
{
    public class RobotLinkTests
    {
        [Fact]
        public async Task Find_robot_reports_the_robot_type_and_reads_its_settings()
        {
            Link.Start_robot(RobotType.RC);
            Link.Robot.Eeprom_params[2] = 55;
            // Both waits are set before Find_robot, since the events come during the connection.
            var connected = Link.Wait_for<ConnectedRobotChangeEvent>();
            var settings = Link.Wait_for<EepromParametersResponseEvent>(e => e.All_params_requested);
            Manager.Find_robot(true, Link.Pc_port);
            Assert.Equal(RobotType.RC, (await connected).Robot_type);
            Assert.True((await settings).All_params_returned);
            Assert.Equal(55, Eeprom_param_values[2]);
            Assert.Equal(Link.Pc_port, Manager.Get_com_setting());
            Assert.Equal("SN-000123", Manager.Get_robot_info().Serial_number);
        }

        [Fact]
        public async Task A_port_with_no_robot_behind_it_reports_None()
        {
            Link.Stop_robot();
            var connected = Link.Wait_for<ConnectedRobotChangeEvent>();
            Manager.Find_robot(true, Link.Pc_port);
            Assert.Equal(RobotType.None, (await connected).Robot_type);
        }

        [Fact]
        public async Task The_keep_alive_reports_None_when_the_robot_stops()
        {
            Link.Connect(RobotType.RS);
            Manager.Robot_enable_keep_alive(true, 200);
            // The wait for None starts before the robot stops, so the keep-alive's report cannot
            // be missed.
            var lost = Link.Wait_for<ConnectedRobotChangeEvent>(e => e.Robot_type == RobotType.None);
            Link.Stop_robot();
            await lost;
            Manager.Robot_enable_keep_alive(false, -1);
        }

        [Fact]
        public void Check_robot_validation_compares_each_requirement()
        {
            Link.Connect(RobotType.RS);
            var robot = Manager.Get_robot_info();
            // A null configuration and zero ids pass. A comma-separated configuration list passes
            // when it contains the robot's own configuration, and equal ids pass.
            Assert.True(Manager.Check_robot_validation(null, 0, 0, 0));
            Assert.True(Manager.Check_robot_validation("Other, " + robot.Robot_configuration, robot.Software_release_id, robot.Software_test_id, robot.Api_version_id));
            Assert.False(Manager.Check_robot_validation("Other", 0, 0, 0));
            // Raising any single id one above the robot's value makes the check fail.
            Assert.False(Manager.Check_robot_validation(null, robot.Software_release_id + 1, 0, 0));
            Assert.False(Manager.Check_robot_validation(null, 0, robot.Software_test_id + 1, 0));
            Assert.False(Manager.Check_robot_validation(null, 0, 0, robot.Api_version_id + 1));
        }
    }
}
