/*
 * Acts as the main window's single view model. Instance creates it lazily under a lock, and its
 * constructor wires the commands, sets display defaults, subscribes to Server.Publisher events and
 * starts the robot search through Server.Manager. Server events arrive at Process_event_core,
 * which picks a handler by event type; the handlers update bound properties such as icons,
 * colours, port lists and message text, and make a few follow-up Server.Manager calls. View
 * actions flow the other way, through the RelayCommand properties into private handlers that
 * toggle flyouts, resize system view panels or call Server.Manager. Several backing fields are
 * static, so their values belong to the class rather than to one object.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Deployment.Application;
using GalaSoft.MvvmLight.Command;

namespace GUI
{
    public class MainWindowViewModel : ViewModelBase
    {
        /// <summary>
        /// Double-checked locking: the outer null test skips the lock once the object exists. The
        /// inner test stops a second thread that also passed the outer test from building another
        /// copy while the first thread held the lock.
        /// </summary>
        public static MainWindowViewModel Instance
        {
            get
            {
                if(instance == null) {
                    lock (lockObj) {
                        if (instance == null)
                            instance = new MainWindowViewModel();
                    }
                }
                    
                return instance;
            }
        }

        #region Relay Command
        /// <summary>
        /// Bound from the view. The constructor links most of these to private handlers, and the
        /// generic ones hand the view's command parameter, typed by their type argument, on to that
        /// handler.
        /// </summary>
        public RelayCommand Get_api_data_command { get; set; }
        public RelayCommand<bool> Close_com_port_command { get; set; }
        public RelayCommand<object> Combo_box_selection_changed_command { get; set; }
        public RelayCommand<object> Drop_command { get; set; }
        public RelayCommand<bool> Expender_expanded_command { get; set; }
        public RelayCommand<object> Open_flyouts_command { get; set; }
        public RelayCommand Combo_box_selected_command { get; set; }
        public RelayCommand Notification_image_command { get; set; }
        public RelayCommand Open_developer_debug_command { get; set; }
        public RelayCommand Developer_debud_Clear_command { get; set; }
        public RelayCommand<bool> Developer_debud_start_stop_command { get; set; }
        public RelayCommand<double> Main_window_height_changed_command { get; set; }
        public RelayCommand<double> Main_window_width_changed_command { get; set; }
        public RelayCommand Company_settings_command { get; set; }
        public RelayCommand System_view_collapse_all_command { get; set; }
        public RelayCommand Check_for_db_connection_command { get; set; }
        #endregion

        #region Binding Properties
        /// <summary>
        /// Volatile, so a reference written inside the lock in Instance is seen by threads that
        /// read it outside the lock.
        /// </summary>
        private static volatile MainWindowViewModel instance;
        /// <summary>
        /// Lock target used only by Instance.
        /// </summary>
        private static readonly object lockObj = new object();

        private string dealer_logo_image_path;
        public string Dealer_logo_image_path
        {
            get { return dealer_logo_image_path; }
            set
            {
                dealer_logo_image_path = value;
                // A null value is still stored but raises no change notice, so the view keeps
                // showing the previous path.
                if(value != null) { On_property_changed(nameof(Dealer_logo_image_path)); }
            }
        }

        /// <summary>
        /// Static: the version text lives on the class, not on the object whose property exposes
        /// it.
        /// </summary>
        private static string app_version;

        public string App_version
        {
            get { return app_version; }
            set
            {
                app_version = value;
                if(value != null) { On_property_changed(nameof(App_version)); }
            }
        }

        private string background_image_path;

        public string Background_image_path
        {
            get { return background_image_path; }
            set
            {
                background_image_path = value;
                if(value != null) { On_property_changed(nameof(Background_image_path)); }
            }
        }

        private string connected_Robot_image_path;

        public string Connected_Robot_image_path
        {
            get { return connected_Robot_image_path; }
            set
            {
                connected_Robot_image_path = value;
                if(value != null) { On_property_changed(nameof(Connected_Robot_image_path)); }
            }
        }

        private List<string> selected_system_view_part;

        public List<string> Selected_system_view_part
        {
            get { return selected_system_view_part; }
            set
            {
                // Unlike the string setters above, this setter drops a null completely and keeps
                // the old list.
                if(value != null) {
                    selected_system_view_part = value;
                    On_property_changed(nameof(Selected_system_view_part));
                }
            }
        }

        /// <summary>
        /// This and the following backing fields are static, and each of their setters raises a
        /// change notice on every assignment, including null strings.
        /// </summary>
        private static int user_notifications;

        public int User_notifications
        {
            get { return user_notifications; }
            set
            {
                user_notifications = value;
                On_property_changed(nameof(User_notifications));
            }
        }

        private static string notification_messages;

        public string Notification_messages
        {
            get { return notification_messages; }
            set
            {
                notification_messages = value;
                On_property_changed(nameof(Notification_messages));
            }
        }

        private static bool developer_debug_flyout;

        public bool Developer_debug_flyout
        {
            get { return developer_debug_flyout; }
            set
            {
                developer_debug_flyout = value;
                On_property_changed(nameof(Developer_debug_flyout));
            }
        }

        private static string developer_debug_data;

        public string Developer_debug_data
        {
            get { return developer_debug_data; }
            set
            {
                // Each += in Handle_debuger_event goes through this setter, so the view is
                // notified once for every appended piece.
                developer_debug_data = value;
                On_property_changed(nameof(Developer_debug_data));
            }
        }

        private static string system_view_collapse_all_content;

        public string System_view_collapse_all_content
        {
            get { return system_view_collapse_all_content; }
            set
            {
                // This text doubles as the collapse state: System_view_collapse_all compares it
                // with the exact label string to decide which way to toggle.
                system_view_collapse_all_content = value;
                On_property_changed(nameof(System_view_collapse_all_content));
            }
        }

        /// <summary>
        /// Gate for Handle_debuger_event: while false, incoming debug messages are dropped. Only
        /// the constructor and Developer_debud_start_stop change it.
        /// </summary>
        private static bool Write_data_to_developer_debug;

        #endregion

        public MainWindowViewModel()
        {
            Init_params();

            // Subscribed before the Server.Manager calls further down, so events raised by those
            // calls, even synchronously, reach Process_event_core.
            Server.Publisher.Instance.Raise_custom_event += Process_event_core;

            Close_com_port_command = new RelayCommand<bool>(Close_com_port);
            Combo_box_selection_changed_command = new RelayCommand<object>(Combo_box_selection_changed);
            Drop_command = new RelayCommand<object>(DropTarget_Drop);
            Expender_expanded_command = new RelayCommand<bool>(Expender_expanded);
            Open_flyouts_command = new RelayCommand<object>(Open_flyouts);
            Combo_box_selected_command = new RelayCommand(Combo_box_selected);
            Notification_image_command = new RelayCommand(Notification_image);
            Open_developer_debug_command = new RelayCommand(Open_developer_debug);
            Developer_debud_Clear_command = new RelayCommand(Developer_debud_Clear);
            Developer_debud_start_stop_command = new RelayCommand<bool>(Developer_debud_start_stop);
            Main_window_height_changed_command = new RelayCommand<double>(Main_window_height_changed);
            Main_window_width_changed_command = new RelayCommand<double>(Main_window_width_changed);
            Company_settings_command = new RelayCommand(Company_settings);
            System_view_collapse_all_command = new RelayCommand(System_view_collapse_all);
            Check_for_db_connection_command = new RelayCommand(Check_for_db_connection);

            // Debug capture starts off, so debug events are ignored until the start/stop command
            // passes true.
            Write_data_to_developer_debug = false;
            Selected_system_view = GuiVariables.SystemViewParts.None;
            Main_grids_system_view_margin = GuiVariables.MAIN_GRID_SYSTEM_VIEW_MARGIN_DEFAULT;
            Background_image_path = "/Pictures/Toolkit background_3.jpg";
            // Empty placeholder. Handle_server_setting_event later replaces it with a new
            // collection headed by "Auto".
            Ports_name = new ObservableCollection<string>();

            // Sets margins, fonts, borders and the initial robot and settings state that the event
            // handlers below compare against.
            Handle_application_design();

            // Kept for MetroWindow_SizeChanged, which uses the primary screen width to size the
            // slider when maximized and to detect a restore from full width.
            Screen_resolution_Width = System.Windows.SystemParameters.PrimaryScreenWidth;
            Screen_resolution_Height = System.Windows.SystemParameters.PrimaryScreenHeight;
            Dealer_logo_image_path = Server.Manager.Get_dealer_info().Dealer_logo_image_path;
            System_view_collapse_all_content = "System view Collapse All";

            Server.Manager.Robot_check_connection(true, -1);
            Server.Manager.Robot_enable_keep_alive(true, -1);
            // The icon starts as no connection. After this, only
            // Handle_selected_robot_change_event and Combo_box_selection_changed change it.
            Connected_Robot_image_path = GuiVariables.ROBOT_CONNECTED_ICON_DEFAULT_PATH + "No Connection Icon.png";
            Server.Manager.Add_new_device(Server.GlobalVariables.DeviceType.RobotSerial, Server.GlobalVariables.ConnectionType.Serial);

            // Both flyouts start closed. Open_flyouts toggles the system view flyout, and
            // Notification_image only ever opens the notifications flyout.
            System_view_flyout_is_open = false;
            Notifications_flyout_is_open = false;
            Update_port_list();
            // A fresh list is assigned first so the setter, which ignores null, accepts it. The
            // loop then adds the name of every SystemViewParts value, None included, in the order
            // Enum.GetValues returns them.
            Selected_system_view_part = new List<string>();
            foreach (GuiVariables.SystemViewParts item in System.Enum.GetValues(typeof(GuiVariables.SystemViewParts)))
            {
                Selected_system_view_part.Add(item.ToString());
            }

            // ApplicationDeployment.CurrentDeployment throws when the app was not network
            // deployed. So the version number is appended only in that case, and otherwise the
            // text stays "Robotool V".
            App_version = "Robotool V";
            if (ApplicationDeployment.IsNetworkDeployed)
                App_version += ApplicationDeployment.CurrentDeployment.CurrentVersion.ToString();

            
            // Runs last, so the port list, icon and event subscription are already in place when
            // the search starts with whatever Selected_port holds at this point.
            Server.Manager.Client_up();
            Server.Manager.Find_robot(true, Selected_port);
        }

        /// <summary>
        /// Sets the style values the views bind to from GuiVariables constants, except the button
        /// font size, which is the literal 12. It also resets robot tracking so that the first
        /// reported robot type other than None counts as a change. It creates one CustomDialog
        /// whose content is a new CustomDialogUserControl.
        /// </summary>
        private void Handle_application_design()
        {
            Text_boxes_margin = new System.Windows.Thickness(GuiVariables.TEXT_BOXES_DEFAULT_MARGIN_LEFT, GuiVariables.TEXT_BOXES_DEFAULT_MARGIN_TOP, GuiVariables.TEXT_BOXES_DEFAULT_MARGIN_RIGHT, GuiVariables.TEXT_BOXES_DEFAULT_MARGIN_BOTTOM);
            Text_block_margin = new System.Windows.Thickness(GuiVariables.TEXT_BLOCK_DEFAULT_MARGIN_LEFT, GuiVariables.TEXT_BLOCK_DEFAULT_MARGIN_TOP, GuiVariables.TEXT_BLOCK_DEFAULT_MARGIN_RIGHT, GuiVariables.TEXT_BLOCK_DEFAULT_MARGIN_BOTTOM);
            Panels_margin = new System.Windows.Thickness(GuiVariables.PANELS_DEFAULT_MARGIN_LEFT, GuiVariables.PANELS_DEFAULT_MARGIN_TOP, GuiVariables.PANELS_DEFAULT_MARGIN_RIGHT, GuiVariables.PANELS_DEFAULT_MARGIN_BOTTOM);

            Text_boxes_font_family = GuiVariables.DEFAULT_TEXTBOX_FONT_FAMILY;
            Label_font_family = GuiVariables.DEFAULT_LABEL_FONT_FAMILY;
            Button_font_family = GuiVariables.DEFAULT_TEXTBOX_FONT_FAMILY;
            Text_block_font_family = GuiVariables.DEFAULT_TEXTBLOCK_FONT_FAMILY;
            Text_boxes_font_size = GuiVariables.TEXT_BOXES_DEFAULT_FONT_SIZE;
            Text_block_font_size = GuiVariables.TEXT_BLOCK_DEFAULT_FONT_SIZE;
            Label_font_size = GuiVariables.LABEL_DEFAULT_FONT_SIZE;
            Botton_font_size = 12;

            Border_corner_radios = GuiVariables.BORDER_DEFAUT_CORNER_RADIUS;
            Border_thickness = GuiVariables.BORDER_DEFAUT_THICKNESS;
            Border_brush = GuiVariables.BORDER_DEFAUT_BRUSH;
            Robot_changed = false;
            Last_connected_robot_type = Server.GlobalVariables.RobotType.None;
            // This is the same value Handle_Eeprom_parameters_response_event sets when a settings
            // read starts, so the indicator begins as it looks at that point.
            All_settings_recived_background = "#FF878787";
            Progress_present = 0;
            Dealer_logo_image_path = Server.Manager.Get_dealer_info().Dealer_logo_image_path;

            CustomDialog = new MahApps.Metro.Controls.Dialogs.CustomDialog();
            CustomDialog.Content = new Views.CustomDialogUserControl();
        }

        /// <summary>
        /// The tests run top to bottom and the first matching type wins. An event that is an
        /// instance of more than one listed type goes to the earlier handler, and any other event
        /// type is ignored.
        /// </summary>
        private void Process_event_core(object sender, Server.Events.BaseEventArgs event_to_process)
        {
            if(event_to_process is Server.Events.ConnectedRobotChangeEvent) { Handle_selected_robot_change_event(event_to_process as Server.Events.ConnectedRobotChangeEvent); }
            else if(event_to_process is Server.Events.EepromParametersResponseEvent) { Handle_Eeprom_parameters_response_event(event_to_process as Server.Events.EepromParametersResponseEvent); }
            else if(event_to_process is Server.Events.ServerConnectionEvent) { Handle_server_connection_event(event_to_process as Server.Events.ServerConnectionEvent); }
            else if(event_to_process is Server.Events.UserNotificationEvent) { Handle_user_notification_event(event_to_process as Server.Events.UserNotificationEvent); }
            else if(event_to_process is Server.Events.ServerSettingEvent) { Handle_server_setting_event(event_to_process as Server.Events.ServerSettingEvent); }
            else if(event_to_process is Server.Events.DebugerEvent) { Handle_debuger_event(event_to_process as Server.Events.DebugerEvent); }

        }

        /// <summary>
        /// Reads the COM setting before anything else, but copies it into Selected_port only when a
        /// robot is present. Robot_changed compares against the type stored by the previous event.
        /// For example, with RX and then RX again, the first call sets it true (coming from None)
        /// and the second sets it false. The switch picks the icon; a type without a case keeps the
        /// current icon, and None also marks the robot disconnected.
        /// </summary>
        private void Handle_selected_robot_change_event(Server.Events.ConnectedRobotChangeEvent selected_robot_change_event)
        {
            string com = Server.Manager.Get_com_setting();
            this.Connected_robot_type = selected_robot_change_event.Robot_type;

            if (Last_connected_robot_type != Connected_robot_type)
                Robot_changed = true;
            else
                Robot_changed = false;

            switch (selected_robot_change_event.Robot_type)
            {
                case Server.GlobalVariables.RobotType.None:
                    this.Robot_connected = false;
                    Connected_Robot_image_path = GuiVariables.ROBOT_CONNECTED_ICON_DEFAULT_PATH + "No Connection Icon.png";
                    Robot_connection_background = GuiVariables.DEFAULT_DISCONNECTED_COLOR;
                    break;
                case Server.GlobalVariables.RobotType.RX:
                    Connected_Robot_image_path = GuiVariables.ROBOT_CONNECTED_ICON_DEFAULT_PATH + "RX icon button.png";
                    break;
                case Server.GlobalVariables.RobotType.RC:
                    Connected_Robot_image_path = GuiVariables.ROBOT_CONNECTED_ICON_DEFAULT_PATH + "RC icon button.png";
                    break;
                case Server.GlobalVariables.RobotType.RS:
                    Connected_Robot_image_path = GuiVariables.ROBOT_CONNECTED_ICON_DEFAULT_PATH + "RS icon button.png";
                    break;
            }

            // Stored before the branch below, so the next event compares against this event's
            // type.
            Last_connected_robot_type = Connected_robot_type;
            if (Connected_robot_type != Server.GlobalVariables.RobotType.None)
            {
                Selected_port = com;
                this.Robot_connected = true;

                // Runs only on a change of type: repeated events for the same robot neither
                // repaint the connection background nor ask the server for notifications again.
                if (Robot_changed)
                {
                    Robot_connection_background = GuiVariables.DEFAULT_CONNECTED_COLOR;
                    Server.Manager.Check_for_notifications();
                }

                // Telemetry is switched on here only when the Information tab and its system view
                // sub-tab are both selected; otherwise it is left as it was.
                if(View_Models.TabControlViewModel.Instance.Main_tab_control_index == GuiVariables.MAIN_TAB_CONTROL_INFORMATION_TAB_INDEX && View_Models.TabControlViewModel.Instance.Information_tab_control_index == GuiVariables.INFORMATION_TAB_CONTROL_SYSTEM_VIEW_TAB_INDEX)
                    Server.Manager.Robot_enable_telemetry(true, -1);
            }
            
        }

        /// <summary>
        /// Get_settings_init takes priority and resets the indicator. Otherwise, when all
        /// parameters were requested, the colour shows whether every one came back. An event with
        /// neither flag leaves the indicator unchanged.
        /// </summary>
        private void Handle_Eeprom_parameters_response_event(Server.Events.EepromParametersResponseEvent eeprom_parameters_response_event)
        {
            if (eeprom_parameters_response_event.Get_settings_init)
            {
                All_settings_recived_background = "#FF878787";
            }
            else if (eeprom_parameters_response_event.All_params_requested)
            {
                if (eeprom_parameters_response_event.All_params_returned)
                    All_settings_recived_background = "#FF008F4A";
                else
                    All_settings_recived_background = "#FFB40012";
            }
        }

        /// <summary>
        /// The three branches are exclusive and checked in order, so a download report takes
        /// precedence over Ftp_connection. Only the download branch turns the animation on and only
        /// the last branch turns it off; the Ftp_connection branch leaves it as it was.
        /// </summary>
        private void Handle_server_connection_event(Server.Events.ServerConnectionEvent server_connection_event)
        {
            if (server_connection_event.Download_files)
            {
                Ftp_Connection_animation = true;
                Ftp_Connection_background = "#FF297DB8";

                Server_proccess_string = "Downloading New Files";
            }
            else if (server_connection_event.Ftp_connection)
            {
                Server_proccess_string = string.Empty;

                Ftp_Connection_background = GuiVariables.DEFAULT_CONNECTED_COLOR;
            }
            else
            {
                Server_proccess_string = string.Empty;

                Ftp_Connection_animation = false;
                Ftp_Connection_background = GuiVariables.DEFAULT_DISCONNECTED_COLOR;
            }
        }

        /// <summary>
        /// Rebuilds the text from scratch on every event, with a newline after each message: "A"
        /// and "B" give "A", newline, "B", newline. The badge count comes from Notification_number,
        /// not from how many messages arrived.
        /// </summary>
        private void Handle_user_notification_event(Server.Events.UserNotificationEvent user_notification_event)
        {
            Notification_messages = string.Empty;
            User_notifications = user_notification_event.Notification_number;
            foreach (string s in user_notification_event.Notification_messages)
            {
                Notification_messages += s;
                Notification_messages += System.Environment.NewLine;
            }
        }

        /// <summary>
        /// Lets the user drag the window from any point except where the event source is a
        /// TabControlUserControl. Window.DragMove throws when the left mouse button is not down,
        /// and the empty catch discards that and any other exception from the cast or the call.
        /// </summary>
        public void MetroWindow_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                if (e.Source as TabControlUserControl == null)
                    (sender as System.Windows.Window).DragMove();
            }
            catch { }
        }

        /// <summary>
        /// Stores the window's actual size on every resize, and then adjusts the slider value by
        /// the new window state.
        /// </summary>
        public void MetroWindow_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            Main_window_actual_height = (sender as System.Windows.Window).ActualHeight;
            Main_window_actual_width = (sender as System.Windows.Window).ActualWidth;

            switch (((System.Windows.Window)sender).WindowState)
            {
                case System.Windows.WindowState.Minimized:
                    Slider_size_added_value = 0;
                    break;
                case System.Windows.WindowState.Maximized:
                    // The cast covers the whole difference, and the division by 27 is integer
                    // division. For example, a 1920 wide screen with a 400 wide system view gives
                    // 1470 / 27 = 54.
                    Slider_size_added_value = (int)(Screen_resolution_Width - System_view_actual_width - 50) / 27;
                    break;
                case System.Windows.WindowState.Normal:
                    // The value resets only when the previous width equalled the screen width,
                    // which this code treats as leaving full width; other normal resizes keep the
                    // current value.
                    if (e.PreviousSize.Width == Screen_resolution_Width)
                        Slider_size_added_value = 0;
                    break;
            }
        }

        /// <summary>
        /// A new collection is built each time, with "Auto" always first, and the server's ports,
        /// if any, follow it. A null port list leaves only "Auto" and does not touch Selected_port.
        /// </summary>
        private void Handle_server_setting_event(Server.Events.ServerSettingEvent server_setting_event)
        {
            Ports_name = new ObservableCollection<string>() { "Auto" };
            if (server_setting_event.Server_com_ports != null)
            {
                foreach (string s in server_setting_event.Server_com_ports)
                {
                    Ports_name.Add(s);
                }

                // Index 0 is the "Auto" entry added above, so any port report selects "Auto", not
                // a named port.
                Selected_port = Ports_name[0];
            }
        }

        /// <summary>
        /// Each message is preceded by a newline, so after a clear the text starts with an empty
        /// line. Messages that arrive while capture is off are dropped, not kept for later.
        /// </summary>
        private void Handle_debuger_event(Server.Events.DebugerEvent debuger_event)
        {
            if (Write_data_to_developer_debug)
            {
                Developer_debug_data += System.Environment.NewLine;
                Developer_debug_data += debuger_event.Message;
            }
        }

        /// <summary>
        /// ShowDialog returns bool?, and the != true test treats both false and null as a cancel.
        /// The path is stored through Server.Manager and then read back, so the bound path is
        /// whatever the dealer info reports.
        /// </summary>
        private void Company_settings()
        {
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();

            // Display OpenFileDialog by calling ShowDialog method; a cancelled dialog keeps the logo
            if (dlg.ShowDialog() != true)
                return;

            Server.Manager.Set_dealer_info(Server.GlobalVariables.DealerDetails.Image_path, dlg.FileName);
            Dealer_logo_image_path = Server.Manager.Get_dealer_info().Dealer_logo_image_path;
        }

        /// <summary>
        /// The label holds the state. When it equals the collapse text, all fifteen system view
        /// panels get MIN_BORDER_HEIGHT and the label flips. Any other label sets the panels to
        /// "Auto" and restores the collapse text. The constructor starts with the collapse text, so
        /// the first click collapses; both branches must list the same view models for the toggle
        /// to stay symmetric.
        /// </summary>
        private void System_view_collapse_all()
        {
            if( System_view_collapse_all_content == "System view Collapse All")
            {
                System_view_collapse_all_content = "System view View All";
                View_Models.AccelerometerViewViewModel.Instance.Tilt_border_height = GuiVariables.MIN_BORDER_HEIGHT;
                View_Models.BatteryViewViewModel.Instance.Battery_border_height = GuiVariables.MIN_BORDER_HEIGHT;
                View_Models.BumperViewViewModel.Instance.Bumper_border_height = GuiVariables.MIN_BORDER_HEIGHT;
                View_Models.ButtonsViewViewModel.Instance.Buttons_border_height = GuiVariables.MIN_BORDER_HEIGHT;
                View_Models.ChargingViewViewModel.Instance.Charging_border_height = GuiVariables.MIN_BORDER_HEIGHT;
                View_Models.ConfigurationViewViewModel.Instance.Configuration_border_height = GuiVariables.MIN_BORDER_HEIGHT;
                View_Models.DriveViewViewModel.Instance.Drive_border_height = GuiVariables.MIN_BORDER_HEIGHT;
                View_Models.FrontWheelViewModel.Instance.Front_wheel_border_height = GuiVariables.MIN_BORDER_HEIGHT;
                View_Models.HandleViewViewModel.Instance.Handle_border_height = GuiVariables.MIN_BORDER_HEIGHT;
                View_Models.IrViewViewModel.Instance.Ir_border_height = GuiVariables.MIN_BORDER_HEIGHT;
                View_Models.MowViewViewModel.Instance.Mow_border_height = GuiVariables.MIN_BORDER_HEIGHT;
                View_Models.RainSensorViewModel.Instance.Rain_sensor_border_height = GuiVariables.MIN_BORDER_HEIGHT;
                View_Models.SystemSwitchViewModel.Instance.System_switch_border_height = GuiVariables.MIN_BORDER_HEIGHT;
                View_Models.TemperaturesViewViewModel.Instance.Temperatures_border_height = GuiVariables.MIN_BORDER_HEIGHT;
                View_Models.WireViewViewModel.Instance.Wire_border_height = GuiVariables.MIN_BORDER_HEIGHT;

            }
            else
            {
                System_view_collapse_all_content = "System view Collapse All";
                View_Models.AccelerometerViewViewModel.Instance.Tilt_border_height = "Auto";
                View_Models.BatteryViewViewModel.Instance.Battery_border_height = "Auto";
                View_Models.BumperViewViewModel.Instance.Bumper_border_height = "Auto";
                View_Models.ButtonsViewViewModel.Instance.Buttons_border_height = "Auto";
                View_Models.ChargingViewViewModel.Instance.Charging_border_height = "Auto";
                View_Models.ConfigurationViewViewModel.Instance.Configuration_border_height = "Auto";
                View_Models.DriveViewViewModel.Instance.Drive_border_height = "Auto";
                View_Models.FrontWheelViewModel.Instance.Front_wheel_border_height = "Auto";
                View_Models.HandleViewViewModel.Instance.Handle_border_height = "Auto";
                View_Models.IrViewViewModel.Instance.Ir_border_height = "Auto";
                View_Models.MowViewViewModel.Instance.Mow_border_height = "Auto";
                View_Models.RainSensorViewModel.Instance.Rain_sensor_border_height = "Auto";
                View_Models.SystemSwitchViewModel.Instance.System_switch_border_height = "Auto";
                View_Models.TemperaturesViewViewModel.Instance.Temperatures_border_height = "Auto";
                View_Models.WireViewViewModel.Instance.Wire_border_height = "Auto";
            }
        }

        /// <summary>
        /// Writes the same field as MetroWindow_SizeChanged, so whichever runs last decides the
        /// stored height.
        /// </summary>
        private void Main_window_height_changed(double actual_height)
        {
            this.Main_window_actual_height = actual_height;
        }

        private void Main_window_width_changed(double actual_widht)
        {
            this.Main_window_actual_width = actual_widht;
        }

        /// <summary>
        /// True starts and false stops capture in Handle_debuger_event; text already collected is
        /// kept either way.
        /// </summary>
        private void Developer_debud_start_stop(bool command_param)
        {
            Write_data_to_developer_debug = command_param;
        }

        /// <summary>
        /// Only clears the text; capture keeps its current on or off state.
        /// </summary>
        private void Developer_debud_Clear()
        {
            this.Developer_debug_data = string.Empty;
        }

        /// <summary>
        /// Toggles rather than opens, so the same command both shows and hides the debug flyout.
        /// </summary>
        private void Open_developer_debug()
        {
            Developer_debug_flyout = !Developer_debug_flyout;
        }

        /// <summary>
        /// The case "1" is a constant pattern on object: it matches only a string equal to "1", so
        /// an int 1 or any other parameter does nothing.
        /// </summary>
        private void Open_flyouts(object flyout_number)
        {
            switch(flyout_number)
            {
                case "1":
                    System_view_flyout_is_open = !System_view_flyout_is_open;
                    break;
            }
        }

        /// <summary>
        /// Passes the checkbox state unchanged to Server.Manager.
        /// </summary>
        private void Close_com_port(bool is_checked)
        {
            Server.Manager.Close_com_port( is_checked);
        }

        private void Combo_box_selection_changed(object selected_com)
        {
            // Acts only when the parameter passes the == test against Selected_port and the port
            // is neither null nor empty. It then shows the no-connection icon and starts a new
            // robot search on that port.
            if (selected_com == Selected_port && Selected_port != null && Selected_port != string.Empty)
            {
                Connected_Robot_image_path = GuiVariables.ROBOT_CONNECTED_ICON_DEFAULT_PATH + "No Connection Icon.png";
                Server.Manager.Find_robot(true, Selected_port);
            }
        }

        private void Combo_box_selected()
        {
            // Asks for a fresh port list each time the dropdown is used; Ports_name itself is
            // replaced only in Handle_server_setting_event.
            Update_port_list();
        }

        private void Notification_image()
        {
            // Sets rather than toggles, so repeated clicks keep the notifications flyout open.
            Notifications_flyout_is_open = true;
        }

        private void Expender_expanded(bool is_exspend)
        {
            // This condition reduces to "collapsed and not on the Information tab's system view
            // sub-tab", so collapsing while that sub-tab is showing keeps telemetry running.
            if (!is_exspend && (View_Models.TabControlViewModel.Instance.Main_tab_control_index != GuiVariables.MAIN_TAB_CONTROL_INFORMATION_TAB_INDEX || (View_Models.TabControlViewModel.Instance.Information_tab_control_index != GuiVariables.INFORMATION_TAB_CONTROL_SYSTEM_VIEW_TAB_INDEX && View_Models.TabControlViewModel.Instance.Main_tab_control_index == GuiVariables.MAIN_TAB_CONTROL_INFORMATION_TAB_INDEX)))
            {
                Server.Manager.Robot_enable_telemetry(false , -1);
            }
            // Expanding turns telemetry on only when Selected_system_view is not None, which
            // DropTarget_Drop sets. With None, nothing is sent.
            if (is_exspend && Selected_system_view != GuiVariables.SystemViewParts.None)
                Server.Manager.Robot_enable_telemetry(true, -1);
        }


        /// <summary>
        /// Picks the view by the dragged type's Name and records it in Selected_system_view before
        /// filling the target. It places a new instance, with a white background and left-to-right
        /// flow, in the target ContentControl, replacing what the target held.
        /// </summary>
        private void DropTarget_Drop(object x)
        {

            System.Windows.Media.SolidColorBrush backround_color = System.Windows.Media.Brushes.White;
            System.Windows.FlowDirection flow_dirction = System.Windows.FlowDirection.LeftToRight;
            switch (Drag_and_drop_type.Name)
            {
                case "FrontWheelUserControl":
                    Selected_system_view = GuiVariables.SystemViewParts.Front_Wheel;
                    (x as System.Windows.Controls.ContentControl).Content = new Views.FrontWheelUserControl() { Background = backround_color, FlowDirection = flow_dirction };
                    break;
                case "SystemSwitchUserControl":
                    Selected_system_view = GuiVariables.SystemViewParts.System_Switch;
                    (x as System.Windows.Controls.ContentControl).Content = new Views.SystemSwitchUserControl() { Background = backround_color, FlowDirection = flow_dirction };
                    break;
                case "BumperViewUserControl":
                    Selected_system_view = GuiVariables.SystemViewParts.Bumper;
                    (x as System.Windows.Controls.ContentControl).Content = new Views.BumperViewUserControl() { Background = backround_color, FlowDirection = flow_dirction };
                    break;
                case "RainSensorUserControl":
                    Selected_system_view = GuiVariables.SystemViewParts.Rain_Sensor;
                    (x as System.Windows.Controls.ContentControl).Content = new Views.RainSensorUserControl() { Background = backround_color, FlowDirection = flow_dirction };
                    break;
                case "AccelerometerViewUserControl":
                    Selected_system_view = GuiVariables.SystemViewParts.Accelerometer;
                    (x as System.Windows.Controls.ContentControl).Content = new Views.AccelerometerViewUserControl() { Background = backround_color, FlowDirection = flow_dirction };
                    break;
                case "ButtonsViewUserControl":
                    Selected_system_view = GuiVariables.SystemViewParts.Buttons;
                    (x as System.Windows.Controls.ContentControl).Content = new Views.ButtonsViewUserControl() { Background = backround_color, FlowDirection = flow_dirction };
                    break;
                case "BatteryViewUserControl":
                    Selected_system_view = GuiVariables.SystemViewParts.Battery;
                    (x as System.Windows.Controls.ContentControl).Content = new Views.BatteryViewUserControl() { Background = backround_color, FlowDirection = flow_dirction };
                    break;
                case "ConfigurationViewUserControl":
                    Selected_system_view = GuiVariables.SystemViewParts.Configuration;
                    (x as System.Windows.Controls.ContentControl).Content = new Views.ConfigurationViewUserControl() { Background = backround_color, FlowDirection = flow_dirction };     
                    break;
                case "HandleViewUserControl":
                    Selected_system_view = GuiVariables.SystemViewParts.Handle;
                    (x as System.Windows.Controls.ContentControl).Content = new Views.HandleViewUserControl() { Background = backround_color, FlowDirection = flow_dirction };
                    break;
                case "DriveViewUserControl":
                    Selected_system_view = GuiVariables.SystemViewParts.Drive;
                    (x as System.Windows.Controls.ContentControl).Content = new Views.DriveViewUserControl() { Background = backround_color, FlowDirection = flow_dirction };
                    break;
                case "MowViewUserControl":
                    Selected_system_view = GuiVariables.SystemViewParts.Mow;
                    (x as System.Windows.Controls.ContentControl).Content = new Views.MowViewUserControl() { Background = backround_color, FlowDirection = flow_dirction };
                    break;
                case "TemperaturesViewUserControl":
                    Selected_system_view = GuiVariables.SystemViewParts.Temperatures;
                    (x as System.Windows.Controls.ContentControl).Content = new Views.TemperaturesViewUserControl() { Background = backround_color, FlowDirection = flow_dirction };
                    break;
                case "IrViewUserControl":
                    Selected_system_view = GuiVariables.SystemViewParts.IR;
                    (x as System.Windows.Controls.ContentControl).Content = new Views.IrViewUserControl() { Background = backround_color, FlowDirection = flow_dirction };
                    break;
                case "WireViewUserControl":
                    Selected_system_view = GuiVariables.SystemViewParts.Wire;
                    (x as System.Windows.Controls.ContentControl).Content = new Views.WireViewUserControl() { Background = backround_color, FlowDirection = flow_dirction };
                    break;
                case "ChargingViewUserControl":
                    Selected_system_view = GuiVariables.SystemViewParts.Charging;
                    (x as System.Windows.Controls.ContentControl).Content = new Views.ChargingViewUserControl() { Background = backround_color, FlowDirection = flow_dirction };
                    break;
                case "TextBlock":
                    // A TextBlock named "DebugTextBox" is moved in as the existing instance rather
                    // than recreated; any other name leaves the target untouched.
                    switch (Drag_and_drop_text_block_instance.Name)
                    {
                        case "DebugTextBox":
                            (x as System.Windows.Controls.ContentControl).Content = Drag_and_drop_text_block_instance;
                            break;
                        default:
                            break;
                    }
                    break;
                default:
                    break;

            }
        }

        /// <summary>
        /// Sets the disconnected colour first. Awaiting the 300 ms delay returns control to the
        /// caller, so the binding can show that colour before Sql_server_get_tables runs. As async
        /// void, it cannot be awaited by the caller, which carries on as soon as the delay starts.
        /// </summary>
        public async void Check_for_db_connection()
        {
            Ftp_Connection_background = GuiVariables.DEFAULT_DISCONNECTED_COLOR;
            await System.Threading.Tasks.Task.Delay(300);
            Server.Manager.Sql_server_get_tables();
        }

        /// <summary>
        /// Called by the constructor and by Combo_box_selected each time the port dropdown is used.
        /// </summary>
        public void Update_port_list()
        {
            // add the names of all available serial ports
            Server.Manager.Get_all_ports();
        }
    }
}
