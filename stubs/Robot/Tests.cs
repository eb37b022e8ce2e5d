// Robot stand-in, its test commands, calibrations and BIT tests (see Robot.cs): each computes its
// result from the robot's eeprom and telemetry values, and a BIT test from the inputs it is given.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Server;
using Server.Communication;

namespace Robot
{
    public partial class Robot
    {
        /// <summary> The wire amplitude the robot's wire gain is set for; the gain it needs scales with it. </summary>
        public const double NOMINAL_WIRE_AMPLITUDE = 800;

        /// <summary> Motors (as in the telemetry keys) that are disconnected: they draw no current and don't turn. </summary>
        public HashSet<string> Broken_motors = new HashSet<string>();

        partial void Register_tests()
        {
            // The wire gain the robot needs for the weaker of the amplitudes its wire sensors hear.
            commands["wire_gain_test"] = _ =>
            {
                double amplitude = Math.Min(Reading("wire_left_amplitude"), Reading("wire_right_amplitude"));
                if (amplitude <= 0)
                    throw new RefusedException("No wire signal");
                return new object[] { Math.Round(Eeprom_param(1) * NOMINAL_WIRE_AMPLITUDE / amplitude) };
            };
            // The tilt offset (tenths of a degree) that levels the robot's reading, kept in its eeprom.
            commands["tilt_calibration"] = _ =>
            {
                Eeprom_params[5] = -(long)Reading("tilt_angle_vertical");
                return new object[] { Eeprom_params[5] };
            };
            commands["bit_test"] = request =>
            {
                int id = int.Parse(request[1]);
                XElement test = RobotApi.Elements("bit_test", Type).FirstOrDefault(element => (int?)element.Attribute("id") == id)
                    ?? throw new RefusedException("no BIT test " + id);
                double[] inputs = request.Skip(2).Select(RobotProtocol.Number).ToArray();
                (double[] outputs, int failures, int time_ms) = Bit_test(RobotApi.Name(test), inputs);
                double battery_voltage = Enumerable.Range(1, 8).Sum(cell => Reading($"battery_cell_{cell}_voltage"));
                return new object[] { id, battery_voltage, failures, time_ms }.Concat(outputs.Cast<object>()).ToArray();
            };
        }

        private double Reading(string key)
        {
            lock (Telemetry_values)
                return Telemetry_values.GetValueOrDefault(key);
        }

        /// <summary> The outputs, the failure bitmap (bits as in the API data) and the time a BIT test takes. </summary>
        private (double[], int, int) Bit_test(string name, double[] inputs)
        {
            switch (name)
            {
                case "BIT_DRIVE_MOTORS":
                    return Motors_test(new[] { "drive_left", "drive_right" }, inputs, 6, 1200, 4);
                case "BIT_MOW_MOTORS":
                    return Motors_test(new[] { "mow_left", "mow_right" }, inputs, 8, 1600, 12);
                case "BIT_MOW_MOTOR":
                    return Motors_test(new[] { "mow" }, inputs, 8, 1600, 0);
                case "BIT_WIRE_SENSORS":
                    double left = Reading("wire_left_amplitude"), right = Reading("wire_right_amplitude");
                    int wire_failures = (left <= 0 ? 1 : 0) | (right <= 0 ? 2 : 0) | (Math.Min(left, right) < NOMINAL_WIRE_AMPLITUDE / 2 ? 4 : 0);
                    return (new[] { Reading("Wire_state") }, wire_failures, 200);
                default:
                    bool tilt_silent = new[] { "x", "y", "z" }.All(axis => Reading($"accelerometer_{axis}_reading") == 0);
                    double[] states = { Reading("tilt_state"), Reading("bumper_state"), Reading("handle_state") };
                    return (states, (tilt_silent ? 1 : 0) | (states[1] != 0 ? 2 : 0) | (states[2] != 0 ? 4 : 0), 200);
            }
        }

        /// <summary>
        /// Runs each motor at its pwm input for two seconds: its current (mA per pwm) and, when
        /// turn is given, how far it turned (per pwm). Bits: motor i draws no current (i), over
        /// the limit (n + i), does not turn (2n + i).
        /// </summary>
        private (double[], int, int) Motors_test(string[] motors, double[] pwm, double current_per_pwm, double current_limit, double turn)
        {
            int n = motors.Length, failures = 0;
            double[] outputs = new double[turn > 0 ? 2 * n : n];
            for (int i = 0; i < n; i++)
            {
                bool connected = !Broken_motors.Contains(motors[i]);
                outputs[i] = connected ? Math.Round(pwm[i] * current_per_pwm) : 0;
                failures |= (pwm[i] > 0 && outputs[i] == 0 ? 1 : 0) << i | (outputs[i] > current_limit ? 1 : 0) << (n + i);
                if (turn > 0)
                {
                    outputs[n + i] = connected ? Math.Round(pwm[i] * turn) : 0;
                    failures |= (pwm[i] > 0 && outputs[n + i] == 0 ? 1 : 0) << (2 * n + i);
                }
            }
            return (outputs, failures, 2000);
        }
    }
}
