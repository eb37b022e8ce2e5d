/*
 * Holds WPF view-model state that the whole GUI shares, plus message and progress dialogs. Nearly
 * every backing field is static, so each view model that derives from ViewModelBase reads and
 * writes one common set of layout, styling, connection, drag-and-drop and dialog values. Setters
 * either raise PropertyChanged on the current instance only, or pass the property name on to a
 * fixed set of singleton view models so that each of their views rebinds. Init_params must run
 * before any dialog opens: it sets the dialog coordinator, builds the shared CustomDialog and
 * subscribes to server events, which fill Test_types for Get_robot_test. Open_message_dialog fills
 * CustomDialogViewModel through Update_message_dialog and shows the dialog. It then either waits
 * for the dialog to unload, or runs an action while polling Procces_state, which the action moves
 * forward through Update_proccess_dialog.
 */
using GalaSoft.MvvmLight.Command;
using GUI.View_Models;
using MahApps.Metro.Controls.Dialogs;
using Server;
using Server.Events;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using static GUI.GuiVariables;
using static Server.GlobalVariables;

namespace GUI
{
    /// <summary>
    /// Base for the GUI view models. Because the backing fields are static, setting a property
    /// through any instance changes it for all of them, but On_property_changed only notifies
    /// bindings on the instance it is called on.
    /// </summary>
    public class ViewModelBase : INotifyPropertyChanged
    {
        /// <summary>
        /// Raised with the property name by On_property_changed, and raised from outside by
        /// Publish_property_change_to_all_views, which calls On_property_changed on other
        /// instances.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        private static Thread dialog_thread;
        /// <summary>
        /// Null until Init_params assigns DialogCoordinator.Instance, so Open_message_dialog and
        /// Close_message_dialog need Init_params to have run first.
        /// </summary>
        public static IDialogCoordinator dialogCoordinator;
        /// <summary>
        /// Reset to None when each dialog opens, and returned by Open_message_dialog once the
        /// dialog ends. The polling loop in Open_message_dialog also compares it against Cancel.
        /// </summary>
        public static DialogsUserButton Pressed_button;
        public static ViewModelBase Caller;

        //Drag and drop for Tab control
        public static Type Drag_and_drop_type;
        /// <summary>
        /// Set by Drag_and_drop_text_block just before the drag starts, so that the code handling
        /// the drop can read which TextBlock was dragged.
        /// </summary>
        public static TextBlock Drag_and_drop_text_block_instance;
        public static AutoResetEvent Response_event;
        public static Task Local_task;
        /// <summary>
        /// The view model a dialog was shown for. Close_message_dialog hides the dialog through
        /// this same context, which may be a different instance from the one calling
        /// Close_message_dialog.
        /// </summary>
        public static ViewModelBase Dialog_View_model;


        /// <summary>
        /// All three drag commands are created in the constructor, so every instance has its own
        /// command objects, while the state they write is static.
        /// </summary>
        public RelayCommand<object> Drag_and_drop_user_control_command { get; set; }
        public RelayCommand Drag_and_drop_user_control_released_command { get; set; }
        public RelayCommand<object> Drag_and_drop_text_block_command { get; set; }

        //view params
        private static double screen_resolution_Width;
        /// <summary>
        /// Plain pattern for this and the view-state properties that follow: a static backing
        /// field, with a setter that notifies only the current instance through CallerMemberName.
        /// </summary>
        public double Screen_resolution_Width
        {
            get { return screen_resolution_Width; }
            set { screen_resolution_Width = value; On_property_changed(); }
        }

        private static double screen_resolution_Height;
        public double Screen_resolution_Height
        {
            get { return screen_resolution_Height; }
            set { screen_resolution_Height = value; On_property_changed(); }
        }

        private static Thickness text_boxes_margin;
        /// <summary>
        /// Styling properties from here on use Publish_property_change_to_all_views instead.
        /// CallerMemberName passes "Text_boxes_margin", and every listed singleton view model is
        /// notified, so all views pick up the new margin.
        /// </summary>
        public Thickness Text_boxes_margin
        {
            get { return text_boxes_margin; }
            set
            {
                text_boxes_margin = value;
                Publish_property_change_to_all_views();
            }
        }

        private static Thickness text_block_margin;
        public Thickness Text_block_margin
        {
            get { return text_block_margin; }
            set
            {
                text_block_margin = value;
                Publish_property_change_to_all_views();
            }
        }

        private static Thickness panels_margin;
        public Thickness Panels_margin
        {
            get { return panels_margin; }
            set
            {
                panels_margin = value;
                Publish_property_change_to_all_views();
            }
        }


        private static FontFamily text_boxes_font_family;
        public FontFamily Text_boxes_font_family
        {
            get { return text_boxes_font_family; }
            set
            {
                text_boxes_font_family = value;
                Publish_property_change_to_all_views();
            }
        }

        private static FontFamily label_font_family;
        public FontFamily Label_font_family
        {
            get { return label_font_family; }
            set
            {
                label_font_family = value;
                Publish_property_change_to_all_views();
            }
        }

        private static FontFamily button_font_family;
        public FontFamily Button_font_family
        {
            get { return button_font_family; }
            set
            {
                button_font_family = value;
                Publish_property_change_to_all_views();
            }
        }

        private static FontFamily text_block_font_family;
        public FontFamily Text_block_font_family
        {
            get { return text_block_font_family; }
            set
            {
                text_block_font_family = value;
                Publish_property_change_to_all_views();
            }
        }

        private static int border_corner_radios;
        /// <summary>
        /// The value is an int, so fractional radii cannot be stored here.
        /// </summary>
        public int Border_corner_radios
        {
            get { return border_corner_radios; }
            set
            {
                border_corner_radios = value;
                Publish_property_change_to_all_views();
            }
        }

        private static int border_thickness;
        public int Border_thickness
        {
            get { return border_thickness; }
            set
            {
                border_thickness = value;
                Publish_property_change_to_all_views();
            }
        }

        private static Brush border_brush;
        public Brush Border_brush
        {
            get { return border_brush; }
            set
            {
                border_brush = value;
                Publish_property_change_to_all_views();
            }
        }


        private static double text_boxes_min_height;
        /// <summary>
        /// Derived from the slider, not from the stored field. For example, if the default minimum
        /// width were 200, the slider 20 and the ratio 4, the getter would return (200 + 20) / 4 =
        /// 55.
        /// </summary>
        public double Text_boxes_min_height
        {
            // The ratio is a double constant, so the division keeps fractions instead of
            // truncating as int division would.
            get { return (TEXT_BOXES_DEFAULT_MIN_WIDTH + Slider_size_added_value) / TEXT_BOXES_WIDTH_TO_HEIGHT_RATIO; }
            set
            {
                text_boxes_min_height = value;
                Publish_property_change_to_all_views();
            }
        }

        private static double label_font_size;
        /// <summary>
        /// The stored value is a base size, and the getter adds the slider offset scaled by its own
        /// ratio. For example, a base of 12 with a slider of 10 and a ratio of 0.2 gives 12 + 10 *
        /// 0.2 = 14.
        /// </summary>
        public double Label_font_size
        {
            get { return label_font_size + Slider_size_added_value * LABEL_SLIDER_FONT_SIDE_RATIO; }
            set
            {
                label_font_size = value;
                Publish_property_change_to_all_views();
            }
        }

        private static double text_boxes_font_size;
        /// <summary>
        /// Same rule as Label_font_size: the stored base size plus the slider value times
        /// TEXT_BOXES_SLIDER_FONT_SIDE_RATIO.
        /// </summary>
        public double Text_boxes_font_size
        {
            get { return text_boxes_font_size + Slider_size_added_value * TEXT_BOXES_SLIDER_FONT_SIDE_RATIO; }
            set
            {
                text_boxes_font_size = value;
                Publish_property_change_to_all_views();
            }
        }

        private static double text_block_font_size;
        /// <summary>
        /// Same rule as Label_font_size, using TEXT_BLOCK_SLIDER_FONT_SIDE_RATIO.
        /// </summary>
        public double Text_block_font_size
        {
            get { return text_block_font_size + Slider_size_added_value * TEXT_BLOCK_SLIDER_FONT_SIDE_RATIO; }
            set
            {
                text_block_font_size = value;
                Publish_property_change_to_all_views();
            }
        }

        private static double botton_font_size;
        /// <summary>
        /// Same rule as Label_font_size, using BUTTON_SLIDER_FONT_SIDE_RATIO.
        /// </summary>
        public double Botton_font_size
        {
            get { return botton_font_size + Slider_size_added_value * BUTTON_SLIDER_FONT_SIDE_RATIO; }
            set
            {
                botton_font_size = value;
                Publish_property_change_to_all_views();
            }
        }

        private static int text_boxes_min_width;
        /// <summary>
        /// The getter returns the default minimum width plus the slider offset and does not read
        /// the stored field. With a default of 200 and a slider of 20, it returns 220.
        /// </summary>
        public int Text_boxes_min_width
        {
            get { return TEXT_BOXES_DEFAULT_MIN_WIDTH + Slider_size_added_value; }
            set
            {
                text_boxes_min_width = value;
                Publish_property_change_to_all_views();
            }
        }

        private static int slider_size_added_value;
        /// <summary>
        /// Changing the slider changes the result of six derived getters. The setter therefore
        /// broadcasts those six names, so that bound views read the new sizes.
        /// </summary>
        public int Slider_size_added_value
        {
            get { return slider_size_added_value; }
            set
            {
                slider_size_added_value = value;
                // Only the listed names are broadcast. The name Slider_size_added_value itself is
                // not in the list, so bindings to the slider property are not notified by this
                // setter.
                Publish_property_change_to_all_views(new List<string>() { "Text_boxes_min_width", "Text_boxes_min_height", "Text_boxes_font_size", "Label_font_size", "Text_block_font_size", "Botton_font_size" });
            }
        }

        public static bool Robot_changed;
        public static RobotType Last_connected_robot_type;
        private static RobotType connected_robot_type;
        public RobotType Connected_robot_type
        {
            get { return connected_robot_type; }
            set
            {
                connected_robot_type = value;
                On_property_changed();
            }
        }

        private static ObservableCollection<string> ports_Name;
        /// <summary>
        /// A null assignment is ignored, so the port list always keeps its last non-null
        /// collection.
        /// </summary>
        public ObservableCollection<string> Ports_name
        {
            get { return ports_Name; }
            set
            {
                if (value != null)
                {
                    ports_Name = value;
                    On_property_changed();
                }
            }
        }

        private static string selected_port;
        public string Selected_port
        {
            get { return selected_port; }
            set
            {
                selected_port = value;
                On_property_changed();
            }
        }

        private static bool robot_connected;
        public bool Robot_connected
        {
            get { return robot_connected; }
            set
            {
                robot_connected = value;
                On_property_changed();
            }
        }


        static LinearGradientBrush main_window_backgroung_color;
        public LinearGradientBrush Main_window_backgroung_color
        {
            get { return main_window_backgroung_color; }
            set
            {
                main_window_backgroung_color = value;
                On_property_changed();
            }
        }

        private static string robot_connection_background;
        public string Robot_connection_background
        {
            get { return robot_connection_background; }
            set
            {
                robot_connection_background = value;
                On_property_changed();
            }
        }

        private static string all_settings_recived_background;
        public string All_settings_recived_background
        {
            get { return all_settings_recived_background; }
            set
            {
                all_settings_recived_background = value;
                On_property_changed();
            }
        }

        private static string ftp_Connection_background;
        public string Ftp_Connection_background
        {
            get { return ftp_Connection_background; }
            set
            {
                ftp_Connection_background = value;
                On_property_changed();
            }
        }

        private static bool ftp_Connection_animation;
        public bool Ftp_Connection_animation
        {
            get { return ftp_Connection_animation; }
            set
            {
                ftp_Connection_animation = value;
                On_property_changed();
            }
        }

        private static bool ftp_Connection_stop_animation;
        public bool Ftp_Connection_stop_animation
        {
            get { return ftp_Connection_stop_animation; }
            set
            {
                ftp_Connection_stop_animation = value;
                On_property_changed();
            }
        }

        private static string server_proccess_string;
        public string Server_proccess_string
        {
            get { return server_proccess_string; }
            set
            {
                server_proccess_string = value;
                On_property_changed();
            }
        }


        private static ContentControl droped_system_view;
        public ContentControl Droped_system_view
        {
            get { return droped_system_view; }
            set
            {
                droped_system_view = value;
                On_property_changed();
            }
        }

        private static SystemViewParts selected_system_view;
        public SystemViewParts Selected_system_view
        {
            get { return selected_system_view; }
            set
            {
                selected_system_view = value;

                On_property_changed();
            }
        }

        private static bool expenderOpen;

        public bool ExpenderOpen
        {
            get { return expenderOpen; }
            set
            {
                expenderOpen = value;
                On_property_changed();
            }
        }


        private static bool system_view_flyout_is_open;
        public bool System_view_flyout_is_open
        {
            get { return system_view_flyout_is_open; }
            set
            {
                system_view_flyout_is_open = value;
                On_property_changed();
            }
        }


        private static bool notifications_flyout_is_open;
        public bool Notifications_flyout_is_open
        {
            get { return notifications_flyout_is_open; }
            set
            {
                notifications_flyout_is_open = value;
                On_property_changed();
            }
        }


        private static double main_window_actual_width;
        public double Main_window_actual_width
        {
            get { return main_window_actual_width; }
            set
            {
                main_window_actual_width = value;
                On_property_changed();
            }
        }

        private static double main_window_actual_height;
        public double Main_window_actual_height
        {
            get { return main_window_actual_height; }
            set
            {
                main_window_actual_height = value;
                On_property_changed();
            }
        }


        private static double system_view_actual_width;
        public double System_view_actual_width
        {
            get { return system_view_actual_width; }
            set
            {
                system_view_actual_width = value;
                On_property_changed();
            }
        }



        private static double tab_information_actual_height;
        public double Tab_information_actual_height
        {
            get { return tab_information_actual_height; }
            set
            {
                tab_information_actual_height = value;
                // The debug window's maximum height is derived from this value, and the backing
                // field is static. So the setter explicitly notifies DebugWindowViewModel and
                // SystemViewViewModel, whose bindings would otherwise never hear of the change.
                DebugWindowViewModel.Instance.On_property_changed(nameof(Debug_window_max_height));
                DebugWindowViewModel.Instance.On_property_changed(nameof(Tab_information_actual_height));
                SystemViewViewModel.Instance.On_property_changed(nameof(Tab_information_actual_height));
                On_property_changed();
            }
        }

        /// <summary>
        /// Follows the information tab height with a fixed offset. A tab height of 400 gives 350.
        /// It has no setter and changes only through the notification in
        /// Tab_information_actual_height.
        /// </summary>
        public double Debug_window_max_height { get { return Tab_information_actual_height - 50; } }


        private static double tab_settings_actual_height;
        public double Tab_settings_actual_height
        {
            get { return tab_settings_actual_height; }
            set
            {
                tab_settings_actual_height = value;
                On_property_changed();
            }
        }


        private static double tab_service_procedure_actual_height;
        public double Tab_service_procedure_actual_height
        {
            get { return tab_service_procedure_actual_height; }
            set
            {
                tab_service_procedure_actual_height = value;
                On_property_changed();
            }
        }

        private static double tab_test_actual_height;
        public double Tab_test_actual_height
        {
            get { return tab_test_actual_height; }
            set
            {
                tab_test_actual_height = value;
                On_property_changed();
            }
        }

        //Message diagloc values
        public MahApps.Metro.Controls.Dialogs.ProgressDialogController Controller;
        /// <summary>
        /// Created once in Init_params and reused for every message, input and progress dialog. Its
        /// content is updated in place through CustomDialogViewModel.
        /// </summary>
        public static CustomDialog CustomDialog;

        /// <summary>
        /// Drives the wait loop in Open_message_dialog. A Proccess dialog sets it to In_progress,
        /// and the loop ends only when it becomes Completed or Cancel is pressed.
        /// </summary>
        private static ProccesState procces_state;
        public ProccesState Procces_state
        {
            get { return procces_state; }
            set
            {
                procces_state = value;
                On_property_changed();
            }
        }

        /// <summary>
        /// Written through Update_proccess_dialog, which skips NaN values, so a NaN progress leaves
        /// the previous percentage shown.
        /// </summary>
        private static double progress_present;
        public double Progress_present
        {
            get { return progress_present; }
            set
            {
                progress_present = value;
                On_property_changed();
            }
        }

        private static string progress_message;
        public string Progress_message
        {
            get { return progress_message; }
            set
            {
                progress_message = value;
                On_property_changed();
            }
        }

        private static int main_grids_system_view_margin;
        public int Main_grids_system_view_margin
        {
            get { return main_grids_system_view_margin; }
            set
            {
                main_grids_system_view_margin = value;
                On_property_changed();
            }
        }

        /// <summary>
        /// Static, so one flag covers the single shared dialog for every view model.
        /// Open_message_dialog sets it after showing the dialog, and Close_message_dialog clears it
        /// on the UI thread.
        /// </summary>
        private static bool Is_dialog_open;

        /// <summary>
        /// Replaced whenever a ServerConnectionEvent carries a non-null test list. Get_robot_test
        /// enumerates it and throws NullReferenceException if it is still null.
        /// </summary>
        private static List<TestType> test_types;
        public List<TestType> Test_types
        {
            get { return test_types; }
            set
            {
                test_types = value;
                On_property_changed();
            }
        }

        private static ObservableCollection<string> robot_types_string;
        /// <summary>
        /// Filled by Init_params with every RobotType name except None, in enum declaration order.
        /// </summary>
        public ObservableCollection<string> Robot_types_string
        {
            get { return robot_types_string; }
            set
            {
                robot_types_string = value;
                On_property_changed();
            }
        }


        private static List<RobotType> robot_types;
        public List<RobotType> Robot_types
        {
            get { return robot_types; }
            set
            {
                robot_types = value;
                On_property_changed();
            }
        }


        /// <summary>
        /// Raised through Publish_robot_change_event. The event is per instance, so subscribers
        /// must attach to the same instance that publishes.
        /// </summary>
        public event EventHandler<BaseEventArgs> Raise_robot_changed_event;
        /// <summary>
        /// Only the drag-and-drop commands are set up here. The shared dialog and event state come
        /// from Init_params, which must be called separately.
        /// </summary>
        public ViewModelBase()
        {
            Drag_and_drop_user_control_command = new RelayCommand<object>(Drag_and_drop_user_control);
            Drag_and_drop_text_block_command = new RelayCommand<object>(Drag_and_drop_text_block);
            Drag_and_drop_user_control_released_command = new RelayCommand(Drag_and_drop_user_control_released);
        }

        #region GuiEvent publish
        /// <summary>
        /// Public entry point that forwards to the overridable raise method, so derived view models
        /// can change how the event is raised.
        /// </summary>
        public void Publish_robot_change_event(BaseEventArgs e)
        {
            On_raise_robot_change_event(e);
        }

        /// <summary>
        /// Copies the delegate to a local first, so a subscriber removed between the null check and
        /// the call cannot cause a null invocation.
        /// </summary>
        protected virtual void On_raise_robot_change_event(BaseEventArgs e)
        {
            EventHandler<BaseEventArgs> raiseEvent = Raise_robot_changed_event;
            if (raiseEvent != null)
            {
                // The timestamp is written into the caller's event object and only when someone is
                // subscribed. With no subscribers, Publish_time is left unchanged.
                e.Publish_time = DateTime.Now;
                raiseEvent(this, e);
            }
        }
        #endregion

        #region Init
        /// <summary>
        /// Call this once before any dialog is opened. Each call adds another Process_event_core
        /// handler to the Publisher event and replaces CustomDialog with a new instance.
        /// </summary>
        public void Init_params()
        {
            dialogCoordinator = DialogCoordinator.Instance;

            Publisher.Instance.Raise_custom_event += Process_event_core;

            #region init ComboboxUserInput
            // A new collection object is assigned, so bindings must be told to rebind. That is why
            // the name is broadcast below instead of relying on the collection's own change
            // events.
            Robot_types_string = new ObservableCollection<string>();
            // None is left out so the user cannot pick it as a robot type.
            foreach (RobotType robot_type in Enum.GetValues(typeof(RobotType)))
            {
                if (robot_type != RobotType.None)
                    Robot_types_string.Add(robot_type.ToString());
            }
            // The setter above already notified this instance. This broadcast notifies the listed
            // singleton view models as well.
            Publish_property_change_to_all_views(nameof(Robot_types_string));

            #endregion
            // The dialog's content is a CustomDialogUserControl, whose bindings read
            // CustomDialogViewModel.Instance, which Update_message_dialog fills before each
            // display.
            CustomDialog message_dialog = new CustomDialog();
            message_dialog.Content = new Views.CustomDialogUserControl();
            CustomDialog = message_dialog;
        }
        #endregion

        #region Property change handling
        /// <summary>
        /// With no argument, CallerMemberName supplies the calling property's name. Other view
        /// models also call it with an explicit name to forward a change.
        /// </summary>
        internal void On_property_changed([CallerMemberName]string prop = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(prop));
        }

        /// <summary>
        /// Single-name overload, reached from property setters through CallerMemberName. It wraps
        /// the name in a one-item list for the broadcasting overload.
        /// </summary>
        internal void Publish_property_change_to_all_views([CallerMemberName]string property_name = null)
        {
            Publish_property_change_to_all_views(new List<string>() { property_name });
        }

        #endregion

        #region Serever event handling
        /// <summary>
        /// Receives every event from the server publisher. Only ServerConnectionEvent is handled,
        /// and all other event types are ignored here.
        /// </summary>
        private void Process_event_core(object sender, BaseEventArgs event_to_process)
        {
            if (event_to_process is ServerConnectionEvent)
            {
                Handle_server_connection_event(event_to_process as ServerConnectionEvent);
            }
        }

        /// <summary>
        /// A connection event without a test list keeps the previous Test_types, so a later event
        /// cannot clear the list with null.
        /// </summary>
        private void Handle_server_connection_event(ServerConnectionEvent server_connection_event)
        {
            if (server_connection_event.Tests_type != null)
            {
                Test_types = server_connection_event.Tests_type;
            }
        }

        #endregion

        /// <summary>
        /// Returns the tests for one robot type that are visible in at least one enabled category.
        /// For example, with only get_calibration true, a test of that type with
        /// Show_in_calibrations set is included and one with only Show_in_tests is not. Order
        /// follows Test_types. With no match, the result is an empty list.
        /// </summary>
        public List<TestType> Get_robot_test(RobotType robot_type, bool get_tests = true, bool get_calibration = true, bool get_bit_tests = true, bool get_bit_calibrations = true)
        {
            List<TestType> test_and_calibration_types = new List<TestType>();
            foreach (TestType test in Test_types)
            {
                // The robot type is compared as its underlying int, because TestType stores
                // Robot_type as a number.
                if (test.Robot_type == (int)robot_type)
                    if ((get_tests && test.Show_in_tests) || (get_calibration && test.Show_in_calibrations) || (get_bit_tests && test.Show_in_bit_test) || (get_bit_calibrations && test.Show_in_bit_calibration))
                        test_and_calibration_types.Add(test);
            }
            return test_and_calibration_types;
        }
        #region Drag and drop
        /// <summary>
        /// Bound to the release of the drag source. It stops the drag icon animation even if the
        /// drag never started.
        /// </summary>
        private void Drag_and_drop_user_control_released()
        {
            TabControlViewModel.Instance.Drag_drop_icon_animation = false;
        }

        /// <summary>
        /// The parameter must be a UserControl, otherwise the cast throws. Its runtime type is
        /// stored so that the drop handling can tell which kind of control was dragged.
        /// </summary>
        private void Drag_and_drop_user_control(object command_parameter)
        {
            // Runs on the UI thread because DoDragDrop must be called on the thread that owns the
            // control.
            Application.Current.Dispatcher.Invoke(async () =>
            {
                TabControlViewModel.Instance.Drag_drop_icon_animation = true;
                Drag_and_drop_type = command_parameter.GetType();
                UserControl userControl = (UserControl)command_parameter;
                DataObject dataObject = new DataObject(userControl);
                // DoDragDrop blocks until the drop completes or is cancelled, so the animation
                // reset below runs only after the drag ends.
                DragDrop.DoDragDrop(userControl, dataObject, DragDropEffects.Move);

                TabControlViewModel.Instance.Drag_drop_icon_animation = false;
            });
        }

        /// <summary>
        /// The parameter must be a TextBlock, otherwise the cast throws. Type and instance go into
        /// static fields, so the drop target can find the source TextBlock without unpacking the
        /// DataObject.
        /// </summary>
        private void Drag_and_drop_text_block(object command_parameter)
        {
            Drag_and_drop_type = command_parameter.GetType();
            Drag_and_drop_text_block_instance = command_parameter as TextBlock;
            TextBlock textBlock = (TextBlock)command_parameter;

            DataObject dataObject = new DataObject(Drag_and_drop_text_block_instance);
            // Blocks until the user drops or cancels, with only Move allowed as the effect.
            DragDrop.DoDragDrop(Drag_and_drop_text_block_instance, dataObject, DragDropEffects.Move);
        }
        #endregion

        /// <summary>
        /// For each name, it calls On_property_changed on 26 singleton view models, so a change to
        /// one shared static value reaches the views bound to each of them. A view model not in
        /// this list is not notified. An empty list does nothing, and a null list throws.
        /// </summary>
        public void Publish_property_change_to_all_views(List<string> properties_name)
        {
            foreach (string property in properties_name)
            {
                AccelerometerViewViewModel.Instance.On_property_changed(property);
                AnalogReadingViewModel.Instance.On_property_changed(property);
                BatteryViewViewModel.Instance.On_property_changed(property);
                BumperViewViewModel.Instance.On_property_changed(property);
                ButtonsViewViewModel.Instance.On_property_changed(property);
                ChargingViewViewModel.Instance.On_property_changed(property);
                ConfigurationViewViewModel.Instance.On_property_changed(property);
                DebugWindowViewModel.Instance.On_property_changed(property);
                DriveViewViewModel.Instance.On_property_changed(property);
                ExtraFunctionViewModel.Instance.On_property_changed(property);
                FrontWheelViewModel.Instance.On_property_changed(property);
                HandleViewViewModel.Instance.On_property_changed(property);
                IrViewViewModel.Instance.On_property_changed(property);
                LastRobotOperationViewModel.Instance.On_property_changed(property);
                LawnOptionsViewModel.Instance.On_property_changed(property);
                MowViewViewModel.Instance.On_property_changed(property);
                OperationLogViewModel.Instance.On_property_changed(property);
                RainSensorViewModel.Instance.On_property_changed(property);
                RemoteControlViewModel.Instance.On_property_changed(property);
                RobotDefaultsViewModel.Instance.On_property_changed(property);
                RobotDiagnosticTestViewModel.Instance.On_property_changed(property);
                RobotTestsViewModel.Instance.On_property_changed(property);
                RobotUpdatesViewModel.Instance.On_property_changed(property);
                SystemSwitchViewModel.Instance.On_property_changed(property);
                TemperaturesViewViewModel.Instance.On_property_changed(property);
                WireViewViewModel.Instance.On_property_changed(property);


            }

        }

        /// <summary>
        /// Returns true immediately when a robot is connected. Otherwise it returns false, after
        /// showing an OK dialog and waiting for it to close if show_message is set.
        /// </summary>
        public async Task<bool> Check_robot_connected(bool show_message, string header = null)
        {
            if (Robot_connected)
                return true;
            if (show_message)
                await Open_message_dialog(DialogType.Ok, header, "Please connect robot first");
            return false;
        }

        /// <summary>
        /// Adds two empty continuations on the caller's synchronization context.
        /// TaskScheduler.FromCurrentSynchronizationContext throws InvalidOperationException if
        /// there is none, so this must be called from the UI thread.
        /// </summary>
        public void RunAsync(Task task)
        {
            task.ContinueWith((i) => { }, TaskScheduler.FromCurrentSynchronizationContext()).ContinueWith((i) => { }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// Shows the Input variant with OK visible and Cancel collapsed, and waits until the dialog
        /// unloads. It then returns whatever text is in the input box, whichever button closed the
        /// dialog.
        /// </summary>
        public async Task<string> Open_input_dialog(string title = null, string message = null, string image_path = null)
        {
            await Open_message_dialog(DialogType.Input, title, message, string.Empty, string.Empty, image_path, DialogsUserButton.Ok, DialogsUserButton.Cancel, MESSAGE_DIALOG_DEFAULT_MAIN_TEXT_FONT_SIZE, MESSAGE_DIALOG_DEFAULT_SUB_TEXT_FONT_SIZE, Visibility.Visible, Visibility.Collapsed);
            return CustomDialogViewModel.Instance.Input_text_box_content;
        }

        /// <summary>
        /// The dialog type overrides the caller's button settings except for Custom. For example,
        /// Yes_no shows Yes and No whatever buttons were passed. With no action, the method waits
        /// for the dialog to unload. With an action, it polls every 500 ms and closes the dialog
        /// itself. It returns the last button pressed.
        /// </summary>
        public async Task<DialogsUserButton> Open_message_dialog(DialogType dialog_type = DialogType.Custom, string title = null, string message = null, string top_content = null, string bottom_content = null, string image_path = null, DialogsUserButton ok_button_content = DialogsUserButton.Ok, DialogsUserButton cancel_button_content = DialogsUserButton.Cancel, int main_text_Font_Size = MESSAGE_DIALOG_DEFAULT_MAIN_TEXT_FONT_SIZE, int sub_text_Font_Size = MESSAGE_DIALOG_DEFAULT_SUB_TEXT_FONT_SIZE, Visibility ok_button_visibility = Visibility.Visible, Visibility cancel_button_visibility = Visibility.Visible, Action action = null)
        {
            bool is_progress_bar_active = false;
            System.Windows.Visibility input_Visiblity = Visibility.Collapsed;
            Dialog_View_model = new ViewModelBase();
            // Stores this instance as the dialog context, so that Close_message_dialog hides the
            // dialog through the same view model it was shown with.
            Dialog_View_model = this;
            // A new dialog starts with no button pressed, so a Cancel from an earlier one does not cancel it.
            Pressed_button = DialogsUserButton.None;
            switch (dialog_type)
            {
                case DialogType.Custom:
                    break;
                case DialogType.Ok:
                    ok_button_content = DialogsUserButton.Ok;
                    ok_button_visibility = Visibility.Visible;
                    cancel_button_visibility = Visibility.Collapsed;
                    break;
                case DialogType.Ok_cancel:
                    ok_button_content = DialogsUserButton.Ok;
                    cancel_button_content = DialogsUserButton.Cancel;
                    ok_button_visibility = Visibility.Visible;
                    cancel_button_visibility = Visibility.Visible;
                    break;
                case DialogType.Yes_no:
                    ok_button_content = DialogsUserButton.Yes;
                    cancel_button_content = DialogsUserButton.No;
                    ok_button_visibility = Visibility.Visible;
                    cancel_button_visibility = Visibility.Visible;
                    break;
                // A process dialog shows only Cancel and a progress bar, and sets the shared state
                // to In_progress so the polling loop below keeps running.
                case DialogType.Proccess:
                    cancel_button_content = DialogsUserButton.Cancel;
                    ok_button_visibility = Visibility.Collapsed;
                    cancel_button_visibility = Visibility.Visible;
                    Procces_state = ProccesState.In_progress;
                    is_progress_bar_active = true;
                    break;
                // Input keeps the caller's buttons and visibilities and only reveals the text box.
                case DialogType.Input:
                    input_Visiblity = Visibility.Visible;
                    break;
                default:
                    break;
            }

            // The content is written before showing, so the dialog never appears with stale text
            // from an earlier call.
            Update_message_dialog(title, message, top_content, bottom_content, image_path, ok_button_content, cancel_button_content, main_text_Font_Size, sub_text_Font_Size, ok_button_visibility, cancel_button_visibility, input_Visiblity, is_progress_bar_active);
            // If the dialog is already showing, it is not shown again. The call above has already
            // updated its content in place, so a running dialog can be reused for a new message.
            if (!Is_dialog_open)
                await dialogCoordinator.ShowMetroDialogAsync(this, CustomDialog);
            Is_dialog_open = true;
            // Without an action, the dialog stays open until something else closes it. With an
            // action, this method closes it after the loop.
            if (action == null)
            {
                await CustomDialog.WaitUntilUnloadedAsync();
            }
            else
            {
                // The action runs on a thread-pool thread and is not awaited. To end the loop, it
                // must set Procces_state to Completed, for example through Update_proccess_dialog.
                Task.Run(async () =>
                {
                    // An action that throws reports no state of its own, so it ends the loop here.
                    try { action(); }
                    catch (Exception) { Procces_state = ProccesState.Completed; }
                });
                // The loop checks every 500 ms. If the action never completes and Cancel is never
                // pressed, the loop never ends.
                while (Procces_state != ProccesState.Completed)
                {
                    await Task.Delay(500);
                    if (Pressed_button == DialogsUserButton.Cancel)
                    {
                        // Cancel asks the server manager to stop the diagnostic process and leaves
                        // the loop without waiting for the action to finish.
                        Manager.Cancel_diagnostic_proccess();
                        break;
                    }
                }
                // Closes the dialog for both exits from the loop: completion or cancel.
                Close_message_dialog();
            }
            // Pressed_button was reset to None at the start, so None means no button was pressed
            // before the dialog ended.
            return Pressed_button;
        }

        /// <summary>
        /// Does nothing when no dialog is marked open. The hide runs on the UI thread and is not
        /// awaited, and any exception is caught and ignored.
        /// </summary>
        public void Close_message_dialog()
        {
            try
            {
                if (Is_dialog_open)
                {
                    // Dispatcher.Invoke lets this method be called from the action's background
                    // thread as well as from the UI thread.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        dialogCoordinator.HideMetroDialogAsync(Dialog_View_model, CustomDialog);
                        // The flag is cleared right after the hide is started, so the next
                        // Open_message_dialog shows the dialog again.
                        Is_dialog_open = false;
                    });
                }
            }
            catch (Exception ex)
            { }
        }

        /// <summary>
        /// Writes every dialog field on the CustomDialogViewModel singleton at each call. Fields
        /// not passed get their defaults, so one call fully replaces what the previous dialog
        /// showed. Bottom_content goes to Sub_Text.
        /// </summary>
        public void Update_message_dialog(string title = null, string message = null, string top_content = null, string bottom_content = null, string image_path = null, DialogsUserButton ok_button_content = DialogsUserButton.Ok, DialogsUserButton cancel_button_content = DialogsUserButton.Cancel, int? main_text_Font_Size = MESSAGE_DIALOG_DEFAULT_MAIN_TEXT_FONT_SIZE, int sub_text_Font_Size = MESSAGE_DIALOG_DEFAULT_SUB_TEXT_FONT_SIZE, Visibility ok_button_visibility = Visibility.Visible, Visibility cancel_button_visibility = Visibility.Visible, Visibility input_visibility = Visibility.Collapsed, bool is_progress_bar_active = false)
        {
            CustomDialogViewModel custom_dialog_viewModel = CustomDialogViewModel.Instance;
            custom_dialog_viewModel.Title = title;
            custom_dialog_viewModel.Main_Text = message;
            custom_dialog_viewModel.Sub_Text = bottom_content;
            // Both image paths are cleared first, so an image from an earlier dialog does not
            // remain when this call passes none, or passes the other kind.
            custom_dialog_viewModel.Gif_image_path = string.Empty;
            custom_dialog_viewModel.Image_path = string.Empty;
            custom_dialog_viewModel.Is_progress_bar_active = is_progress_bar_active;
            // Caps the dialog at two thirds of the main window height. A 900-pixel-high window
            // gives a maximum of 600.
            custom_dialog_viewModel.Message_dialog_max_height = Main_window_actual_height / 1.5;
            custom_dialog_viewModel.Ok_button_visibility = ok_button_visibility;
            custom_dialog_viewModel.Cancel_button_visibility = cancel_button_visibility;
            custom_dialog_viewModel.Ok_button_content = ok_button_content.ToString();
            custom_dialog_viewModel.Cancel_button_content = cancel_button_content.ToString();
            custom_dialog_viewModel.Main_text_Font_Size = main_text_Font_Size;
            custom_dialog_viewModel.Sub_text_Font_Size = sub_text_Font_Size;
            custom_dialog_viewModel.Input_Visiblity = input_visibility;

            // The EndsWith check is case-sensitive. "a.gif" goes to the GIF path, while "a.GIF" or
            // "a.png" goes to the static image path.
            if (image_path != null)
                if (image_path.EndsWith(".gif"))
                    custom_dialog_viewModel.Gif_image_path = image_path;
                else
                    custom_dialog_viewModel.Image_path = image_path;
        }

        /// <summary>
        /// Safe to call from the action's background thread, because the updates are marshalled to
        /// the UI thread. Passing Completed as the state ends the wait loop in Open_message_dialog.
        /// </summary>
        public void Update_proccess_dialog(ProccesState? procces_state = null, double? progress_present = null, string progress_message = null)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                // A null state leaves the current state unchanged, so progress-only updates do not
                // stop the loop.
                if (procces_state != null)
                    Procces_state = procces_state.Value;
                // Null or NaN progress keeps the previous percentage.
                if (progress_present != null && !Double.IsNaN(progress_present.Value))
                    Progress_present = progress_present.Value;
                // The message is always overwritten, so omitting it clears the text shown.
                Progress_message = progress_message;
            });
        }
    }
}
