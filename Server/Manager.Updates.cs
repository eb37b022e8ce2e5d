using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Server.Communication;
using Server.Events;
using static Server.GlobalVariables;

namespace Server
{
    /// <summary>
    /// Manager: software updates, burning and mainboard replacement.
    /// </summary>
    public static partial class Manager
    {
        /// <summary> How long a burn waits for the robot's boot loader. </summary>
        public const int BOOT_LOADER_TIMEOUT = 30000;
        /// <summary> How long Wait_for_robot_response waits for the robot after a burn (the user may have to start it). </summary>
        public const int BURN_RESTART_TIMEOUT = 60000;
        private const string BURN_HEADER = "Burning New Software Version";

        /// <summary> Whether the keep-alive and the connection check run; paused around a burn. </summary>
        private static volatile bool periodic_communication = true;
        /// <summary> The ESB last checked with no robot connected: a burn with no robot and no file takes its release. </summary>
        private static string checked_esb;
        /// <summary> The port of the last burn, where Wait_for_robot_response looks for the robot. </summary>
        private static string burn_port;
        /// <summary> The eeprom parameters kept before a burn, which the burn takes: a good one hands them on, a failed one drops them. </summary>
        private static Dictionary<int, long> saved_eeprom_params;
        /// <summary> The eeprom parameters saved for the last good burn, written back after the service default that follows it. </summary>
        private static Dictionary<int, long> burned_eeprom_params;

        /// <summary> Compares the connected robot's software with the newest release of its type (SoftwareUpdatesEvent). </summary>
        public static void Check_for_software_update()
        {
            Task.Run(() => Guarded(() => Publisher.Instance.Publish(Software_update_check(null)), nameof(Check_for_software_update)));
        }

        /// <summary> With no robot connected: reports the newest release for the mainboard (ESB) picked, which a burn then takes. </summary>
        public static void Check_for_software_update(string esb)
        {
            Task.Run(() => Guarded(() => Publisher.Instance.Publish(Software_update_check(esb)), nameof(Check_for_software_update)));
        }

        private static SoftwareUpdatesEvent Software_update_check(string esb)
        {
            RobotInfo robot = robot_info;
            if (esb == null && robot.Robot_type == RobotType.None)
                return new SoftwareUpdatesEvent { Check_Fail = true, Error_message = "No robot is connected" };
            SoftwareVerions newest;
            try
            {
                newest = Newest_version(esb, robot.Robot_type);
            }
            catch (Exception exception)
            {
                Catch_exception(exception, nameof(Check_for_software_update));
                return new SoftwareUpdatesEvent { Check_Fail = true, Error_message = "The software versions can't be read: " + exception.Message };
            }
            if (newest == null)
                return new SoftwareUpdatesEvent { Check_Fail = true, Error_message = "No software version for " + (esb ?? robot.Robot_type.ToString()) };
            if (esb != null)
                checked_esb = esb;
            return new SoftwareUpdatesEvent
            {
                Have_update = esb != null || newest.software_release_id > robot.Software_release_id,
                Version_name = newest.version_name,
            };
        }

        /// <summary> The newest version serving the ESB, or (no ESB) of the robot type; null when there is none. </summary>
        private static SoftwareVerions Newest_version(string esb, RobotType robot_type)
        {
            return Get_software_version_table()
                .Where(version => esb != null ? version.esb.Contains(esb) : version.robot_type == (int)robot_type)
                .OrderByDescending(version => version.software_release_id).FirstOrDefault();
        }

        /// <summary> The baud rates a burn can use: RS and RC burn at 38400, RX at 57600. </summary>
        public static List<string> Get_Baud_rate_List()
        {
            return new List<string> { "9600", "19200", "38400", "57600", "115200" };
        }

        /// <summary> Pauses (false) or resumes the keep-alive and the connection check, as around a burn. </summary>
        public static void Robot_enable_periodic_communication(bool enable)
        {
            periodic_communication = enable;
        }

        /// <summary> Reads the robot's eeprom parameters and keeps them, to write them back after the burn's service default. </summary>
        public static void Save_robot_setting_before_Burning()
        {
            saved_eeprom_params = Read_eeprom_params(Get_robot_eeprom_param_names().Keys);
        }

        /// <summary>
        /// Burns a software release into the robot: the file at path, or (path null) the newest
        /// release in the database, the one of the ESB checked when no robot is connected, else of
        /// the robot type. It uses the connected robot's link, or with no robot connected the port
        /// given at the baud rate given. Progress goes in UpdateProgressBarEvent, the outcome in
        /// BurningResponseEvent.
        ///
        /// A release file is text. Its first line is the header
        ///     ROBOT-FIRMWARE &lt;robot type&gt; &lt;software release id&gt; &lt;number of data blocks&gt;
        /// and each further line one data block
        ///     &lt;data bytes in hex&gt; &lt;checksum: the sum of the block's bytes modulo 256, two hex digits&gt;
        /// The burn: "burn_mode" puts the robot in its boot loader, which then answers nothing
        /// else (no answer: the user is asked to put it there by hand); "burn_block|n|line" sends
        /// line n of the file, header first, which the boot loader checks and refuses with its
        /// reason when broken; "burn_end" makes it take the release (it answers the release id)
        /// and restart.
        /// </summary>
        public static void Robot_burnning(RobotType robot_type, string baud_rate, string path, string port)
        {
            string release;
            Dictionary<int, long> saved = saved_eeprom_params;
            saved_eeprom_params = null;
            try
            {
                release = Burn(robot_type, baud_rate, path, port);
            }
            catch (Exception exception)
            {
                periodic_communication = true;
                Publisher.Instance.Publish(new BurningResponseEvent { Success = false, Message = exception.Message });
                return;
            }
            burned_eeprom_params = saved;
            Record_service_operation("Burning", "Software release " + release);
            // RX restarts by itself; for the others the GUI asks the user to start the robot and waits.
            if (robot_type == RobotType.RX)
                Wait_for_robot_response();
            Publisher.Instance.Publish(new BurningResponseEvent { Success = true, Message = "Software release " + release + " burned" });
        }

        private static string Burn(RobotType robot_type, string baud_rate, string path, string port)
        {
            Progress(ProccesState.Start, 0, "Reading the software file");
            string[] lines = Release_lines(robot_type, path);
            RobotLink burn_link = Link;
            bool own_link = burn_link == null;
            if (own_link)
                burn_link = new RobotLink(port, int.Parse(baud_rate));
            burn_port = burn_link.Port_name;
            try
            {
                bool asked = false;
                for (DateTime deadline = DateTime.UtcNow.AddMilliseconds(BOOT_LOADER_TIMEOUT); ;)
                {
                    try
                    {
                        Burn_step(burn_link, "burn_mode");
                        break;
                    }
                    catch (TimeoutException) when (DateTime.UtcNow < deadline)
                    {
                        if (asked)
                            continue;
                        asked = true;
                        Publisher.Instance.Publish(new UserMessageEvent { Header = BURN_HEADER, Message = "The robot does not answer on " + burn_port +
                            ": put it in burn mode (press Go and Return for 3 seconds, until the LCD turns blank)" });
                        Progress(ProccesState.Wait_to_robot, 0, "Waiting for the robot's boot loader");
                    }
                }
                for (int i = 0; i < lines.Length; i++)
                {
                    Burn_step(burn_link, "burn_block", i, lines[i]);
                    Progress(ProccesState.In_progress, 100.0 * (i + 1) / lines.Length, "Block " + (i + 1) + " of " + lines.Length);
                }
                string release = Burn_step(burn_link, "burn_end")[1];
                Progress(ProccesState.Completed, 100, "Software release " + release + " burned");
                return release;
            }
            finally
            {
                if (own_link)
                    burn_link.Dispose();
            }
        }

        /// <summary> The lines of the release file at path, or of the newest release in the database. </summary>
        private static string[] Release_lines(RobotType robot_type, string path)
        {
            string text;
            if (path != null)
                text = File.ReadAllText(path);
            else
            {
                SoftwareVerions version = Newest_version(Link == null ? checked_esb : null, robot_type)
                    ?? throw new InvalidOperationException("No software version for " + robot_type);
                DataTable file = Database.Database.Query(
                    "SELECT release_file FROM software_versions WHERE robot_type = @p0 AND software_release_id = @p1 AND release_file IS NOT NULL",
                    version.robot_type, version.software_release_id);
                if (file.Rows.Count == 0)
                    throw new InvalidOperationException("No release file for " + version.version_name);
                text = Encoding.ASCII.GetString((byte[])file.Rows[0][0]);
            }
            return text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary> One boot loader request: its answer, or an exception with the boot loader's reason. </summary>
        private static string[] Burn_step(RobotLink burn_link, string name, params object[] fields)
        {
            string[] answer = burn_link.Request(REQUEST_TIMEOUT, name, fields);
            if (answer == null)
                throw new TimeoutException("The robot did not answer " + name + " on " + burn_link.Port_name);
            if (answer[0] == RobotProtocol.Error)
                throw new InvalidOperationException("The robot refused the software: " + answer[2]);
            return answer;
        }

        private static void Progress(ProccesState state, double percent, string message)
        {
            Publisher.Instance.Publish(new UpdateProgressBarEvent { Procces_state = state, Status_bar_percent = percent, Message = message });
        }

        /// <summary>
        /// After a burn: finds the restarted robot on the burn's port (its identity now carries the
        /// new release), resumes the periodic communication and reports RobotResponseEvent. When
        /// the robot doesn't answer in time, it reports the process Completed and tells the user.
        /// </summary>
        public static void Wait_for_robot_response()
        {
            string port = Link?.Port_name ?? burn_port;
            Close_link();
            RobotLink found = null;
            for (DateTime deadline = DateTime.UtcNow.AddMilliseconds(BURN_RESTART_TIMEOUT); found == null && port != null && DateTime.UtcNow < deadline;)
            {
                found = Identify(port);
                if (found == null)
                    Thread.Sleep(500);
            }
            periodic_communication = true;
            if (found == null)
            {
                Set_connected_robot(RobotType.None, false);
                Progress(ProccesState.Completed, 0, "The robot did not answer");
                Publisher.Instance.Publish(new UserMessageEvent { Header = BURN_HEADER, Message = "The robot did not answer after the burn" });
                return;
            }
            Use_link(found);
            Publisher.Instance.Publish(new RobotResponseEvent { Robot_type = robot_info.Robot_type });
        }

        /// <summary>
        /// After a mainboard replacement: checks the robot's software and, when it is current,
        /// writes the robot serial number to the new board (MainboardReplecementEvent).
        /// </summary>
        public static void Robot_mainboard_replacement(string robot_serial_number)
        {
            SoftwareUpdatesEvent check = Software_update_check(null);
            MainboardReplecementEvent result = new MainboardReplecementEvent
            {
                Software_update_fail = check.Check_Fail,
                Need_software_update = check.Have_update,
                Message = check.Error_message,
            };
            if (!check.Check_Fail && !check.Have_update)
            {
                int id = Get_robot_eeprom_string_names().First(pair => pair.Value == "API_EEPROM_STRING_ID_ROBOT_SERIAL_NUMBER").Key;
                if (Set_robot_eeprom_string(id, robot_serial_number))
                {
                    robot_info.Serial_number = robot_serial_number;
                    Record_service_operation("Mainboard replacement", "Robot serial number " + robot_serial_number);
                    result.Message = "The robot serial number " + robot_serial_number + " is written to the new mainboard";
                }
                else
                    result.Message = "The new mainboard did not take the robot serial number " + robot_serial_number;
            }
            Publisher.Instance.Publish(result);
        }
    }
}
