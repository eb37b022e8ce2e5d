using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Server.Events;
using Xunit;
using static Server.GlobalVariables;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Server.Tests
{
    /// <summary>
    /// The serial link for the tests: the socat pty pair that tests/run.sh made (ROBOT_LINK_DIR),
    /// or one made here. Server opens Pc_port; the robot stand-in runs in this process on the other end.
    /// </summary>
    public static class Link
    {
        /// <summary> The tests' settings: a settings file of their own, the database tests/run.sh made. </summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Use_test_settings()
        {
            Environment.SetEnvironmentVariable("ROBOT_SERVER_SETTINGS", Path.Combine(Path.GetTempPath(), "robot-test-settings-" + Environment.ProcessId + ".xml"));
            Manager.Settings.database_connection_string = Environment.GetEnvironmentVariable("ROBOT_DB") ?? Manager.Settings.database_connection_string;
        }

        private static Process socat;
        private static Task robot_task;
        public static Robot.Robot Robot;

        public static string Directory_path { get; } = Make_link();

        public static string Pc_port => Path.Combine(Directory_path, "pc");
        public static string Robot_port => Path.Combine(Directory_path, "robot");

        private static string Make_link()
        {
            string directory = Environment.GetEnvironmentVariable("ROBOT_LINK_DIR");
            if (!string.IsNullOrEmpty(directory))
                return directory;
            directory = Directory.CreateTempSubdirectory("robot-link").FullName;
            socat = Process.Start("socat", $"pty,raw,echo=0,link={directory}/pc pty,raw,echo=0,link={directory}/robot");
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => socat.Kill();
            for (int i = 0; i < 50 && !File.Exists(Path.Combine(directory, "robot")); i++)
                Thread.Sleep(100);
            return directory;
        }

        /// <summary> Starts the robot stand-in of that type on the link, in place of any earlier one. </summary>
        public static Robot.Robot Start_robot(RobotType robot_type)
        {
            Stop_robot();
            Robot = new Robot.Robot(Robot_port, robot_type);
            robot_task = Task.Factory.StartNew(Robot.Run, TaskCreationOptions.LongRunning);
            Thread.Sleep(100);
            return Robot;
        }

        public static void Stop_robot()
        {
            Robot?.Stop();
            robot_task?.Wait();
            Robot = null;
        }

        /// <summary> Starts a robot, set up by prepare, and connects Server to it; returns when Server reports it. </summary>
        public static Robot.Robot Connect(RobotType robot_type, Action<Robot.Robot> prepare = null)
        {
            Robot.Robot robot = Start_robot(robot_type);
            prepare?.Invoke(robot);
            var connected = Wait_for<EepromParametersResponseEvent>(e => e.All_params_requested);
            Manager.Find_robot(true, Pc_port);
            connected.Wait();
            return robot;
        }

        /// <summary> The first event of type T that matches, raised after this call. </summary>
        public static Task<T> Wait_for<T>(Func<T, bool> match = null, int timeout_ms = 10000) where T : BaseEventArgs
        {
            var found = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            EventHandler<BaseEventArgs> handler = (sender, e) =>
            {
                if (e is T wanted && (match == null || match(wanted)))
                    found.TrySetResult(wanted);
            };
            Publisher.Instance.Raise_custom_event += handler;
            var timeout = new CancellationTokenSource(timeout_ms);
            timeout.Token.Register(() => found.TrySetException(new TimeoutException("no " + typeof(T).Name)));
            found.Task.ContinueWith(_ => Publisher.Instance.Raise_custom_event -= handler);
            return found.Task;
        }
    }
}
