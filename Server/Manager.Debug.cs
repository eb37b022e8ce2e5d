using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Server.Events;
using static Server.GlobalVariables;

namespace Server
{
    /// <summary>
    /// Manager: analog data and the robot's debug output.
    /// </summary>
    public static partial class Manager
    {
        private const string DEBUG_MISC_BITMAP = "API_EEPROM_PARAM_ID_DEBUG_MISC_BITMAP";

        /// <summary> The debug parameters shown (Show_param), by debug group. </summary>
        private static readonly HashSet<(DebugTypes, string)> shown_debug_parameters = new HashSet<(DebugTypes, string)>();

        /// <summary> Starts or stops the robot's analog readings (AnalogDataResponseEvent). </summary>
        public static void Robot_enable_analog_data(bool enable)
        {
            Robot_request("analog_data_enable", enable ? 1 : 0);
        }

        /// <summary> Starts or stops the robot's debug output (DebugEvent). </summary>
        public static void Robot_debug_enable(bool enable)
        {
            Robot_request("debug_enable", enable ? 1 : 0);
        }

        /// <summary> Sets which debug groups the robot sends: bit i for the group of DebugTypes i+1. </summary>
        public static void Set_robot_debug_misc_bitmap(uint bitmap)
        {
            Robot_request("debug_misc_bitmap", bitmap);
        }

        /// <summary> The parameters of a debug group, or of every group for MiscDebugType. </summary>
        public static List<DebugInfoType> Get_robot_gebug_setting(DebugTypes debug_type)
        {
            return RobotApi.Elements("debug_group", Connected_robot_type)
                .Where(group => debug_type == DebugTypes.MiscDebugType || RobotApi.Id(group) + 1 == (int)debug_type)
                .Select(group => Debug_info(group, null)).ToList();
        }

        /// <summary> Whether a debug parameter arrives with Show_param set. </summary>
        public static void Set_robot_gebug_parameter_visibility(DebugTypes debug_type, string parameter_name, bool visible)
        {
            lock (shown_debug_parameters)
            {
                if (visible)
                    shown_debug_parameters.Add((debug_type, parameter_name));
                else
                    shown_debug_parameters.Remove((debug_type, parameter_name));
            }
        }

        /// <summary> A debug group's parameters, with their values when given. </summary>
        private static DebugInfoType Debug_info(XElement group, string[] values)
        {
            DebugTypes debug_type = (DebugTypes)(RobotApi.Id(group) + 1);
            List<string> names = RobotApi.Words(group.Value);
            lock (shown_debug_parameters)
                return new DebugInfoType
                {
                    Debug_gruop_name = RobotApi.Name(group),
                    Debug_data = names.Select((name, i) => new DebugDataType
                    {
                        Name = name,
                        Value = values?[i],
                        Show_param = shown_debug_parameters.Contains((debug_type, name)),
                    }).ToList(),
                };
        }

        static partial void Add_debug_stream_handlers()
        {
            // analog_data|<values in the API data's order for the robot type>
            Stream_handlers["analog_data"] = fields =>
            {
                Store_response("analog_data", fields);
                Publisher.Instance.Publish(new AnalogDataResponseEvent
                {
                    Response_info = Response_info,
                    Analog_data_dictionary = RobotApi.Parameter_dictionary("analog_data", Connected_robot_type),
                });
            };
            // debug|<text>[|<debug group id>|<its values>]
            Stream_handlers["debug"] = fields =>
            {
                XElement group = fields.Length > 2
                    ? RobotApi.Elements("debug_group", Connected_robot_type).First(element => RobotApi.Id(element) == int.Parse(fields[2]))
                    : null;
                Publisher.Instance.Publish(new DebugEvent
                {
                    Debug_data = fields[1],
                    Debug_smart_data = group == null ? null : Debug_info(group, fields.Skip(3).ToArray()),
                });
            };
        }
    }
}
