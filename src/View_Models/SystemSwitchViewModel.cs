/*
 * Keeps the system switch panel in step with robot telemetry. A single shared instance subscribes
 * to the server publisher in its constructor, and Process_event_core routes each published event
 * to one of two handlers. The telemetry handler turns the switch's on/off flag and voltage into
 * display strings and a component state. The robot change handler picks the background image or
 * marks the panel as error. Every property setter raises a change notification for bound views,
 * and the double-click command toggles the panel height between "Auto" and "40".
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Timers;
using System.Windows.Threading;
using GalaSoft.MvvmLight.Command;
using GUI.View_Models;
using GUI.Views;
using LiveCharts;
using LiveCharts.Wpf;
using MahApps.Metro.Controls;
using Server.Events;
using GlobalVariables = Server.GlobalVariables;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace GUI.View_Models
{
    class SystemSwitchViewModel : ViewModelBase
    {
        /// <summary>
        /// Guards only the first creation of the shared instance; reads after that take no lock.
        /// </summary>
        private static readonly Object lockObj = new Object();
        /// <summary>
        /// volatile so a thread that sees a non-null reference outside the lock also sees a fully
        /// constructed object.
        /// </summary>
        private static volatile SystemSwitchViewModel instance;
        /// <summary>
        /// Double-checked lazy creation: the outer test skips the lock once the instance exists,
        /// and the inner test stops two threads that both saw null from building two objects. The
        /// constructor is public, so code that calls it directly gets a separate object with its
        /// own event subscription.
        /// </summary>
        public static SystemSwitchViewModel Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (lockObj)
                    {
                        if (instance == null)
                        {
                            instance = new SystemSwitchViewModel();
                        }
                    }
                }

                return instance;
            }

        }

        public RelayCommand<object> Border_double_click_command { get; set; }
        /// <summary>
        /// Subscribes to every published event, then sets the defaults: disabled state and the RS
        /// image. These stay until a robot change or telemetry event arrives. Each default goes
        /// through its setter, so each raises its own change notification.
        /// </summary>
        public SystemSwitchViewModel()
        {
            Server.Publisher.Instance.Raise_custom_event += new EventHandler<BaseEventArgs>(Process_event_core);
            State = GuiVariables.ComponentState.disable;
            Border_double_click_command = new RelayCommand<object>(Border_resize);
            Background_image_path = GuiVariables.SYSTEM_VIEW_DEFAULT_PATH + "RS System Switch.png";
            Grid_default_background_image_alignment_x = AlignmentX.Center;
            Grid_default_background_image_alignment_y = AlignmentY.Bottom;
            Grid_default_background_image_stretch = Stretch.None;
            Grid_default_background_image_tile_mode = TileMode.Tile;
            Grid_default_background_image_opacity = GuiVariables.GRID_DEFAULT_BACKGROUND_IMAGE_OPACITY;
            System_switch_border_height = "Auto";
        }

        /// <summary>
        /// Holds "Auto" or the collapsed height "40". Border_resize tests this field, not the
        /// property, to decide which way to toggle.
        /// </summary>
        private string system_switch_border_height;
        /// <summary>
        /// A null value reads back as "Auto", and the setter still raises a notification for it.
        /// </summary>
        public string System_switch_border_height
        {
            get
            {
                return system_switch_border_height ?? "Auto";
            }
            set
            {
                system_switch_border_height = value;
                On_property_changed("System_switch_border_height");
            }
        }

        private string system_switch_state;
        /// <summary>
        /// Set to "ON" or "OFF" by the telemetry handler, and to "OFF" when no robot is connected.
        /// Assigning null stores it but raises no notification, so a bound view keeps showing the
        /// previous text.
        /// </summary>
        public string System_switch_state
        {
            get
            {
                return system_switch_state;
            }
            set
            {
                system_switch_state = value;
                if (value != null)
                {
                    On_property_changed("System_switch_state");
                }
            }
        }

        private string system_switch_reading;
        /// <summary>
        /// Voltage text built by Server.GlobalFunctions.Convert_robot_voltage_to_string from the
        /// raw telemetry value. As with the state string, null is stored without a notification.
        /// </summary>
        public string System_switch_reading
        {
            get
            {
                return system_switch_reading;
            }
            set
            {
                system_switch_reading = value;
                if (value != null)
                {
                    On_property_changed("System_switch_reading");
                }
            }
        }

        /// <summary>
        /// disable from construction until the first event, enable while the switch flag reads 1,
        /// and error when it reads anything else or no robot is connected.
        /// </summary>
        private GuiVariables.ComponentState state;
        public GuiVariables.ComponentState State
        {
            get
            {
                return state;
            }
            set
            {
                state = value;
                On_property_changed("State");
            }
        }

        private string background_image_path;
        public string Background_image_path
        {
            get
            {
                return background_image_path;
            }
            set
            {
                background_image_path = value;
                if (value != null)
                {
                    On_property_changed("Background_image_path");
                }
            }
        }

        /// <summary>
        /// Static like the other background layout fields. Writing the property on one instance
        /// changes what every instance returns, but only the instance written to raises the
        /// notification.
        /// </summary>
        private static AlignmentX grid_default_background_image_alignment_x;

        public AlignmentX Grid_default_background_image_alignment_x
        {
            get
            {
                return grid_default_background_image_alignment_x;
            }
            set
            {
                grid_default_background_image_alignment_x = value;
                On_property_changed("Grid_default_background_image_alignment_x");
            }
        }

        private static AlignmentY grid_default_background_image_alignment_y;

        public AlignmentY Grid_default_background_image_alignment_y
        {
            get
            {
                return grid_default_background_image_alignment_y;
            }
            set
            {
                grid_default_background_image_alignment_y = value;
                On_property_changed("Grid_default_background_image_alignment_y");
            }
        }

        private static Stretch grid_default_background_image_stretch;

        public Stretch Grid_default_background_image_stretch
        {
            get
            {
                return grid_default_background_image_stretch;
            }
            set
            {
                grid_default_background_image_stretch = value;
                On_property_changed("Grid_default_background_image_stretch");
            }
        }

        private static TileMode grid_default_background_tile_mode;

        public TileMode Grid_default_background_image_tile_mode     
        {
            get
            {
                return grid_default_background_tile_mode;
            }
            set
            {
                grid_default_background_tile_mode = value;
                On_property_changed("Grid_default_background_image_tile_mode");
            }
        }

        private static double grid_default_background_opacity;
        public double Grid_default_background_image_opacity
        {
            get
            {
                return grid_default_background_opacity;
            }
            set
            {
                grid_default_background_opacity = value;
                On_property_changed("Grid_default_background_image_opacity");
            }
        }

        /// <summary>
        /// Two separate type tests rather than an else-if; an event of neither type is ignored. It
        /// runs on the thread that raises the publisher event.
        /// </summary>
        private void Process_event_core(object sender, BaseEventArgs event_to_process)
        {
            if (event_to_process is TelemetryResponseEvent)
            {
                Handle_telemetry_response_event(event_to_process as TelemetryResponseEvent);
            }
            if (event_to_process is ConnectedRobotChangeEvent)
            {
                Handle_selected_robot_change_event(event_to_process as ConnectedRobotChangeEvent);
            }
        }
        /// <summary>
        /// None marks the panel as error and forces "OFF" but leaves the image as it was. RS and RC
        /// only swap the image. RX changes nothing, so it keeps whichever image was last set. No
        /// case touches the voltage reading.
        /// </summary>
        private void Handle_selected_robot_change_event(ConnectedRobotChangeEvent selected_robot_change_event)
        {
            switch (selected_robot_change_event.Robot_type)
            {
                case GlobalVariables.RobotType.None:
                {
                    State = GuiVariables.ComponentState.error;
                    System_switch_state = "OFF";
                    break;
                }
                case GlobalVariables.RobotType.RS:
                {
                    Background_image_path = GuiVariables.SYSTEM_VIEW_DEFAULT_PATH + "RS System Switch.png";
                    break;
                }
                case GlobalVariables.RobotType.RC:
                {
                    Background_image_path = GuiVariables.SYSTEM_VIEW_DEFAULT_PATH + "RC System Switch.png";
                    break;
                }
                case GlobalVariables.RobotType.RX:
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Copies Response_info into an indexable collection and looks up the slot of the
        /// "telemetry" message. It then reads two parameters whose positions come from the event's
        /// Telemetry_data_dictionary. Example: an on/off parameter of 1 gives "ON" and enable,
        /// while 0 gives "OFF" and error. A missing dictionary key or an out-of-range message id
        /// throws and is passed to Server.Manager.Catch_exception. Properties assigned before the
        /// throw keep their new values, and State keeps its old one.
        /// </summary>
        public void Handle_telemetry_response_event(TelemetryResponseEvent telemetry_response_event)
        {
            try
            {
                var robot_response_info = new ObservableCollection<GlobalVariables.ResponseInfoType>(telemetry_response_event.Response_info);
                var telemetry_message_id = Server.Manager.Get_robot_api_message_id(robot_message: "telemetry");
                var telemetry_dictionary = telemetry_response_event.Telemetry_data_dictionary;
                System_switch_state = robot_response_info[telemetry_message_id].api_parameters[telemetry_dictionary["system_switch_on_off"]].parameter == 1 ? "ON" : "OFF";
                System_switch_reading = Server.GlobalFunctions.Convert_robot_voltage_to_string(robot_response_info[telemetry_message_id].api_parameters[telemetry_dictionary["system_switch_voltage"]].parameter);
                // Tests the same raw parameter as the "ON"/"OFF" text with the same == 1
                // comparison, so the text and the state always agree.
                if (robot_response_info[telemetry_message_id].api_parameters[telemetry_dictionary["system_switch_on_off"]].parameter == 1)
                    State = GuiVariables.ComponentState.enable;
                else
                    State = GuiVariables.ComponentState.error;
            }
            catch (Exception exception)
            {
                Server.Manager.Catch_exception(exception, "Handle_telemetry_response_event");
            }
        }

        /// <summary>
        /// Changes "Auto" to "40", and anything else, including a null field, back to "Auto". The
        /// setter notifies the view on each toggle.
        /// </summary>
        private void Border_resize(object name)
        {
            if (system_switch_border_height == "Auto")
                System_switch_border_height = "40";
            else
                System_switch_border_height = "Auto";
        }

    }
}
