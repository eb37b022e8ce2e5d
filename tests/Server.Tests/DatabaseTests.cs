/*
 * Checks, against a seeded database, how the manager loads its tables and reports them through
 * ServerConnectionEvent, and how it reads notifications, service operations and dealer settings.
 * Most tests subscribe a handler to Publisher.Instance, or start a Link.Wait_for, before the call
 * under test. That way an event raised during the call is not missed, and the handler is removed
 * afterwards. Several assertions rest on seeded rows: test 101, three software versions and the
 * notification counts for each robot type.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Npgsql;
using Server.Events;
using Xunit;
using static Server.GlobalVariables;

namespace Server.Tests
{
    public class DatabaseTests
    {
        [Fact]
        public async Task The_tables_load_with_the_seeded_tests_and_versions()
        {
            // A direct load is expected to raise exactly two events: first one with Download_files
            // set, then one carrying the loaded tables.
            var events = new List<ServerConnectionEvent>();
            EventHandler<BaseEventArgs> handler = (sender, e) => { if (e is ServerConnectionEvent connection) events.Add(connection); };
            Publisher.Instance.Raise_custom_event += handler;
            Manager.Sql_server_get_tables();
            Publisher.Instance.Raise_custom_event -= handler;

            Assert.Equal(2, events.Count);
            Assert.True(events[0].Download_files);
            ServerConnectionEvent loaded = events[1];
            Assert.True(loaded.Ftp_connection);
            // Test 101 is a seeded RS test with two commands in order 1 then 2; the second gives
            // the wire gain eeprom parameter.
            TestType wire_test = loaded.Tests_type.Single(test => test.Test_id == 101);
            Assert.Equal((int)RobotType.RS, wire_test.Robot_type);
            Assert.True(wire_test.Show_in_tests);
            Assert.Equal(new[] { 1, 2 }, wire_test.Test_commands.Select(command => command.Command_order));
            Assert.Equal("API_EEPROM_PARAM_ID_WIRE_GAIN", wire_test.Test_commands[1].Result_name);
            Assert.Contains(loaded.Tests_type, test => test.Robot_type == (int)RobotType.RX && test.Show_in_bit_test);
            SoftwareVerions rc_version = loaded.Software_verions_table.Single(version => version.robot_type == (int)RobotType.RC);
            Assert.Equal(new[] { "MB-RC-V1", "MB-RC-V2" }, rc_version.esb);
            Assert.Equal(3, Manager.Get_software_version_table().Count);

            // Started before Client_up so that the start-up report, the one with Download_files
            // clear, is caught.
            var at_start_up = Link.Wait_for<ServerConnectionEvent>(e => !e.Download_files);
            Manager.Client_up();
            Assert.True((await at_start_up).Ftp_connection);
        }

        [Fact]
        public async Task At_start_up_the_tables_are_reported_before_the_robot()
        {
            Link.Start_robot(RobotType.RS);
            var order = new List<string>();
            EventHandler<BaseEventArgs> handler = (sender, e) =>
            {
                if (e is ServerConnectionEvent connection && !connection.Download_files)
                    lock (order) order.Add("tables");
                if (e is ConnectedRobotChangeEvent robot && robot.Robot_type == RobotType.RS)
                    lock (order) order.Add("robot");
            };
            // The full eeprom read marks the robot search as finished, so the order list is
            // complete before it is checked.
            var robot_found = Link.Wait_for<EepromParametersResponseEvent>(e => e.All_params_requested);
            using (var connection = new NpgsqlConnection(Manager.Settings.database_connection_string))
            {
                connection.Open();
                using NpgsqlTransaction slow_load = connection.BeginTransaction();
                new NpgsqlCommand("LOCK TABLE test_types", connection, slow_load).ExecuteNonQuery();
                Publisher.Instance.Raise_custom_event += handler;
                Manager.Client_up();
                Manager.Find_robot(true, Link.Pc_port);
                await Task.Delay(1000);
            }
            await robot_found;
            Publisher.Instance.Raise_custom_event -= handler;
            Assert.Equal(new[] { "tables", "robot" }, order);
        }

        [Fact]
        public void An_unreachable_database_reports_no_connection()
        {
            string connection_string = Manager.Settings.database_connection_string;
            // Port 1 on localhost is expected to refuse the connection, and Timeout=2 bounds the
            // attempt to two seconds.
            Manager.Settings.database_connection_string = "Host=localhost;Port=1;Username=postgres;Password=postgres;Database=robot_service;Timeout=2";
            var events = new List<ServerConnectionEvent>();
            EventHandler<BaseEventArgs> handler = (sender, e) => { if (e is ServerConnectionEvent connection) events.Add(connection); };
            Publisher.Instance.Raise_custom_event += handler;
            try
            {
                Manager.Sql_server_get_tables();
            }
            finally
            {
                Publisher.Instance.Raise_custom_event -= handler;
                // Restored in finally so that a failed load still leaves the shared settings right
                // for the other tests.
                Manager.Settings.database_connection_string = connection_string;
            }
            // Only the last event matters: it must show no connection and no tables.
            ServerConnectionEvent result = events.Last();
            Assert.False(result.Ftp_connection || result.Download_files);
            Assert.Null(result.Tests_type);
        }

        [Fact]
        public async Task Notifications_are_those_of_the_connected_robots_type()
        {
            foreach (RobotType robot_type in new[] { RobotType.RS, RobotType.RC })
            {
                Link.Connect(robot_type);
                var notified = Link.Wait_for<UserNotificationEvent>();
                Manager.Check_for_notifications();
                UserNotificationEvent notification = await notified;
                // The seed gives RS two notifications and RC one, each message prefixed with its
                // robot type.
                Assert.Equal(robot_type == RobotType.RS ? 2 : 1, notification.Notification_number);
                Assert.All(notification.Notification_messages, message => Assert.StartsWith(robot_type + " robots:", message));
            }
        }

        [Fact]
        public async Task The_last_operations_of_the_robot_come_newest_first()
        {
            // A fresh serial number means the robot has no earlier operations, so only the three
            // recorded here can come back.
            Link.Connect(RobotType.RX, robot => robot.Serial_number = "SN-" + Guid.NewGuid().ToString("N").Substring(0, 10));
            foreach (string operation in new[] { "Factory default", "Burning", "Mainboard replacement" })
                Manager.Record_service_operation(operation, "by test");

            var response = Link.Wait_for<LastRobotOperationResponseEvent>();
            // Asking for 2 of the 3 operations must give the newest two, latest first.
            Manager.Last_robot_operation_get_tables(2);
            DataTable table = (await response).Last_robot_operation_table;
            Assert.Equal(new[] { "Mainboard replacement", "Burning" }, table.Rows.Cast<DataRow>().Select(row => (string)row["operation"]));
        }

        [Fact]
        public void The_dealer_logo_path_is_kept_in_the_settings_file()
        {
            // A unique path shows the value was written by this run and not left over from an
            // earlier one.
            string path = "/tmp/dealer-" + Guid.NewGuid() + ".png";
            Manager.Set_dealer_info(DealerDetails.Image_path, path);
            Assert.Equal(path, Manager.Get_dealer_info().Dealer_logo_image_path);
            // Reloading the settings file checks that the path was saved to disk and not only kept
            // in memory.
            Assert.Equal(path, ServerSettings.Load().dealer_logo_image_path);
        }
    }
}
