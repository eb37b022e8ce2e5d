using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Server.Events;
using static Server.GlobalVariables;

namespace Server
{
    /// <summary>
    /// Manager: the robot's operation log and lawn options.
    /// The logs (messages operation_log, battery_log) come as their entries one after another, each
    /// entry the message's parameters; the request "&lt;log&gt;|erase" empties one and answers it empty.
    /// Lawn options (message lawn_options) are the message's parameters for the robot's type: sent
    /// without fields the robot answers them, sent with them it keeps them. Lists go as
    /// comma-separated values (Sunday first), flags as 1/0, times as hh:mm:ss.
    /// </summary>
    public static partial class Manager
    {
        private static readonly string[] Lawn_days = { "Sunday", "Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Saturday" };

        /// <summary> Reads both logs into OperationLogResponseEvent; a log the robot doesn't answer is null. </summary>
        public static void Get_operation_log_data()
        {
            Publisher.Instance.Publish(new OperationLogResponseEvent
            {
                Operation_events_log_table = Robot_log_table("operation_log"),
                Battery_run_time_log_table = Robot_log_table("battery_log"),
            });
        }

        /// <summary> Empties the robot's operation events log, then reads the logs again. </summary>
        public static void Erase_operation_log_data()
        {
            Robot_request("operation_log", "erase");
            Get_operation_log_data();
        }

        /// <summary> Empties the robot's battery run-time log, then reads the logs again. </summary>
        public static void Erase_battery_run_time_log_data()
        {
            Robot_request("battery_log", "erase");
            Get_operation_log_data();
        }

        /// <summary>
        /// A log as a table: its number, date and time (in the settings' time format), then the
        /// entry's other parameters.
        /// </summary>
        private static DataTable Robot_log_table(string log)
        {
            string[] answer = Robot_request(log);
            if (answer == null)
                return null;
            List<string> names = RobotApi.Parameters(log, Connected_robot_type);
            DataTable table = new DataTable(log);
            table.Columns.Add("No", typeof(int));
            table.Columns.Add("Date");
            table.Columns.Add("Time");
            foreach (string name in names.Skip(1))
                table.Columns.Add(name.Replace('_', ' '));
            string time_format = Settings.time_format_twelve_hours ? "hh:mm:ss tt" : "HH:mm:ss";
            for (int entry = 0; (entry + 1) * names.Count < answer.Length; entry++)
            {
                string[] fields = answer.Skip(1 + entry * names.Count).Take(names.Count).ToArray();
                DateTime time = DateTime.Parse(fields[0], CultureInfo.InvariantCulture);
                table.Rows.Add(new object[] { entry + 1, time.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
                    time.ToString(time_format, CultureInfo.InvariantCulture) }.Concat(fields.Skip(1)).ToArray());
            }
            return table;
        }

        /// <summary>
        /// Reads the lawn options into LawnOptionsResponseEvent: Lawn_options_info when the robot's
        /// type has inactive days (show_program_enable when it has no program zones),
        /// Lawn_options_alternative_info when it has a weekly schedule; the table shows them by day.
        /// </summary>
        public static void Get_lawn_options_data()
        {
            string[] answer = Robot_request("lawn_options");
            if (answer == null)
            {
                Publisher.Instance.Publish(new LawnOptionsResponseEvent());
                return;
            }
            List<string> names = RobotApi.Parameters("lawn_options", Connected_robot_type);
            Dictionary<string, string> values = names.Select((name, i) => (name, i)).ToDictionary(p => p.name, p => answer[p.i + 1]);
            LawnOptionsResponseEvent response = new LawnOptionsResponseEvent { Lawn_options_table = new DataTable("lawn_options") };
            DataTable table = response.Lawn_options_table;
            table.Columns.Add("Day");
            foreach (string day in Lawn_days)
                table.Rows.Add(day);
            if (values.ContainsKey("inactive_days"))
            {
                response.Lawn_options_info = new LawnOptionsInfo
                {
                    inactive_days = Lawn_list(values["inactive_days"], Lawn_flag),
                    incative_time1_enable = Lawn_flag(values["incative_time1_enable"]),
                    inactive_hour_from_1 = Lawn_time(values["inactive_hour_from_1"]),
                    inactive_hour_to_1 = Lawn_time(values["inactive_hour_to_1"]),
                    incative_time2_enable = Lawn_flag(values["incative_time2_enable"]),
                    inactive_hour_from_2 = Lawn_time(values["inactive_hour_from_2"]),
                    inactive_hour_to_2 = Lawn_time(values["inactive_hour_to_2"]),
                    program_enable = Lawn_flag(values["program_enable"]),
                    show_program_enable = !values.ContainsKey("program_zones_enabled"),
                };
                if (values.ContainsKey("program_zones_enabled"))
                    response.Lawn_options_info.program_zones_enabled = Lawn_list(values["program_zones_enabled"], Lawn_flag);
                Add_lawn_day_column(table, "Inactive", response.Lawn_options_info.inactive_days);
            }
            if (values.ContainsKey("active_days"))
            {
                LawnOptionsAlternativeInfo schedule = response.Lawn_options_alternative_info = new LawnOptionsAlternativeInfo
                {
                    program_schedule_on_off = Lawn_flag(values["program_schedule_on_off"]),
                    active_days = Lawn_list(values["active_days"], Lawn_flag),
                    departure_time = Lawn_list(values["departure_time"], Lawn_time),
                    mow_time_required = Lawn_list(values["mow_time_required"], text => text),
                    active_zones = Lawn_list(values["active_zones"], int.Parse),
                };
                Add_lawn_day_column(table, "Active", schedule.active_days);
                Add_lawn_day_column(table, "Departure", schedule.departure_time);
                Add_lawn_day_column(table, "Mow time", schedule.mow_time_required);
                Add_lawn_day_column(table, "Zone", schedule.active_zones);
            }
            Publisher.Instance.Publish(response);
        }

        /// <summary> Writes the inactive hours, days and program; false when the robot doesn't take them. </summary>
        public static bool Send_lawn_options_data(LawnOptionsInfo lawn_options_info)
        {
            return Send_lawn_options(new Dictionary<string, string>
            {
                ["inactive_days"] = Lawn_field(lawn_options_info.inactive_days),
                ["incative_time1_enable"] = Lawn_field(lawn_options_info.incative_time1_enable),
                ["inactive_hour_from_1"] = Lawn_field(lawn_options_info.inactive_hour_from_1),
                ["inactive_hour_to_1"] = Lawn_field(lawn_options_info.inactive_hour_to_1),
                ["incative_time2_enable"] = Lawn_field(lawn_options_info.incative_time2_enable),
                ["inactive_hour_from_2"] = Lawn_field(lawn_options_info.inactive_hour_from_2),
                ["inactive_hour_to_2"] = Lawn_field(lawn_options_info.inactive_hour_to_2),
                ["program_enable"] = Lawn_field(lawn_options_info.program_enable),
                ["program_zones_enabled"] = Lawn_field(lawn_options_info.program_zones_enabled),
            });
        }

        /// <summary> Writes the weekly schedule; false when the robot doesn't take it. </summary>
        public static bool Send_lawn_options_data(LawnOptionsAlternativeInfo lawn_options_alternative_info)
        {
            return Send_lawn_options(new Dictionary<string, string>
            {
                ["program_schedule_on_off"] = Lawn_field(lawn_options_alternative_info.program_schedule_on_off),
                ["active_days"] = Lawn_field(lawn_options_alternative_info.active_days),
                ["departure_time"] = Lawn_field(lawn_options_alternative_info.departure_time),
                ["mow_time_required"] = Lawn_field(lawn_options_alternative_info.mow_time_required),
                ["active_zones"] = Lawn_field(lawn_options_alternative_info.active_zones),
            });
        }

        /// <summary> Sends the robot type's lawn options; false when one of them isn't given or the robot refuses. </summary>
        private static bool Send_lawn_options(Dictionary<string, string> values)
        {
            List<string> names = RobotApi.Parameters("lawn_options", Connected_robot_type);
            if (names.Count == 0 || names.Any(name => !values.ContainsKey(name)))
                return false;
            return Robot_request("lawn_options", names.Select(name => values[name]).ToArray()) != null;
        }

        private static void Add_lawn_day_column<T>(DataTable table, string column, T[] values)
        {
            table.Columns.Add(column, typeof(T));
            for (int day = 0; day < Lawn_days.Length; day++)
                table.Rows[day][column] = values[day];
        }

        private static bool Lawn_flag(string field) => field == "1";

        private static TimeSpan Lawn_time(string field) => TimeSpan.Parse(field, CultureInfo.InvariantCulture);

        private static T[] Lawn_list<T>(string field, Func<string, T> parse) => field.Split(',').Select(parse).ToArray();

        private static string Lawn_field(object value)
        {
            if (value is bool flag)
                return flag ? "1" : "0";
            if (value is Array list)
                return string.Join(",", list.Cast<object>().Select(Lawn_field));
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
