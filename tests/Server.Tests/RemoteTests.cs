using System;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Server.Events;
using Xunit;
using static Server.GlobalVariables;

namespace Server.Tests
{
    public class RemoteTests : IDisposable
    {
        private readonly RemoteService.RemoteService service;
        private readonly string address;

        public RemoteTests()
        {
            // Binding to port 0 makes the OS choose a free port. The listener is stopped so that
            // the service can take that port.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            address = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
            free.Stop();
            service = new RemoteService.RemoteService(address);
            // Server reads the service address from its settings, so it must point at this test's
            // service.
            Manager.Settings.remote_service_address = address;
        }

        public void Dispose()
        {
            Manager.Remote_access(false, "", "");
            // The pause gives the close request time to reach the service before the service
            // stops.
            Thread.Sleep(200);
            service.Stop();
        }

        private static async Task<int> Open_session()
        {
            // The wait is registered before remote access is asked for, so the event cannot be
            // raised before anyone listens. A nonzero session id marks an open session, while 0
            // marks a closed one.
            var opened = Link.Wait_for<RemoteAccessEvent>(e => e.Session_id != 0);
            Manager.Remote_access(true, "SN-000123", "A");
            return (await opened).Session_id;
        }

        private static void Wait_until(Func<bool> condition)
        {
            // Polls every 50 ms, 100 times at most, which is about 5 s. On timeout it returns
            // without failing and leaves the verdict to the assert that follows.
            for (int i = 0; i < 100 && !condition(); i++)
                Thread.Sleep(50);
        }

        [Fact]
        public async Task A_session_opens_with_an_id_and_closes()
        {
            int id = await Open_session();
            Assert.Equal("SN-000123", service.Sessions[id].Robot_serial_number);
            Assert.Equal("A", service.Sessions[id].Station_name);
            Assert.True(service.Sessions[id].Open);
            var closed = Link.Wait_for<RemoteAccessEvent>(e => e.Session_id == 0);
            Manager.Remote_access(false, "SN-000123", "A");
            await closed;
            Assert.False(service.Sessions[id].Open);
        }

        [Fact]
        public async Task A_queued_request_is_carried_out_on_the_robot_and_answered()
        {
            Link.Connect(RobotType.RS).Eeprom_params[2] = 77;
            Manager.Set_incoming_timer_interval(2, 1000, 50);
            int id = await Open_session();
            using HttpClient operator_client = new HttpClient();
            await operator_client.PostAsync(address + "queue?session=" + id, new StringContent("eeprom_param|2"));
            await operator_client.PostAsync(address + "queue?session=" + id, new StringContent("eeprom_param|9999"));
            Wait_until(() => service.Sessions[id].Answers.Count == 2);
            // Answers are numbered by queue order and echo the request before the value: parameter
            // 2 answers 77. Parameter 9999 gets no reply from the robot, so its answer is an error
            // entry.
            Assert.Equal(new[] { "1|eeprom_param|2|77", "2|error|eeprom_param|no answer" }, service.Sessions[id].Answers);
        }

        [Fact]
        public async Task Telemetry_is_pushed_while_a_session_is_open_and_not_after()
        {
            Robot.Robot robot = Link.Connect(RobotType.RS);
            lock (robot.Telemetry_values)
                robot.Telemetry_values["charge_stage"] = 3;
            Manager.Robot_enable_telemetry(true, 100);
            int id = await Open_session();
            var telemetry = service.Sessions[id].Telemetry;
            Wait_until(() => { lock (service.Sessions) return telemetry.Contains("charge_stage|3"); });
            Assert.Contains("charge_stage|3", telemetry);
            var closed = Link.Wait_for<RemoteAccessEvent>(e => e.Session_id == 0);
            Manager.Remote_access(false, "SN-000123", "A");
            await closed;
            // The 300 ms pause lets pushes already under way arrive before the count is taken.
            // Telemetry stays enabled for the next 500 ms, so an unchanged count shows that
            // pushing ended with the session.
            Thread.Sleep(300);
            int pushed = telemetry.Count;
            Thread.Sleep(500);
            Manager.Robot_enable_telemetry(false);
            Assert.Equal(pushed, telemetry.Count);
        }
    }
}
