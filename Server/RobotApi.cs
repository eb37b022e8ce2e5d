using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using static Server.GlobalVariables;

namespace Server
{
    /// <summary>
    /// The robot API data (RobotApi.xml, shipped beside Server): the messages with their ordered
    /// parameters for each robot type, the eeprom parameters and strings, the miscellaneous
    /// commands, the BIT tests and the debug groups. An element's robot attribute lists the robot
    /// types it belongs to; without it, it belongs to all.
    /// </summary>
    public static class RobotApi
    {
        public static readonly XElement Data = XElement.Load(Path.Combine(Path.GetDirectoryName(typeof(RobotApi).Assembly.Location), "RobotApi.xml"));

        public static bool For_robot(XElement element, RobotType robot_type)
        {
            string robots = (string)element.Attribute("robot");
            return robots == null || robots.Split(' ').Contains(robot_type.ToString());
        }

        public static IEnumerable<XElement> Elements(string name, RobotType robot_type)
        {
            return Data.Elements(name).Where(element => For_robot(element, robot_type));
        }

        public static int Id(XElement element) => (int)element.Attribute("id");

        public static string Name(XElement element) => (string)element.Attribute("name");

        public static IEnumerable<XElement> Messages => Data.Elements("message");

        public static int Message_id(string message_name)
        {
            XElement message = Messages.FirstOrDefault(element => Name(element) == message_name);
            if (message == null)
                throw new KeyNotFoundException("No robot message named " + message_name);
            return Id(message);
        }

        /// <summary> The ordered parameter names of a message for a robot type. </summary>
        public static List<string> Parameters(string message_name, RobotType robot_type)
        {
            XElement list = Messages.First(element => Name(element) == message_name)
                .Elements("parameters").FirstOrDefault(element => For_robot(element, robot_type));
            return Words(list?.Value);
        }

        /// <summary> The names in a list of the data, separated by white space. </summary>
        public static List<string> Words(string list)
        {
            return (list ?? string.Empty).Split((char[])null, StringSplitOptions.RemoveEmptyEntries).ToList();
        }

        /// <summary> Parameter name to its index in the message's api_parameters. </summary>
        public static Dictionary<string, int> Parameter_dictionary(string message_name, RobotType robot_type)
        {
            List<string> names = Parameters(message_name, robot_type);
            Dictionary<string, int> dictionary = new Dictionary<string, int>();
            for (int i = 0; i < names.Count; i++)
                dictionary[names[i]] = i;
            return dictionary;
        }

        /// <summary> Id to name of an element kind (eeprom_parameter, eeprom_string, miscellaneous, ...). </summary>
        public static Dictionary<int, string> Names(string element_name, RobotType robot_type)
        {
            return Elements(element_name, robot_type).ToDictionary(Id, Name);
        }

        /// <summary> The default value of each eeprom parameter of a robot type, by id. </summary>
        public static Dictionary<int, long> Eeprom_defaults(RobotType robot_type)
        {
            return Elements("eeprom_parameter", robot_type).ToDictionary(Id, element => (long)element.Attribute("default"));
        }

        public static long Eeprom_default(RobotType robot_type, int id)
        {
            return Eeprom_defaults(robot_type).TryGetValue(id, out long value) ? value : 0;
        }
    }
}
