using System;
using System.Collections.Generic;

namespace Server
{
    /// <summary> A test or calibration defined in the database, with its ordered commands. </summary>
    public class TestType
    {
        public int Test_id;
        public int Robot_type;
        public string Button_text;
        public string Button_image_path;
        public string Test_message;
        public string Test_image_path;
        public bool Show_in_tests;
        public bool Show_in_calibrations;
        public bool Show_in_bit_test;
        public bool Show_in_bit_calibration;
        public string Robot_configuration;
        public int Software_release_id;
        public int Software_test_id;
        public int Api_version_id;
        public List<TestCommandType> Test_commands = new List<TestCommandType>();
    }

    /// <summary> One step of a test: the robot command it sends and the result it expects. </summary>
    public class TestCommandType
    {
        public int Test_id;
        public int Command_order;
        public string Command_name;
        public string Robot_command;
        public int Api_test_id;
        public string Result_name;
        public double Result_min_value;
        public double Result_max_value;
        public string User_message;
        public string Image_path;
        public string Ok_button_text;
        public string Cancel_button_text;
    }

    /// <summary> A software version of one robot type and the ESBs it serves. </summary>
    public class SoftwareVerions
    {
        public int robot_type;
        public string version_name;
        public int software_release_id;
        public List<string> esb = new List<string>();
    }

    /// <summary> Inactive hours, inactive days, program and zones of the robot's lawn. </summary>
    public class LawnOptionsInfo
    {
        public bool[] inactive_days = new bool[7];
        public bool incative_time1_enable;
        public bool incative_time2_enable;
        public TimeSpan inactive_hour_from_1;
        public TimeSpan inactive_hour_to_1;
        public TimeSpan inactive_hour_from_2;
        public TimeSpan inactive_hour_to_2;
        public bool program_enable;
        public bool show_program_enable;
        public bool[] program_zones_enabled = new bool[7];
    }

    /// <summary> The robot's weekly schedule. </summary>
    public class LawnOptionsAlternativeInfo
    {
        public bool program_schedule_on_off;
        public bool[] active_days = new bool[7];
        public TimeSpan[] departure_time = new TimeSpan[7];
        public string[] mow_time_required = new string[7];
        public int[] active_zones = new int[7];
    }

    /// <summary> The connected robot's identity. </summary>
    public class RobotInfo
    {
        public GlobalVariables.RobotType Robot_type;
        public string Serial_number;
        public int Software_release_id;
        public int Software_test_id;
        public int Api_version_id;
        public string Robot_configuration;
    }

    public class DealerInfo
    {
        public string Dealer_logo_image_path;
    }
}
