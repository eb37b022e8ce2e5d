// The robot stand-in's logs and lawn options (part of the robot stand-in, Robot.cs): it holds a few
// operation events and battery run times, erases a log when asked, and keeps the lawn options of
// its type (the lawn_options parameters in RobotApi.xml) as it is sent them.
// The one rule it checks: an enabled inactive period must end after it starts (a period doesn't
// run past midnight); lawn options breaking it are refused.
using System;
using System.Collections.Generic;
using System.Linq;
using Server;

namespace Robot
{
    public partial class Robot
    {
        /// <summary> Operation events: time, code, description. </summary>
        public List<object[]> Operation_log = new List<object[]>
        {
            new object[] { new DateTime(2024, 5, 2, 9, 15, 0), 12, "Wire signal lost" },
            new object[] { new DateTime(2024, 5, 3, 14, 40, 0), 31, "Blade motor overload" },
            new object[] { new DateTime(2024, 5, 6, 18, 5, 0), 7, "Lifted" },
        };

        /// <summary> Battery runs: time, run time in minutes. </summary>
        public List<object[]> Battery_log = new List<object[]>
        {
            new object[] { new DateTime(2024, 5, 2, 8, 0, 0), 95 },
            new object[] { new DateTime(2024, 5, 3, 8, 0, 0), 88 },
        };

        /// <summary> Lawn options by parameter name, as the protocol carries them. </summary>
        public Dictionary<string, string> Lawn_options;

        private static readonly Dictionary<string, string> Lawn_option_defaults = new Dictionary<string, string>
        {
            ["inactive_days"] = "1,0,0,0,0,0,0",
            ["incative_time1_enable"] = "1",
            ["inactive_hour_from_1"] = "00:00:00",
            ["inactive_hour_to_1"] = "07:00:00",
            ["incative_time2_enable"] = "0",
            ["inactive_hour_from_2"] = "21:00:00",
            ["inactive_hour_to_2"] = "23:59:00",
            ["program_enable"] = "1",
            ["program_zones_enabled"] = "1,1,0,0,0,0,0",
            ["program_schedule_on_off"] = "1",
            ["active_days"] = "0,1,1,1,1,1,0",
            ["departure_time"] = "09:00:00,09:00:00,09:00:00,09:00:00,09:00:00,09:00:00,09:00:00",
            ["mow_time_required"] = "60,60,60,60,60,60,60",
            ["active_zones"] = "0,0,0,0,0,0,0",
        };

        partial void Register_logs()
        {
            List<string> names = RobotApi.Parameters("lawn_options", Type);
            Lawn_options = names.ToDictionary(name => name, name => Lawn_option_defaults[name]);
            commands["operation_log"] = request => Log(Operation_log, request);
            commands["battery_log"] = request => Log(Battery_log, request);
            commands["lawn_options"] = request =>
            {
                if (request.Length > 1)
                    Set_lawn_options(names, request.Skip(1).ToArray());
                return names.Select(name => Lawn_options[name]).ToArray<object>();
            };
        }

        /// <summary> The log's entries one after another; "erase" empties it first. </summary>
        private static object[] Log(List<object[]> log, string[] request)
        {
            if (request.Length > 1)
            {
                if (request[1] != "erase")
                    throw new RefusedException("unknown log request " + request[1]);
                log.Clear();
            }
            return log.SelectMany(entry => entry).ToArray();
        }

        private void Set_lawn_options(List<string> names, string[] values)
        {
            if (values.Length != names.Count)
                throw new RefusedException("expected " + names.Count + " lawn options");
            Dictionary<string, string> sent = names.Select((name, i) => (name, i)).ToDictionary(p => p.name, p => values[p.i]);
            foreach (string period in new[] { "1", "2" })
                if (sent.TryGetValue("incative_time" + period + "_enable", out string enabled) && enabled == "1" &&
                    TimeSpan.Parse(sent["inactive_hour_to_" + period]) <= TimeSpan.Parse(sent["inactive_hour_from_" + period]))
                    throw new RefusedException("inactive period " + period + " doesn't end after it starts");
            Lawn_options = sent;
        }
    }
}
