/*
 * Keeps one shared view model whose six visibility properties decide which optional panels the
 * system view shows. The first read of Instance runs the private constructor, which subscribes to
 * the server publisher's custom events. Each incoming event reaches Process_event_core, which
 * passes only connected-robot change events on to the robot-type switch. That switch assigns every
 * property through its setter, so bound views get a change notification for each panel.
 */
using Server;
using Server.Events;
using System.Windows;

namespace GUI
{
    public class SystemViewViewModel : ViewModelBase
    {
        /// <summary>
        /// The fast path reads this without the lock; volatile stops that first check from seeing a
        /// stale reference.
        /// </summary>
        private static volatile SystemViewViewModel instance;
        private static readonly object lockObj = new object();

        public static SystemViewViewModel Instance
        {
            get
            {
                if (instance == null)
                {
                    // The second null check inside the lock stops a thread that waited here from
                    // building a second instance and subscribing to the publisher a second time.
                    lock (lockObj)
                    {
                        if (instance == null)
                        {
                            instance = new SystemViewViewModel();
                        }
                    }
                }

                return instance;
            }
        }

        /// <summary>
        /// Unassigned fields start at Visibility.Visible, the enum's zero value, so all six panels
        /// show until the first robot change event arrives.
        /// </summary>
        private Visibility handleViewVisibility;
        private Visibility bumperViewVisibility;
        private Visibility irViewVisibility;
        private Visibility frontWheelViewVisibility;
        private Visibility systemSwitchViewVisibility;
        private Visibility rainSensorViewVisibility;

        public Visibility HandleViewVisibility
        {
            get
            {
                return handleViewVisibility;
            }
            set
            {
                // The setter notifies even when the value is unchanged, so each handled robot
                // change raises six notifications.
                handleViewVisibility = value;
                On_property_changed("HandleViewVisibility");
            }
        }
        public Visibility BumperViewVisibility
        {
            get
            {
                return bumperViewVisibility;
            }
            set
            {
                bumperViewVisibility = value;
                On_property_changed("BumperViewVisibility");
            }
        }
        public Visibility IrViewVisibility
        {
            get
            {
                return irViewVisibility;
            }
            set
            {
                irViewVisibility = value;
                On_property_changed("IrViewVisibility");
            }
        }

        public Visibility FrontWheelViewVisibility
        {
            get
            {
                return frontWheelViewVisibility;
            }
            set
            {
                frontWheelViewVisibility = value;
                On_property_changed("FrontWheelViewVisibility");
            }
        }

        public Visibility SystemSwitchViewVisibility
        {
            get
            {
                return systemSwitchViewVisibility;
            }
            set
            {
                systemSwitchViewVisibility = value;
                On_property_changed("SystemSwitchViewVisibility");
            }
        }

        public Visibility RainSensorViewVisibility
        {
            get
            {
                return rainSensorViewVisibility;
            }
            set
            {
                rainSensorViewVisibility = value;
                On_property_changed("RainSensorViewVisibility");
            }
        }

        private SystemViewViewModel()
        {
            // Registration is tied to singleton creation, so the view model only hears events
            // raised after Instance is first read.
            Publisher.Instance.Raise_custom_event += new System.EventHandler<BaseEventArgs>(Process_event_core);
        }

        private void Process_event_core(object sender, BaseEventArgs event_to_process)
        {
            // Any other event type is dropped without effect; the as cast below cannot give null
            // because this type check has already passed.
            if (event_to_process is ConnectedRobotChangeEvent)
            {
                Handle_selected_robot_change_event(event_to_process as ConnectedRobotChangeEvent);
            }    
        }

        private void Handle_selected_robot_change_event(ConnectedRobotChangeEvent selected_robot_change_event)
        {
            // RX hides all six optional panels, RC shows only front wheel, system switch and rain
            // sensor, and RS shows all six. Robot types without a case keep the panels as set for
            // the previous robot.
            switch (selected_robot_change_event.Robot_type)
            {
                case GlobalVariables.RobotType.RX:
                    BumperViewVisibility = Visibility.Collapsed;
                    HandleViewVisibility = Visibility.Collapsed;
                    IrViewVisibility = Visibility.Collapsed;
                    FrontWheelViewVisibility = Visibility.Collapsed;
                    SystemSwitchViewVisibility = Visibility.Collapsed;
                    RainSensorViewVisibility = Visibility.Collapsed;
                    break;
                case GlobalVariables.RobotType.RC:
                    BumperViewVisibility = Visibility.Collapsed;
                    HandleViewVisibility = Visibility.Collapsed;
                    IrViewVisibility = Visibility.Collapsed;
                    FrontWheelViewVisibility = Visibility.Visible;
                    SystemSwitchViewVisibility = Visibility.Visible;
                    RainSensorViewVisibility = Visibility.Visible;
                    break;
                case GlobalVariables.RobotType.RS:
                    BumperViewVisibility = Visibility.Visible;
                    HandleViewVisibility = Visibility.Visible;
                    IrViewVisibility = Visibility.Visible;
                    FrontWheelViewVisibility = Visibility.Visible;
                    SystemSwitchViewVisibility = Visibility.Visible;
                    RainSensorViewVisibility = Visibility.Visible;
                    break;
            }
        }
    }
}
