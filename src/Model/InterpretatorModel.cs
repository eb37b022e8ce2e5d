/*
 * Defines two view-model rows made of string fields. One pairs an input name and value with an
 * output name and value, plus error and warning text. The other holds a test, its command, and a
 * result with minimum and maximum bounds. Each property setter stores its field and then calls
 * On_property_changed with the property's name, so bound views can refresh one column at a time.
 * No value is parsed or checked here; every field is text and starts as null.
 */
using Server;
using static Server.GlobalVariables;

namespace GUI.Model
{
    public class BitsParamModel : ViewModelBase
    {
        /// <summary>
        /// Row_number is a public field, not a property, so assigning it sends no change
        /// notification.
        /// </summary>
        public int Row_number;
        private string input_name;
        private string input_value;
        private string output_name;
        private string output_value;
        private string error_message;
        private string warning_message;

        public string Input_name
        {
            get
            {
                return input_name;
            }

            set
            {
                input_name = value;
                // The string passed must match the property name exactly; renaming the property
                // without changing it leaves listeners watching the old name.
                On_property_changed("Input_name");
            }
        }

        public string Input_value
        {
            get
            {
                return input_value;
            }

            set
            {
                input_value = value;
                On_property_changed("Input_value");
            }
        }
        public string Output_name
        {
            get
            {
                return output_name;
            }

            set
            {
                output_name = value;
                On_property_changed("Output_name");
            }
        }
        public string Output_value
        {
            get
            {
                return output_value;
            }

            set
            {
                output_value = value;
                On_property_changed("Output_value");
            }
        }

        public string Error_message
        {
            get
            {
                return error_message;
            }

            set
            {
                // Error and warning text are held separately, so a row can carry both at once.
                error_message = value;
                On_property_changed("Error_message");
            }
        }

        public string Warning_message
        {
            get
            {
                return warning_message;
            }

            set
            {
                warning_message = value;
                On_property_changed("Warning_message");
            }
        }
    }

    /// <summary>
    /// One diagnostic result row. The minimum and maximum are kept as text beside the value, and
    /// this class does no comparison.
    /// </summary>
    public class DiagnosticBitsParamModel : ViewModelBase
    {
        private string test_name;
        private string command_name;
        private string result_name;
        private string result_value;
        private string result_min_value;
        private string result_max_value;

        public string Test_name
        {
            get
            {
                return test_name;
            }

            set
            {
                test_name = value;
                On_property_changed("Test_name");
            }
        }
        public string Command_name
        {
            get
            {
                return command_name;
            }

            set
            {
                command_name = value;
                On_property_changed("Command_name");
            }
        }
        public string Result_name
        {
            get
            {
                return result_name;
            }

            set
            {
                result_name = value;
                On_property_changed("Result_name");
            }
        }
        public string Result_value
        {
            get
            {
                return result_value;
            }

            set
            {
                result_value = value;
                On_property_changed("Result_value");
            }
        }


        public string Result_min_value
        {
            get
            {
                return result_min_value;
            }

            set
            {
                // Each bound notifies only under its own name; changing it does not announce
                // Result_value.
                result_min_value = value;
                On_property_changed("Result_min_value");
            }
        }

        public string Result_max_value
        {
            get
            {
                return result_max_value;
            }

            set
            {
                result_max_value = value;
                // Same pattern as the other setters: assign first, then notify, so listeners read
                // the new value.
                On_property_changed("Result_max_value");
            }
        }

    }
}
