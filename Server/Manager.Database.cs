using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Server.Events;

namespace Server
{
    /// <summary>
    /// Manager: the database: tests, software versions, notifications and service operations.
    /// </summary>
    public static partial class Manager
    {
        /// <summary> Records a service operation performed on the connected robot. </summary>
        internal static void Record_service_operation(string operation, string details = "")
        {
            Guarded(() => Database.Database.Execute(
                "INSERT INTO service_operations (robot_serial, operation, details) VALUES (@p0, @p1, @p2)",
                Get_robot_info().Serial_number ?? string.Empty, operation, details), nameof(Record_service_operation));
        }

        /// <summary> The load that Client_up started; a robot search waits for it. </summary>
        private static Task tables_load = Task.CompletedTask;

        /// <summary> Connects to the database in the background at start-up and loads its tables. </summary>
        public static void Client_up()
        {
            tables_load = Task.Run(() => Guarded(Sql_server_get_tables, nameof(Client_up)));
        }

        /// <summary>
        /// Loads the tests and software versions and reports them in ServerConnectionEvent
        /// (Download_files while loading, then Ftp_connection true, or false when the database
        /// can't be reached).
        /// </summary>
        public static void Sql_server_get_tables()
        {
            Publisher.Instance.Publish(new ServerConnectionEvent { Download_files = true });
            ServerConnectionEvent loaded = new ServerConnectionEvent();
            try
            {
                List<TestType> tests = Get_test_types();
                List<SoftwareVerions> versions = Get_software_version_table();
                loaded = new ServerConnectionEvent { Ftp_connection = true, Tests_type = tests, Software_verions_table = versions };
            }
            catch (Exception exception)
            {
                Catch_exception(exception, nameof(Sql_server_get_tables));
            }
            Publisher.Instance.Publish(loaded);
        }

        /// <summary> The tests and calibrations with their ordered commands. </summary>
        internal static List<TestType> Get_test_types()
        {
            ILookup<int, TestCommandType> commands = Database.Database.Query("SELECT * FROM test_commands ORDER BY test_id, command_order")
                .Rows.Cast<DataRow>().Select(row => new TestCommandType
                {
                    Test_id = (int)row["test_id"],
                    Command_order = (int)row["command_order"],
                    Command_name = (string)row["command_name"],
                    Robot_command = (string)row["robot_command"],
                    Api_test_id = (int)row["api_test_id"],
                    Result_name = (string)row["result_name"],
                    Result_min_value = (double)row["result_min_value"],
                    Result_max_value = (double)row["result_max_value"],
                    User_message = (string)row["user_message"],
                    Image_path = (string)row["image_path"],
                    Ok_button_text = (string)row["ok_button_text"],
                    Cancel_button_text = (string)row["cancel_button_text"],
                }).ToLookup(command => command.Test_id);
            return Database.Database.Query("SELECT * FROM test_types ORDER BY test_id").Rows.Cast<DataRow>().Select(row => new TestType
            {
                Test_id = (int)row["test_id"],
                Robot_type = (int)row["robot_type"],
                Button_text = (string)row["button_text"],
                Button_image_path = (string)row["button_image_path"],
                Test_message = (string)row["test_message"],
                Test_image_path = (string)row["test_image_path"],
                Show_in_tests = (bool)row["show_in_tests"],
                Show_in_calibrations = (bool)row["show_in_calibrations"],
                Show_in_bit_test = (bool)row["show_in_bit_test"],
                Show_in_bit_calibration = (bool)row["show_in_bit_calibration"],
                Robot_configuration = (string)row["robot_configuration"],
                Software_release_id = (int)row["software_release_id"],
                Software_test_id = (int)row["software_test_id"],
                Api_version_id = (int)row["api_version_id"],
                Test_commands = commands[(int)row["test_id"]].ToList(),
            }).ToList();
        }

        /// <summary> The software versions of every robot type with the ESBs they serve. </summary>
        public static List<SoftwareVerions> Get_software_version_table()
        {
            return Database.Database.Query(
                "SELECT v.version_id, v.robot_type, v.version_name, v.software_release_id, e.esb FROM software_versions v " +
                "LEFT JOIN software_version_esbs e ON e.version_id = v.version_id ORDER BY v.robot_type, v.software_release_id, v.version_id, e.esb")
                .Rows.Cast<DataRow>().GroupBy(row => (int)row["version_id"]).Select(rows => new SoftwareVerions
                {
                    robot_type = (int)rows.First()["robot_type"],
                    version_name = (string)rows.First()["version_name"],
                    software_release_id = (int)rows.First()["software_release_id"],
                    esb = rows.Where(row => row["esb"] != DBNull.Value).Select(row => (string)row["esb"]).ToList(),
                }).ToList();
        }

        /// <summary> Reports the notifications for the connected robot's type in UserNotificationEvent. </summary>
        public static void Check_for_notifications()
        {
            Task.Run(() => Guarded(() =>
            {
                List<string> messages = Database.Database.Query(
                    "SELECT message FROM notifications WHERE robot_type = @p0 ORDER BY notification_id", (int)Connected_robot_type)
                    .Rows.Cast<DataRow>().Select(row => (string)row["message"]).ToList();
                Publisher.Instance.Publish(new UserNotificationEvent { Notification_number = messages.Count, Notification_messages = messages });
            }, nameof(Check_for_notifications)));
        }

        /// <summary>
        /// Reports the last service operations recorded for the connected robot's serial, newest
        /// first, in LastRobotOperationResponseEvent.
        /// </summary>
        public static void Last_robot_operation_get_tables(int number_of_operations)
        {
            Task.Run(() => Guarded(() => Publisher.Instance.Publish(new LastRobotOperationResponseEvent
            {
                Last_robot_operation_table = Database.Database.Query(
                    "SELECT performed_at, operation, details FROM service_operations WHERE robot_serial = @p0 " +
                    "ORDER BY performed_at DESC, operation_id DESC LIMIT @p1",
                    Get_robot_info().Serial_number ?? string.Empty, number_of_operations),
            }), nameof(Last_robot_operation_get_tables)));
        }
    }
}
