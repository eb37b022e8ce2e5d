using System;
using System.IO.Ports;
using System.Threading;

namespace Server.Communication
{
    /// <summary>
    /// One open serial link to a robot: a reader thread hands every line the robot sends to
    /// Message_received, and Request waits for the answer of the same name.
    /// </summary>
    public class RobotLink : IDisposable
    {
        private readonly SerialPort port;
        private readonly Thread reader;
        private readonly object request_lock = new object();
        private readonly object answer_lock = new object();
        private string awaited_name;
        private string[] answer;
        private volatile bool closed;

        public string Port_name => port.PortName;

        /// <summary> Every message the robot sends, answers and streams alike, on the reader thread. </summary>
        public event Action<string[]> Message_received;

        /// <summary> Every line sent ("> ") and received ("< "), for the developer's log. </summary>
        public event Action<string> Traffic;

        public RobotLink(string port_name, int baud_rate)
        {
            port = new SerialPort(port_name, baud_rate) { NewLine = "\n", ReadTimeout = 200, WriteTimeout = 1000 };
            port.Open();
            port.DiscardInBuffer();
            reader = new Thread(Read_lines) { IsBackground = true, Name = "Robot link " + port_name };
            reader.Start();
        }

        public bool Is_open => !closed;

        public void Send(string name, params object[] fields)
        {
            string line = RobotProtocol.Frame(name, fields);
            Traffic?.Invoke("> " + line);
            port.WriteLine(line);
        }

        /// <summary>
        /// Sends a request and waits for the robot's answer of the same name, or its error line.
        /// Returns the answer's fields (name first), or null when none came in time.
        /// </summary>
        public string[] Request(int timeout_ms, string name, params object[] fields)
        {
            lock (request_lock)
            {
                lock (answer_lock)
                {
                    awaited_name = name;
                    answer = null;
                }
                try
                {
                    Send(name, fields);
                }
                catch (Exception)
                {
                    // The port went away under the request: no answer.
                    return null;
                }
                lock (answer_lock)
                {
                    DateTime deadline = DateTime.UtcNow.AddMilliseconds(timeout_ms);
                    while (answer == null && !closed)
                    {
                        TimeSpan left = deadline - DateTime.UtcNow;
                        if (left <= TimeSpan.Zero)
                            break;
                        Monitor.Wait(answer_lock, left);
                    }
                    awaited_name = null;
                    return answer;
                }
            }
        }

        private void Read_lines()
        {
            while (!closed)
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
                catch (Exception)
                {
                    break;
                }
                Traffic?.Invoke("< " + line);
                string[] fields = RobotProtocol.Parse(line);
                lock (answer_lock)
                {
                    if (awaited_name != null && (fields[0] == awaited_name ||
                        (fields[0] == RobotProtocol.Error && fields.Length > 1 && fields[1] == awaited_name)))
                    {
                        answer = fields;
                        Monitor.PulseAll(answer_lock);
                    }
                }
                Message_received?.Invoke(fields);
            }
            closed = true;
            lock (answer_lock)
                Monitor.PulseAll(answer_lock);
        }

        public void Dispose()
        {
            closed = true;
            try
            {
                port.Close();
            }
            catch (Exception)
            {
            }
        }
    }
}
