using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Server.Communication;
using Server.Events;
using static Server.GlobalVariables;

namespace Server
{
    /// <summary>
    /// Manager: robot tests, calibrations and BIT tests.
    /// </summary>
    public static partial class Manager
    {
        public const string TEST_PASS = "Test Pass\r\n";
        private const string TEST_CANCELED_RESULT = "Canceled\r\n";

        private static CancellationTokenSource test_cancel = new CancellationTokenSource();
        private static TaskCompletionSource<DialogsUserButton> user_response = new TaskCompletionSource<DialogsUserButton>();

        /// <summary>
        /// Runs a test or calibration of the database on the robot, step by step in the
        /// background, in place of any test still running. Each step is reported in
        /// UpdateTestTreeEvent; a step with a user message first asks the user in TestResultEvent
        /// (TEST_RUNNING) and goes on only with its Ok button. The test stops at the first step
        /// that fails and ends with TestResultEvent in TEST_PASS, TEST_FAIL or TEST_CANCELED.
        /// </summary>
        public static Task Start_test(int test_id)
        {
            CancellationTokenSource cancel = new CancellationTokenSource();
            Interlocked.Exchange(ref test_cancel, cancel).Cancel();
            return Task.Run(() => Run_test(test_id, cancel.Token));
        }

        private static async Task Run_test(int test_id, CancellationToken cancel)
        {
            TestState state = TestState.TEST_PASS;
            string message;
            try
            {
                TestType test = Get_test_types().Find(candidate => candidate.Test_id == test_id)
                    ?? throw new KeyNotFoundException("No test " + test_id);
                message = test.Button_text + ": Test Pass";
                foreach (TestCommandType command in test.Test_commands)
                {
                    string result = TEST_PASS;
                    if ((command.User_message != string.Empty && await Ask_user(command, cancel).ConfigureAwait(false) != Button(command.Ok_button_text))
                        || cancel.IsCancellationRequested)
                        result = TEST_CANCELED_RESULT;
                    else if (command.Robot_command != string.Empty)
                        result = Robot_step(command);
                    bool robot_step = command.Robot_command != string.Empty;
                    Publisher.Instance.Publish(new UpdateTestTreeEvent
                    {
                        Is_test = test.Show_in_tests,
                        Is_calibration = test.Show_in_calibrations,
                        Test_tree = new TestTreeType
                        {
                            Test_Name = test.Button_text,
                            Command_Name = command.Command_name,
                            Result_Name = command.Result_name,
                            Result_value = result,
                            Result_min_value = robot_step ? command.Result_min_value.ToString() : string.Empty,
                            Result_max_value = robot_step ? command.Result_max_value.ToString() : string.Empty,
                        },
                    });
                    if (result != TEST_PASS)
                    {
                        state = result == TEST_CANCELED_RESULT ? TestState.TEST_CANCELED : TestState.TEST_FAIL;
                        message = test.Button_text + ": " + command.Command_name + ": " + result.TrimEnd();
                        break;
                    }
                }
                if (test.Show_in_calibrations && state == TestState.TEST_PASS)
                    Record_service_operation("Calibration", test.Button_text);
            }
            catch (Exception exception)
            {
                Catch_exception(exception, nameof(Start_test));
                state = TestState.TEST_FAIL;
                message = exception.Message;
            }
            Publisher.Instance.Publish(new TestResultEvent
            {
                Test = new TestStatusType { Test_state = state },
                User_message = message,
                Image_path = string.Empty,
                Ok_button_text = DialogsUserButton.Ok,
                Cancel_button_text = DialogsUserButton.None,
            });
        }

        /// <summary> Runs a step's command on the robot: TEST_PASS when the value it answers is in the step's range, else why not. </summary>
        private static string Robot_step(TestCommandType command)
        {
            string[] answer = Link?.Request(REQUEST_TIMEOUT, command.Robot_command);
            if (answer == null)
                return "No answer from the robot\r\n";
            if (answer[0] == RobotProtocol.Error)
                return answer[2] + "\r\n";
            double value = RobotProtocol.Number(answer[1]);
            return value >= command.Result_min_value && value <= command.Result_max_value ? TEST_PASS : answer[1] + " is out of range\r\n";
        }

        /// <summary> Asks the user a step's question and waits for the answer (Cancel when the test is cancelled). </summary>
        private static async Task<DialogsUserButton> Ask_user(TestCommandType command, CancellationToken cancel)
        {
            TaskCompletionSource<DialogsUserButton> response = new TaskCompletionSource<DialogsUserButton>(TaskCreationOptions.RunContinuationsAsynchronously);
            user_response = response;
            using (cancel.Register(() => response.TrySetResult(DialogsUserButton.Cancel)))
            {
                Publisher.Instance.Publish(new TestResultEvent
                {
                    Test = new TestStatusType { Test_state = TestState.TEST_RUNNING },
                    User_message = command.User_message,
                    Image_path = command.Image_path,
                    Ok_button_text = Button(command.Ok_button_text),
                    Cancel_button_text = Button(command.Cancel_button_text),
                });
                return await response.Task.ConfigureAwait(false);
            }
        }

        private static DialogsUserButton Button(string name)
        {
            return Enum.TryParse(name, out DialogsUserButton button) ? button : DialogsUserButton.None;
        }

        /// <summary> The user's answer to the question of the running test (answers to no question are dropped). </summary>
        public static void User_response_ready(DialogsUserButton button)
        {
            user_response.TrySetResult(button);
        }

        /// <summary> Stops the running test: it ends as TEST_CANCELED. </summary>
        public static void Cancel_diagnostic_proccess()
        {
            test_cancel.Cancel();
        }

        /// <summary> A BIT test of the connected robot's type by its id, or null. </summary>
        private static XElement Bit_test(int api_test_id)
        {
            return RobotApi.Elements("bit_test", Connected_robot_type).FirstOrDefault(test => (int?)test.Attribute("id") == api_test_id);
        }

        private static List<string> Words(XElement element, string attribute)
        {
            return RobotApi.Words((string)element?.Attribute(attribute));
        }

        /// <summary> Reports a BIT test's inputs with their default values in BitTestInputsEvent. </summary>
        public static void Get_bit_test_input_params(int api_test_id)
        {
            XElement test = Bit_test(api_test_id);
            Publisher.Instance.Publish(new BitTestInputsEvent { Input_names = Words(test, "inputs"), Input_values = Words(test, "defaults") });
        }

        /// <summary>
        /// Runs a BIT test on the robot repeat times with its default inputs, those changed
        /// (by input index) replaced, and reports each run's outputs (those of every BIT test,
        /// then the test's own) and the messages of its failure bits in BitTestResultsEvent, on
        /// the calling thread (the Test tab fills its grid from the event).
        /// </summary>
        public static void Start_bit_test(int repeat, int api_test_id, Dictionary<int, string> changed_inputs)
        {
            XElement test = Bit_test(api_test_id);
            if (test == null)
                return;
            List<string> inputs = Words(test, "defaults");
            foreach (KeyValuePair<int, string> input in changed_inputs ?? new Dictionary<int, string>())
                inputs[input.Key] = double.Parse(input.Value, CultureInfo.CurrentCulture).ToString(CultureInfo.InvariantCulture);
            List<string> names = Words(RobotApi.Data.Element("bit_test_header"), "outputs").Concat(Words(test, "outputs")).ToList();
            for (int run = 0; run < repeat; run++)
            {
                string[] answer = Link?.Request(REQUEST_TIMEOUT, "bit_test", new object[] { api_test_id }.Concat(inputs).ToArray());
                BitTestResultsEvent results = new BitTestResultsEvent();
                if (answer == null || answer[0] == RobotProtocol.Error)
                    results.Errors_messages.Add(answer?[2] ?? "No answer from the robot");
                else
                {
                    results.Output_names = names;
                    results.Output_values = answer.Skip(1).ToList();
                    results.Errors_messages = Get_bit_error_messages(RobotApi.Name(test), Connected_robot_type, int.Parse(answer[1 + names.IndexOf("failure_bitmap")]));
                }
                Publisher.Instance.Publish(results);
            }
        }
    }
}
