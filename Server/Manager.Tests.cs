using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using static Server.GlobalVariables;

namespace Server
{
    /// <summary>
    /// Manager: robot tests, calibrations and BIT tests.
    /// </summary>
    public static partial class Manager
    {
        public static Task Start_test(int test_id)
        {
            throw new NotImplementedException();
        }

        public static void User_response_ready(DialogsUserButton button)
        {
            throw new NotImplementedException();
        }

        public static void Cancel_diagnostic_proccess()
        {
            throw new NotImplementedException();
        }

        public static void Get_bit_test_input_params(int api_test_id)
        {
            throw new NotImplementedException();
        }

        public static void Start_bit_test(int repeat, int api_test_id, Dictionary<int, string> changed_inputs)
        {
            throw new NotImplementedException();
        }
    }
}
