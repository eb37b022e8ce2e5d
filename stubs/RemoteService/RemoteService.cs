// Stand-in for the remote service (a server elsewhere that commands the service programs of other
// machines), which is not rebuilt here: a plain HTTP server on this machine that opens sessions,
// queues the requests a remote operator gives for a session, hands them to Server and keeps what
// Server sends back (answers and telemetry).
//
// Bodies are plain text, one line per item; values go in the query string:
//   POST /open?serial=S&station=N   -> the new session id
//   POST /close?session=I
//   POST /queue?session=I           body: a robot request line (name|field...) -> its request id
//   GET  /pull?session=I            -> the queued requests, "request id|name|field..." each, taken off the queue
//   POST /answer?session=I&request=R  body: the robot's answer line
//   POST /telemetry?session=I       body: "name|value" lines
//   GET  /kept?session=I            -> the answers ("request id|answer line"), then the telemetry lines
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

namespace RemoteService
{
    public class RemoteService
    {
        public static void Main(string[] args)
        {
            RemoteService service = new RemoteService(args.Length > 0 ? args[0] : "http://127.0.0.1:5080/");
            Console.WriteLine("Remote service on " + service.listener.Prefixes.First());
            Thread.Sleep(Timeout.Infinite);
        }

        public class Session
        {
            public string Robot_serial_number, Station_name;
            public bool Open = true;
            public List<string> Requests = new List<string>();
            public List<string> Answers = new List<string>();
            public List<string> Telemetry = new List<string>();
        }

        /// <summary> Every session opened, by id, with what it was sent. </summary>
        public readonly Dictionary<int, Session> Sessions = new Dictionary<int, Session>();
        private readonly HttpListener listener = new HttpListener();
        private int last_request_id;

        /// <summary> Starts serving on the prefix (e.g. http://127.0.0.1:5080/). </summary>
        public RemoteService(string prefix)
        {
            listener.Prefixes.Add(prefix);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                try
                {
                    Answer(listener.GetContext());
                }
                catch (Exception exception)
                {
                    // A request the listener answered itself (e.g. a POST without a length), or the stop.
                    if (listener.IsListening)
                        Console.Error.WriteLine(exception.Message);
                }
            }
        }

        private void Answer(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string body = new StreamReader(request.InputStream).ReadToEnd();
            string answer = string.Empty;
            lock (Sessions)
            {
                Sessions.TryGetValue(int.TryParse(request.QueryString["session"], out int id) ? id : 0, out Session session);
                string path = request.Url.AbsolutePath;
                if (path == "/open")
                {
                    Sessions[Sessions.Count + 1] = new Session { Robot_serial_number = request.QueryString["serial"], Station_name = request.QueryString["station"] };
                    answer = Sessions.Count.ToString();
                }
                else if (session == null)
                    context.Response.StatusCode = 404;
                else if (path == "/close")
                    session.Open = false;
                else if (path == "/queue")
                {
                    session.Requests.Add(++last_request_id + "|" + body.Trim());
                    answer = last_request_id.ToString();
                }
                else if (path == "/pull")
                {
                    answer = string.Join("\n", session.Requests);
                    session.Requests.Clear();
                }
                else if (path == "/answer")
                    session.Answers.Add(request.QueryString["request"] + "|" + body.Trim());
                else if (path == "/telemetry")
                    session.Telemetry.AddRange(body.Split('\n', StringSplitOptions.RemoveEmptyEntries));
                else if (path == "/kept")
                    answer = string.Join("\n", session.Answers.Concat(session.Telemetry));
                else
                    context.Response.StatusCode = 404;
            }
            byte[] bytes = Encoding.UTF8.GetBytes(answer);
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }
}
