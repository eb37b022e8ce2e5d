// Robot stand-in part: the robot's analog readings and its debug output, two streams it sends
// while enabled. The debug groups it sends are the bits of its misc debug bitmap, which it keeps
// in its eeprom parameter API_EEPROM_PARAM_ID_DEBUG_MISC_BITMAP.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Server;

namespace Robot
{
    public partial class Robot
    {
        public const int ANALOG_DATA_INTERVAL = 200;
        public const int DEBUG_INTERVAL = 50;

        /// <summary> The robot's analog readings, by the names the API data gives them (its telemetry reading where it has one). </summary>
        public Dictionary<string, double> Analog_readings;

        /// <summary> The values of the debug groups' parameters, by parameter name. </summary>
        public Dictionary<string, int> Debug_values;

        private int debug_bitmap_id;
        private int debug_turn;

        partial void Register_debug()
        {
            Analog_readings = RobotApi.Parameters("analog_data", Type).ToDictionary(name => name, name => Telemetry_values.GetValueOrDefault(name, 100));
            Debug_values = RobotApi.Elements("debug_group", Type).SelectMany(group => RobotApi.Words(group.Value)).Distinct().ToDictionary(name => name, name => 1);
            debug_bitmap_id = RobotApi.Elements("eeprom_parameter", Type).Where(element => RobotApi.Name(element) == "API_EEPROM_PARAM_ID_DEBUG_MISC_BITMAP").Select(RobotApi.Id).First();
            commands["analog_data_enable"] = request => Enable_stream(request, "analog_data", ANALOG_DATA_INTERVAL,
                () => RobotApi.Parameters("analog_data", Type).Select(name => (object)Analog_readings[name]).ToArray());
            commands["debug_enable"] = request => Enable_stream(request, "debug", DEBUG_INTERVAL, Next_debug_message);
            commands["debug_misc_bitmap"] = request =>
            {
                Eeprom_params[debug_bitmap_id] = uint.Parse(request[1]);
                return new object[] { Eeprom_params[debug_bitmap_id] };
            };
        }

        /// <summary>
        /// The next debug message: the groups set in the bitmap take turns; with none set, the
        /// robot's plain status text.
        /// </summary>
        private object[] Next_debug_message()
        {
            long bitmap = Eeprom_params[debug_bitmap_id];
            List<XElement> groups = RobotApi.Elements("debug_group", Type).Where(group => (bitmap >> RobotApi.Id(group) & 1) != 0).ToList();
            if (groups.Count == 0)
                return new object[] { $"{Type} {Serial_number}: no debug group set" };
            XElement next = groups[debug_turn++ % groups.Count];
            List<string> names = RobotApi.Words(next.Value);
            string text = RobotApi.Name(next) + ": " + string.Join(" ", names.Select(name => name + "=" + Debug_values[name]));
            return new object[] { text, RobotApi.Id(next) }.Concat(names.Select(name => (object)Debug_values[name])).ToArray();
        }
    }
}
