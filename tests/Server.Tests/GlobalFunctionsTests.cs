/*
 * Checks that the GlobalFunctions formatters turn raw robot values into display text, and that the
 * shared Publisher hands a published event to a handler subscribed to it. Each assertion pairs one
 * raw input with the exact text expected for it.
 */
using Server;
using Server.Events;
using Xunit;

namespace Server.Tests
{
    public class GlobalFunctionsTests
    {
        [Fact]
        public void Units_scale_the_robot_raw_values()
        {
            // Voltage arrives in thousandths of a volt: 12345 becomes 12.345, which is shown to
            // two places as 12.35 V.
            Assert.Equal("12.35 V", GlobalFunctions.Convert_robot_voltage_to_string(12345));
            Assert.Equal("0.00 V", GlobalFunctions.Convert_robot_voltage_to_string(0));
            // Current uses the same thousandths scale and keeps its sign, so -250 reads as -0.25
            // A.
            Assert.Equal("1.50 A", GlobalFunctions.Convert_robot_current_to_string(1500));
            Assert.Equal("-0.25 A", GlobalFunctions.Convert_robot_current_to_string(-250));
            Assert.Equal("25 °C", GlobalFunctions.Convert_robot_temperature_to_string(25));
            // PWM runs from 0 to 255, so the full-scale value 255 reads as 100 % and 0 reads as 0
            // %.
            Assert.Equal("100 %", GlobalFunctions.Convert_robot_pwm_to_string(255));
            Assert.Equal("0 %", GlobalFunctions.Convert_robot_pwm_to_string(0));
            // The second argument is the divisor: 2500 / 1000 gives 2.50 Ah.
            Assert.Equal("2.50 Ah", GlobalFunctions.Convert_robot_capacity_to_string(2500, 1000));
            // The angle is in tenths of a degree (125 gives 12.5°), and the distance in the next
            // line is in hundredths of a metre (1234 gives 12.34 m).
            Assert.Equal("12.5°", GlobalFunctions.Convert_robot_angle_to_string(125));
            Assert.Equal("12.34 m", GlobalFunctions.Convert_robot_distance_to_string(1234));
            Assert.Equal("1200 RPM", GlobalFunctions.Convert_robot_speed_to_string(1200));
        }

        [Fact]
        public void State_codes_name_their_state_and_unknown_codes_say_so()
        {
            Assert.Equal("Backward", GlobalFunctions.Convert_robot_drive_direction_to_string(1));
            Assert.Equal("Clockwise", GlobalFunctions.Convert_robot_mow_direction_to_string(0));
            Assert.Equal("Power supply", GlobalFunctions.Convert_robot_charge_source_to_string(2));
            Assert.Equal("Open", GlobalFunctions.Convert_robot_Handle_state_to_string(1));
            Assert.Equal("Upside down", GlobalFunctions.Convert_robot_tilt_state_to_string(2));
            Assert.Equal("Pressed", GlobalFunctions.Convert_robot_bumper_state_to_string(1));
            // A code outside the known set reads as Unknown. That covers a value past the last
            // code (7), a negative one (-1) and a fraction (0.5).
            Assert.Equal("Unknown", GlobalFunctions.Convert_robot_drive_direction_to_string(7));
            Assert.Equal("Unknown", GlobalFunctions.Convert_robot_bumper_state_to_string(-1));
            Assert.Equal("Unknown", GlobalFunctions.Convert_robot_Handle_state_to_string(0.5));
        }

        [Fact]
        public void Wire_state_has_one_bit_a_side()
        {
            // The first argument is a bit mask and the second picks the side's bit. In 1 only bit
            // 0 is set, so side 0 has a signal and side 1 has none, while 3 sets both bits.
            Assert.Equal("Signal", GlobalFunctions.Convert_robot_wire_state_to_string(1, 0));
            Assert.Equal("No signal", GlobalFunctions.Convert_robot_wire_state_to_string(1, 1));
            Assert.Equal("Signal", GlobalFunctions.Convert_robot_wire_state_to_string(3, 1));
        }

        [Fact]
        public void Release_id_and_model_id_read_as_text()
        {
            // The prefix comes first, then the id divided by 1000 with three decimals. 12034 gives
            // v12.034, and 7 with an empty prefix gives 0.007.
            Assert.Equal("v12.034", GlobalFunctions.Convert_robot_software_release_id_to_string(12034, "v"));
            Assert.Equal("0.007", GlobalFunctions.Convert_robot_software_release_id_to_string(7, ""));
            Assert.Equal("RC", GlobalFunctions.Convert_robot_model_id_to_string(2));
            // A model id with no name reads as its number.
            Assert.Equal("42", GlobalFunctions.Convert_robot_model_id_to_string(42));
        }

        [Fact]
        public void A_subscribed_handler_receives_a_raised_event()
        {
            BaseEventArgs received = null;
            System.EventHandler<BaseEventArgs> handler = (sender, e) => received = e;
            Publisher.Instance.Raise_custom_event += handler;
            var sent = new DebugerEvent { Message = "hello" };
            Publisher.Instance.Publish(sent);
            // The handler is removed before the assert, so it stays off the shared Publisher even
            // when the assertion fails. Assert.Same checks that the handler got the very instance
            // that was published.
            Publisher.Instance.Raise_custom_event -= handler;
            Assert.Same(sent, received);
        }
    }
}
