// Stand-in for the robot itself (a device, which is not rebuilt here): a console program that
// opens the robot's end of the serial link and answers Server's protocol
// (Server.Communication.RobotProtocol) from its own table of values, keeping what it is sent.
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using Server;
using Server.Communication;
using static Server.GlobalVariables;

namespace Robot
{
    /// <summary> A command the robot can't carry out: answered with an error line. </summary>
    public class RefusedException : Exception
    {
        public RefusedException(string reason) : base(reason) { }
    }

    public partial class Robot
    {
        public static void Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: Robot <serial port> [RS|RC|RX]");
                Environment.Exit(2);
            }
            Robot robot = new Robot(args[0], args.Length > 1 ? Enum.Parse<RobotType>(args[1]) : RobotType.RS);
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; robot.Stop(); };
            Console.WriteLine($"Robot {robot.Type} on {args[0]}");
            robot.Run();
        }

        private readonly string port_name;
        private readonly object write_lock = new object();
        private readonly CancellationTokenSource stop = new CancellationTokenSource();
        private SerialPort port;

        public RobotType Type;
        /// <summary> The robot's serial number: its eeprom string 0. </summary>
        public string Serial_number
        {
            get => Eeprom_strings[0];
            set => Eeprom_strings[0] = value;
        }
        public int Software_release_id = 12034;
        public int Software_test_id = 0;
        public int Api_version = 3;
        public string Configuration = "Standard";
        public Dictionary<int, long> Eeprom_params;
        public Dictionary<int, string> Eeprom_strings;

        /// <summary> The robot's commands by message name: each returns its answer's fields. </summary>
        private readonly Dictionary<string, Func<string[], object[]>> commands = new Dictionary<string, Func<string[], object[]>>();

        public Robot(string port_name, RobotType type)
        {
            this.port_name = port_name;
            Type = type;
            Eeprom_params = RobotApi.Eeprom_defaults(type);
            Eeprom_strings = RobotApi.Elements("eeprom_string", type).ToDictionary(RobotApi.Id, element => (string)element.Attribute("default"));
            Serial_number = "SN-000123";
            Eeprom_strings[1] = "MB-" + (int)type + "0042";
            Eeprom_strings[2] = "MB-" + type + "-V2";
            Register_core();
            Register_telemetry();
            Register_debug();
            Register_eeprom();
            Register_logs();
            Register_tests();
            Register_updates();
        }

        // Each part of the robot registers its commands in its own file.
        partial void Register_telemetry();
        partial void Register_debug();
        partial void Register_eeprom();
        partial void Register_logs();
        partial void Register_tests();
        partial void Register_updates();

        private void Register_core()
        {
            commands["identify"] = _ => new object[] { Type, Serial_number, Software_release_id, Software_test_id, Api_version, Configuration };
            commands["keep_alive"] = _ => new object[0];
            commands["eeprom_param"] = request => new object[] { request[1], Eeprom_param(int.Parse(request[1])) };
        }

        private long Eeprom_param(int id)
        {
            if (!Eeprom_params.TryGetValue(id, out long value))
                throw new RefusedException("no eeprom parameter " + id);
            return value;
        }

        /// <summary> Opens the port and answers until Stop. </summary>
        public void Run()
        {
            port = new SerialPort(port_name, 115200) { NewLine = "\n", ReadTimeout = 200 };
            port.Open();
            try
            {
                while (!stop.IsCancellationRequested)
                {
                    string line;
                    try
                    {
                        line = port.ReadLine();
                    }
                    catch (TimeoutException)
                    {
                        continue;
                    }
                    Answer(RobotProtocol.Parse(line));
                }
            }
            finally
            {
                Stop_streams();
                lock (write_lock)
                    port.Close();
            }
        }

        public void Stop()
        {
            stop.Cancel();
        }

        private void Answer(string[] request)
        {
            if (Restarting)
                return;
            if (In_boot_loader && !request[0].StartsWith("burn_"))
                return;
            if (!commands.TryGetValue(request[0], out Func<string[], object[]> command))
            {
                Send(RobotProtocol.Error, request[0], "unknown command");
                return;
            }
            try
            {
                Send(request[0], command(request));
            }
            catch (Exception exception) when (exception is RefusedException || exception is FormatException || exception is IndexOutOfRangeException)
            {
                Send(RobotProtocol.Error, request[0], exception.Message);
            }
        }

        /// <summary> Sends one line to Server; streams call it from their timers. </summary>
        public void Send(string name, params object[] fields)
        {
            lock (write_lock)
            {
                if (port != null && port.IsOpen)
                    port.WriteLine(RobotProtocol.Frame(name, fields));
            }
        }

        private readonly Dictionary<string, Timer> streams = new Dictionary<string, Timer>();

        /// <summary> Sends the message every interval, with the values it gives at that time. </summary>
        public void Start_stream(string name, int interval, Func<object[]> values)
        {
            lock (streams)
            {
                Stop_stream(name);
                streams[name] = new Timer(_ => Send(name, values()), null, 0, interval);
            }
        }

        /// <summary> A "&lt;stream&gt;_enable|1 or 0|..." command: starts or stops the stream. </summary>
        private object[] Enable_stream(string[] request, string name, int interval, Func<object[]> values)
        {
            if (request[1] == "1")
                Start_stream(name, interval, values);
            else
                Stop_stream(name);
            return new object[] { request[1] };
        }

        public void Stop_stream(string name)
        {
            lock (streams)
            {
                if (streams.Remove(name, out Timer timer))
                    timer.Dispose();
            }
        }

        private void Stop_streams()
        {
            lock (streams)
            {
                foreach (string name in streams.Keys.ToList())
                    Stop_stream(name);
            }
        }
    }
}
