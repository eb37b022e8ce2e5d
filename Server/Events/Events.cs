using System;
using System.Collections.Generic;
using System.Data;
using static Server.GlobalVariables;

namespace Server.Events
{
    /// <summary>
    /// Base of every event that Server raises through Publisher.
    /// </summary>
    public class BaseEventArgs : EventArgs
    {
        public DateTime Publish_time { get; set; } = DateTime.Now;
    }

    /// <summary> The robot on the link changed: its type, or None when no robot answers. </summary>
    public class ConnectedRobotChangeEvent : BaseEventArgs
    {
        public RobotType Robot_type;
    }

    /// <summary> Response_info holds the latest response of every message, indexed by message id. </summary>
    public class TelemetryResponseEvent : BaseEventArgs
    {
        public List<ResponseInfoType> Response_info;
        public Dictionary<string, int> Telemetry_data_dictionary;
    }

    public class AnalogDataResponseEvent : BaseEventArgs
    {
        public List<ResponseInfoType> Response_info;
        public Dictionary<string, int> Analog_data_dictionary;
    }

    public class EepromStringResponseEvent : BaseEventArgs
    {
        public List<ResponseInfoType> Response_info;
        public Dictionary<string, int> Eeprom_string_dictionary;
    }

    /// <summary> The progress of reading the robot's eeprom parameters. </summary>
    public class EepromParametersResponseEvent : BaseEventArgs
    {
        public bool Get_settings_init;
        public bool All_params_requested;
        public bool All_params_returned;
    }

    public class EepromParameterResponseEvent : BaseEventArgs
    {
        public string Param_name;
        public int Param_value;
    }

    public class TestTreeType
    {
        public string Test_Name;
        public string Command_Name;
        public string Result_Name;
        public string Result_value;
        public string Result_min_value;
        public string Result_max_value;
    }

    public class UpdateTestTreeEvent : BaseEventArgs
    {
        public bool Is_test;
        public bool Is_calibration;
        public bool Is_update;
        public TestTreeType Test_tree;
    }

    public class TestStatusType
    {
        public TestState Test_state;
    }

    public class TestResultEvent : BaseEventArgs
    {
        public TestStatusType Test = new TestStatusType();
        public string User_message;
        public string Image_path;
        public DialogsUserButton Ok_button_text;
        public DialogsUserButton Cancel_button_text;
    }

    public class ServerConnectionEvent : BaseEventArgs
    {
        public bool Download_files;
        public bool Ftp_connection;
        public List<TestType> Tests_type;
        public List<SoftwareVerions> Software_verions_table;
    }

    public class UserMessageEvent : BaseEventArgs
    {
        public string Header;
        public string Message;
        public string Image_path;
    }

    public class UpdateProgressBarEvent : BaseEventArgs
    {
        public double Status_bar_percent;
        public ProccesState Procces_state;
        public string Message;
    }

    public class SoftwareUpdatesEvent : BaseEventArgs
    {
        public bool Have_update;
        public bool Check_Fail;
        public string Error_message = string.Empty;
        public string Version_name;
    }

    /// <summary> The robot answered again (after a burn or a restart). </summary>
    public class RobotResponseEvent : BaseEventArgs
    {
        public RobotType Robot_type;
    }

    public class RemoteAccessEvent : BaseEventArgs
    {
        public string Robot_serial_number;
        public string Station_name;
        public int Session_id;
    }

    public class OperationLogResponseEvent : BaseEventArgs
    {
        public DataTable Operation_events_log_table;
        public DataTable Battery_run_time_log_table;
    }

    /// <summary> The last service operations recorded for the connected robot, newest first. </summary>
    public class LastRobotOperationResponseEvent : BaseEventArgs
    {
        public DataTable Last_robot_operation_table;
    }

    public class MainboardReplecementEvent : BaseEventArgs
    {
        public bool Software_update_fail;
        public bool Need_software_update;
        public string Message;
    }

    public class LawnOptionsResponseEvent : BaseEventArgs
    {
        public DataTable Lawn_options_table;
        public LawnOptionsInfo Lawn_options_info;
        public LawnOptionsAlternativeInfo Lawn_options_alternative_info;
    }

    /// <summary> One debug message of the robot: its text, and its parameters when it has a group. </summary>
    public class DebugEvent : BaseEventArgs
    {
        public string Debug_data;
        public DebugInfoType Debug_smart_data;
    }

    /// <summary> Server's own log for the developer: errors and the link's traffic. </summary>
    public class DebugerEvent : BaseEventArgs
    {
        public string Message;
    }

    public class BurningResponseEvent : BaseEventArgs
    {
        public bool Success;
        public string Message;
    }

    public class BitTestResultsEvent : BaseEventArgs
    {
        public List<string> Output_names = new List<string>();
        public List<string> Output_values = new List<string>();
        public List<string> Errors_messages = new List<string>();
    }

    public class BitTestInputsEvent : BaseEventArgs
    {
        public List<string> Input_names = new List<string>();
        public List<string> Input_values = new List<string>();
    }

    public class UserNotificationEvent : BaseEventArgs
    {
        public int Notification_number;
        public List<string> Notification_messages = new List<string>();
    }

    public class ServerSettingEvent : BaseEventArgs
    {
        public List<string> Server_com_ports;
    }
}
