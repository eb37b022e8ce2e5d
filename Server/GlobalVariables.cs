using System.Collections.Generic;

namespace Server
{
    public static class GlobalVariables
    {
        public enum RobotType { None = 0, RS = 1, RC = 2, RX = 3, RPZ_v3 = 4 }

        /// <summary> Member names are the captions the dialogs show and parse back. </summary>
        public enum DialogsUserButton { None, Ok, Cancel, Yes, No, unknown, Not_save, DIALOGS_USER_BUTTON_START_TEST }

        public enum ProccesState { Start, In_progress, Wait_to_robot, Completed }

        public enum TestState { TEST_RUNNING, TEST_PASS, TEST_FAIL, TEST_CANCELED }

        public enum FactoryDefaultType { invalid, Software_update, Hardware_replacment, Setting, Service_default }

        public enum DeviceType { RobotSerial }

        public enum ConnectionType { Serial }

        public enum DealerDetails { Image_path }

        public enum ExtraFunctionType { EnableFinalTest }

        /// <summary> The byte of a fake button press: the button's index on the Buttons panel. </summary>
        public enum FakeButtons { FakeButtonGo, FakeButtonCancel, FakeButtonUp, FakeButtonDown }

        /// <summary> The debug groups: value i+1 is the group at bit i of the misc debug bitmap. </summary>
        public enum DebugTypes { MiscDebugType = 0, Drive, Mow, Wire, Navigation, Battery, Charging, Bumper, Ir, Rain, Tilt, Temperatures, Handle, Front_wheel, System_switch, Buttons, Boundary, Gps, Communication }

        /// <summary> The misc debug bitmap's groups, bit i for member i. </summary>
        public enum MiscDebugType { Drive, Mow, Wire, Navigation, Battery, Charging, Bumper, Ir, Rain, Tilt, Temperatures, Handle, Front_wheel, System_switch, Buttons, Boundary, Gps, Communication }

        /// <summary> One value of a robot message: numeric, or text for string parameters. </summary>
        public class ApiParameter
        {
            public double parameter;
            public string parameter_string;
        }

        /// <summary> The latest response of one robot message, its values in the API data's order. </summary>
        public class ResponseInfoType
        {
            public int message_id;
            public string message_name;
            public List<ApiParameter> api_parameters = new List<ApiParameter>();
        }

        public class DebugDataType
        {
            public string Name { get; set; }
            public string Value { get; set; }
            public bool Show_param { get; set; }
        }

        /// <summary> A debug group and its parameters. </summary>
        public class DebugInfoType
        {
            public string Debug_gruop_name { get; set; }
            public List<DebugDataType> Debug_data { get; set; } = new List<DebugDataType>();
        }

        /// <summary> The robot's eeprom parameter values, by parameter id, read when the robot connects. </summary>
        public static Dictionary<int, long> Eeprom_param_values = new Dictionary<int, long>();
    }
}
