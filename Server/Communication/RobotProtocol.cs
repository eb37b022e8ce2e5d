using System;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Server.Communication
{
    /// <summary>
    /// The protocol of the serial link between Server and the robot, written once here and spoken
    /// by both sides.
    ///
    /// A message is one line of text ended by '\n': the message name, then its fields, all
    /// separated by '|':
    ///     telemetry|12450|1500|...
    /// Inside a field '\' is written "\\", '|' is written "\p" and a line break "\n".
    /// Numbers are written in the invariant culture.
    ///
    /// Server sends requests. The robot answers each with one line of the same name carrying the
    /// result, or with "error|&lt;request name&gt;|&lt;reason&gt;" when it can't do it. Streams that
    /// the robot sends unasked once they are enabled (telemetry, analog_data, debug) carry the
    /// name of their message too, so one reader serves answers and streams alike.
    /// </summary>
    public static class RobotProtocol
    {
        public const char Separator = '|';
        public const string Error = "error";

        public static string Frame(string name, params object[] fields)
        {
            StringBuilder line = new StringBuilder(name);
            foreach (object field in fields)
                line.Append(Separator).Append(Escape(Convert.ToString(field, CultureInfo.InvariantCulture)));
            return line.ToString();
        }

        public static string[] Parse(string line)
        {
            return line.TrimEnd('\r', '\n').Split(Separator).Select(Unescape).ToArray();
        }

        private static string Escape(string field)
        {
            return (field ?? string.Empty).Replace("\\", "\\\\").Replace("|", "\\p").Replace("\n", "\\n");
        }

        private static string Unescape(string field)
        {
            StringBuilder text = new StringBuilder();
            for (int i = 0; i < field.Length; i++)
            {
                if (field[i] == '\\' && i + 1 < field.Length)
                {
                    i++;
                    text.Append(field[i] == 'p' ? '|' : field[i] == 'n' ? '\n' : field[i]);
                }
                else
                    text.Append(field[i]);
            }
            return text.ToString();
        }

        public static double Number(string field)
        {
            return double.Parse(field, CultureInfo.InvariantCulture);
        }
    }
}
