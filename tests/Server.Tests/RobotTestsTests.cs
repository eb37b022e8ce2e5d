using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Server.Events;
using Xunit;
using static Server.GlobalVariables;

namespace Server.Tests
{
    public class RobotTestsTests
    {
        /// <summary> Runs a test, answering each question of the user with the button given; returns its events in order. </summary>
        private static async Task<List<BaseEventArgs>> Run(int test_id, DialogsUserButton answer)
        {
            var events = new List<BaseEventArgs>();
            EventHandler<BaseEventArgs> handler = (sender, e) =>
            {
                // Only test-tree updates and test results are kept, so the event list shows just
                // the run's steps and states.
                if (!(e is UpdateTestTreeEvent || e is TestResultEvent))
                    return;
                // Events can be raised from another thread, so additions to the list are locked.
                lock (events)
                    events.Add(e);
                // A result still in TEST_RUNNING is a question to the user, and each one is
                // answered with the given button.
                if (e is TestResultEvent { Test: { Test_state: TestState.TEST_RUNNING } })
                    Manager.User_response_ready(answer);
            };
            Publisher.Instance.Raise_custom_event += handler;
            try
            {
                await Manager.Start_test(test_id);
            }
            finally
            {
                // Unsubscribing in finally keeps this handler off the shared Publisher even when
                // the test throws.
                Publisher.Instance.Raise_custom_event -= handler;
            }
            return events;
        }

        [Fact]
        public async Task A_seeded_test_runs_its_steps_in_order_and_fails_out_of_range()
        {
            Robot.Robot robot = Link.Connect(RobotType.RS);
            List<BaseEventArgs> events = await Run(101, DialogsUserButton.Ok);
            // Only updates marked Is_test are steps. Their names give the order in which the steps
            // ran.
            List<TestTreeType> steps = events.OfType<UpdateTestTreeEvent>().Where(e => e.Is_test).Select(e => e.Test_tree).ToList();
            Assert.Equal(new[] { "Place the robot", "Wire gain" }, steps.Select(step => step.Command_Name));
            Assert.All(steps, step => Assert.Equal(Manager.TEST_PASS, step.Result_value));
            // The first event is the opening question, still in TEST_RUNNING, and the last one
            // holds the verdict.
            Assert.Equal(TestState.TEST_RUNNING, Assert.IsType<TestResultEvent>(events[0]).Test.Test_state);
            Assert.Equal(TestState.TEST_PASS, Assert.IsType<TestResultEvent>(events.Last()).Test.Test_state);

            // The wire gain the robot needs follows its eeprom gain: out of range, the test fails.
            robot.Eeprom_params[1] = 90;
            events = await Run(101, DialogsUserButton.Ok);
            // With eeprom gain 90, the wire gain step reports 91 as out of range.
            Assert.Equal("91 is out of range\r\n", events.OfType<UpdateTestTreeEvent>().Last().Test_tree.Result_value);
            Assert.Equal(TestState.TEST_FAIL, ((TestResultEvent)events.Last()).Test.Test_state);
        }

        [Fact]
        public async Task A_calibration_keeps_what_the_robot_measured()
        {
            Robot.Robot robot = Link.Connect(RobotType.RX);
            robot.Telemetry_values["tilt_angle_vertical"] = 23;
            List<BaseEventArgs> events = await Run(302, DialogsUserButton.Ok);
            Assert.All(events.OfType<UpdateTestTreeEvent>(), e => Assert.True(e.Is_calibration && e.Test_tree.Result_value == Manager.TEST_PASS));
            Assert.Equal(TestState.TEST_PASS, ((TestResultEvent)events.Last()).Test.Test_state);
            // The vertical tilt that the robot measured (23) is stored negated, as -23, in eeprom
            // parameter 5.
            Assert.Equal(-23, robot.Eeprom_params[5]);
        }

        [Fact]
        public async Task A_step_that_asks_the_user_waits_and_Cancel_ends_the_test()
        {
            Link.Connect(RobotType.RC);
            List<BaseEventArgs> events = await Run(201, DialogsUserButton.Cancel);
            // The Cancel answer ends test 201 after one tree update.
            Assert.Single(events.OfType<UpdateTestTreeEvent>());
            Assert.Equal(TestState.TEST_CANCELED, ((TestResultEvent)events.Last()).Test.Test_state);

            // Unanswered, the test waits; Cancel_diagnostic_proccess ends it.
            var asked = Link.Wait_for<TestResultEvent>();
            // Both waits start before the test does. The first catches the question; the second
            // skips running states and catches the final state.
            var ended = Link.Wait_for<TestResultEvent>(e => e.Test.Test_state != TestState.TEST_RUNNING);
            Task test = Manager.Start_test(201);
            Assert.Equal("Place the robot inside the perimeter wire", (await asked).User_message);
            // After 300 ms with no answer, the test must still be running.
            await Task.Delay(300);
            Assert.False(test.IsCompleted);
            Manager.Cancel_diagnostic_proccess();
            await test;
            Assert.Equal(TestState.TEST_CANCELED, (await ended).Test.Test_state);
        }

        [Fact]
        public async Task A_bit_test_runs_with_its_inputs_and_outputs_follow_a_changed_one()
        {
            Link.Connect(RobotType.RS);
            var inputs = Link.Wait_for<BitTestInputsEvent>();
            Manager.Get_bit_test_input_params(1);
            // Test 1 reports two inputs, the left and right drive PWM, each defaulting to 100.
            Assert.Equal(new[] { "drive_left_pwm", "drive_right_pwm" }, (await inputs).Input_names);
            Assert.Equal(new[] { "100", "100" }, (await inputs).Input_values);

            var results = Link.Wait_for<BitTestResultsEvent>();
            Manager.Start_bit_test(1, 1, null);
            BitTestResultsEvent defaults = await results;
            Assert.Equal("drive_left_current", defaults.Output_names[4]);
            // With null inputs the defaults are used. Outputs 4 and 5 are the left and right drive
            // currents, 600 each, and no errors are raised.
            Assert.Equal(new[] { "600", "600" }, defaults.Output_values.Skip(4).Take(2));
            Assert.Empty(defaults.Errors_messages);

            results = Link.Wait_for<BitTestResultsEvent>();
            Manager.Start_bit_test(1, 1, new Dictionary<int, string> { [0] = "250" });
            BitTestResultsEvent changed = await results;
            // Setting input 0 to 250 raises only the left current (1500) and adds a left
            // over-current error, while the right side stays at 600.
            Assert.Equal(new[] { "1500", "600" }, changed.Output_values.Skip(4).Take(2));
            Assert.Equal(new[] { "Left drive motor over current" }, changed.Errors_messages);
        }

        [Fact]
        public void A_test_whose_requirements_the_robot_does_not_meet_is_not_offered()
        {
            Link.Connect(RobotType.RS);
            // The filter of the Test tab's buttons.
            List<int> offered = Manager.Get_test_types()
                .Where(test => test.Show_in_tests && test.Robot_type == (int)Manager.Connected_robot_type &&
                    Manager.Check_robot_validation(test.Robot_configuration, test.Software_release_id, test.Software_test_id, test.Api_version_id))
                .Select(test => test.Test_id).ToList();
            Assert.Contains(101, offered);
            // This list must match what the Test tab offers, so test 101 is checked as present and
            // test 104 as absent.
            Assert.DoesNotContain(104, offered);   // it needs software 12100; the robot has 12034
        }
    }
}
