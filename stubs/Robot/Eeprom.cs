// Robot stand-in, its eeprom writes, factory defaults, restart, extra functions, motors and
// miscellaneous commands (see Robot.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Server;
using static Server.GlobalVariables;

namespace Robot
{
    public partial class Robot
    {
        /// <summary> How long a restart keeps the robot silent. </summary>
        public int Restart_ms = 3000;
        private DateTime restarting_until;

        /// <summary> While it restarts the robot answers nothing. </summary>
        private bool Restarting => DateTime.UtcNow < restarting_until;

        public HashSet<ExtraFunctionType> Extra_functions = new HashSet<ExtraFunctionType>();

        /// <summary> The motors' directions and pwm, under the telemetry keys of this robot type. </summary>
        public Dictionary<string, double> Motor_values = new Dictionary<string, double>();
        private Timer mow_timer;

        /// <summary> The miscellaneous commands received, as id and bytes, in order. </summary>
        public List<(int id, byte[] bytes)> Miscellaneous_received = new List<(int, byte[])>();

        partial void Register_eeprom()
        {
            Stop_motors();
            commands["eeprom_param_set"] = request =>
            {
                int id = int.Parse(request[1]);
                Eeprom_param(id);
                Eeprom_params[id] = uint.Parse(request[2]);
                return new object[] { id, Eeprom_params[id] };
            };
            commands["eeprom_string_set"] = request =>
            {
                int id = int.Parse(request[1]);
                XElement element = RobotApi.Elements("eeprom_string", Type).FirstOrDefault(e => RobotApi.Id(e) == id)
                    ?? throw new RefusedException("no eeprom string " + id);
                if (request[2].Length > (int)element.Attribute("max_length"))
                    throw new RefusedException("eeprom string " + id + " longer than " + (int)element.Attribute("max_length"));
                Eeprom_strings[id] = request[2];
                return new object[] { id, request[2] };
            };
            commands["factory_default"] = request =>
            {
                List<XElement> set = RobotApi.Elements("eeprom_parameter", Type)
                    .Where(e => ((string)e.Attribute("factory_default") ?? "").Split(' ').Contains(request[1])).ToList();
                if (set.Count == 0)
                    throw new RefusedException("no factory default " + request[1]);
                foreach (XElement parameter in set)
                    Eeprom_params[RobotApi.Id(parameter)] = (long)parameter.Attribute("default");
                return new object[] { request[1] };
            };
            commands["reset"] = _ =>
            {
                restarting_until = DateTime.UtcNow.AddMilliseconds(Restart_ms);
                Stop_streams();
                Stop_motors();
                return new object[0];
            };
            commands["extra_function"] = request =>
            {
                if (!Enum.TryParse(request[1], out ExtraFunctionType function))
                    throw new RefusedException("no extra function " + request[1]);
                Extra_functions.Add(function);
                return new object[] { function };
            };
            commands["drive_motors"] = request =>
            {
                Set_drive(byte.Parse(request[1]), byte.Parse(request[2]), byte.Parse(request[3]), byte.Parse(request[4]));
                return request.Skip(1).ToArray<object>();
            };
            commands["mow_motors"] = request =>
            {
                int timeout = int.Parse(request[1]);
                Set_mow(byte.Parse(request[2]), byte.Parse(request[3]), byte.Parse(request[4]), byte.Parse(request[5]));
                mow_timer?.Dispose();
                if (timeout > 0)
                    mow_timer = new Timer(_ => Set_mow(0, 0, 0, 0), null, timeout, Timeout.Infinite);
                return request.Skip(1).ToArray<object>();
            };
            commands["miscellaneous"] = request =>
            {
                int id = int.Parse(request[1]);
                if (!RobotApi.Names("miscellaneous", Type).ContainsKey(id))
                    throw new RefusedException("no miscellaneous command " + id);
                lock (Miscellaneous_received)
                    Miscellaneous_received.Add((id, request.Skip(2).Select(byte.Parse).ToArray()));
                return new object[] { id };
            };
        }

        private void Stop_motors()
        {
            mow_timer?.Dispose();
            Set_mow(0, 0, 0, 0);
            Set_drive(0, 0, 0, 0);
        }

        private void Set_drive(byte direction_left, byte direction_right, byte pwm_left, byte pwm_right)
        {
            lock (Motor_values)
            {
                Motor_values["drive_left_direction"] = direction_left;
                Motor_values["drive_right_direction"] = direction_right;
                Motor_values["drive_left_pwm"] = pwm_left;
                Motor_values["drive_right_pwm"] = pwm_right;
            }
        }

        /// <summary> RS has two mow motors; RC and RX one, under unprefixed keys, driven by the right-hand values. </summary>
        private void Set_mow(byte pwm_left, byte pwm_right, byte direction_left, byte direction_right)
        {
            lock (Motor_values)
            {
                if (Type == RobotType.RS)
                {
                    Motor_values["mow_left_pwm"] = pwm_left;
                    Motor_values["mow_right_pwm"] = pwm_right;
                    Motor_values["mow_left_direction"] = direction_left;
                    Motor_values["mow_right_direction"] = direction_right;
                }
                else
                {
                    Motor_values["mow_pwm"] = pwm_right;
                    Motor_values["mow_direction"] = direction_right;
                }
            }
        }
    }
}
