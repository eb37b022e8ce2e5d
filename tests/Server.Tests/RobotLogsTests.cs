/*
 * Reads, erases and writes the robot's logs and lawn options through Manager and checks each
 * result in the response event that follows. Read_logs and Read_lawn_options register the wait for
 * the response before making the call, so the reply cannot come before anyone listens. The
 * lawn-option tests send edited options and then read them back: RS and RC robots use
 * LawnOptionsInfo, while RX uses LawnOptionsAlternativeInfo, and in each case the other field of
 * the response is null.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Server.Events;
using Xunit;
using static Server.GlobalVariables;

namespace Server.Tests
{
    public class RobotLogsTests
    {
        private static async Task<OperationLogResponseEvent> Read_logs(Action call)
        {
            // The listener is set before call() runs, because the response may be raised during
            // the call.
            var response = Link.Wait_for<OperationLogResponseEvent>();
            call();
            return await response;
        }

        private static async Task<LawnOptionsResponseEvent> Read_lawn_options()
        {
            var response = Link.Wait_for<LawnOptionsResponseEvent>();
            Manager.Get_lawn_options_data();
            return await response;
        }

        [Fact]
        public async Task The_logs_read_in_the_time_format_set_and_an_erase_empties_only_its_log()
        {
            Link.Connect(RobotType.RS);
            Manager.Settings.time_format_twelve_hours = true;
            var logs = await Read_logs(Manager.Get_operation_log_data);
            // The time format is a shared setting, so it is put back right after the read. The
            // later reads show 24-hour text such as 08:00:00.
            Manager.Settings.time_format_twelve_hours = false;
            Assert.Equal(3, logs.Operation_events_log_table.Rows.Count);
            Assert.Equal("02:40:00 PM", logs.Operation_events_log_table.Rows[1]["Time"]);
            Assert.Equal("Blade motor overload", logs.Operation_events_log_table.Rows[1]["Description"]);
            // The DataGrid binds its columns by name, where a dot would split the path.
            Assert.Equal(2, logs.Operation_events_log_table.Rows[1]["No"]);
            Assert.Equal(2, logs.Battery_run_time_log_table.Rows.Count);

            logs = await Read_logs(Manager.Erase_operation_log_data);
            Assert.Equal(0, logs.Operation_events_log_table.Rows.Count);
            // Erasing the operation log leaves the two battery run-time rows as they were.
            Assert.Equal(2, logs.Battery_run_time_log_table.Rows.Count);
            Assert.Equal("08:00:00", logs.Battery_run_time_log_table.Rows[0]["Time"]);

            logs = await Read_logs(Manager.Erase_battery_run_time_log_data);
            Assert.Equal(0, logs.Battery_run_time_log_table.Rows.Count);
            logs = await Read_logs(Manager.Get_operation_log_data);
            // A fresh read after both erases finds both logs empty, so the erases reached the
            // robot and did not only change the returned tables.
            Assert.Equal(0, logs.Operation_events_log_table.Rows.Count + logs.Battery_run_time_log_table.Rows.Count);
        }

        [Fact]
        public async Task Inactive_hours_and_program_sent_read_back_equal()
        {
            foreach (RobotType robot_type in new[] { RobotType.RS, RobotType.RC })
            {
                Link.Connect(robot_type);
                var read = await Read_lawn_options();
                Assert.Null(read.Lawn_options_alternative_info);
                // Only an RS robot reports show_program_enable as true.
                Assert.Equal(robot_type == RobotType.RS, read.Lawn_options_info.show_program_enable);
                LawnOptionsInfo sent = read.Lawn_options_info;
                sent.inactive_days[3] = true;
                sent.incative_time2_enable = true;
                sent.inactive_hour_from_2 = new TimeSpan(12, 30, 0);
                sent.inactive_hour_to_2 = new TimeSpan(14, 0, 0);
                sent.program_enable = false;
                // Only the RC part of the loop also turns on program zone 5.
                if (robot_type == RobotType.RC)
                    sent.program_zones_enabled[5] = true;
                Assert.True(Manager.Send_lawn_options_data(sent));
                read = await Read_lawn_options();
                // A strict equivalence means every field sent comes back unchanged. The table row
                // for day 3 shows the inactive day that was set.
                Assert.Equivalent(sent, read.Lawn_options_info, strict: true);
                Assert.True((bool)read.Lawn_options_table.Rows[3]["Inactive"]);
            }
        }

        [Fact]
        public async Task A_weekly_schedule_sent_reads_back_equal()
        {
            Link.Connect(RobotType.RX);
            var read = await Read_lawn_options();
            // An RX robot answers with the weekly-schedule form only, so Lawn_options_info is
            // null.
            Assert.Null(read.Lawn_options_info);
            LawnOptionsAlternativeInfo sent = read.Lawn_options_alternative_info;
            sent.program_schedule_on_off = false;
            sent.active_days[6] = true;
            sent.departure_time[6] = new TimeSpan(7, 45, 0);
            sent.mow_time_required[6] = "90";
            sent.active_zones[6] = 2;
            Assert.True(Manager.Send_lawn_options_data(sent));
            read = await Read_lawn_options();
            Assert.Equivalent(sent, read.Lawn_options_alternative_info, strict: true);
            Assert.Equal("90", read.Lawn_options_table.Rows[6]["Mow time"]);
        }

        [Fact]
        public async Task A_refused_send_returns_false_and_changes_nothing()
        {
            Link.Connect(RobotType.RC);
            LawnOptionsInfo kept = (await Read_lawn_options()).Lawn_options_info;
            // The options are read twice, so the sent options can be edited while the kept read
            // stays as the robot reported it.
            LawnOptionsInfo sent = (await Read_lawn_options()).Lawn_options_info;
            sent.program_enable = !kept.program_enable;
            sent.incative_time1_enable = true;
            // An inactive window whose end equals its start makes the robot refuse the whole send.
            // The program_enable flip in the same send is dropped as well.
            sent.inactive_hour_to_1 = sent.inactive_hour_from_1;
            Assert.False(Manager.Send_lawn_options_data(sent));
            // Weekly-schedule options sent to an RC robot are refused too.
            Assert.False(Manager.Send_lawn_options_data(new LawnOptionsAlternativeInfo()));
            // Reading back equal to the kept options shows that neither refused send wrote
            // anything.
            Assert.Equivalent(kept, (await Read_lawn_options()).Lawn_options_info, strict: true);
        }
    }
}
