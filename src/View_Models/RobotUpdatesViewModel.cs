/*
 * Drives the robot software page: it checks for newer robot software, burns a new version,
 * replaces the main board and picks a local burn file. Server events arrive through
 * Publisher.Instance and Process_event_core sends each one by its type to a handler that sets
 * bound properties or opens dialogs. Commands from the view run the matching private methods.
 * Those methods share Selected_esb, Selected_path, burn_from_menual_path and Burning_robot_type,
 * which earlier steps set and Burnning_new_software_version reads. Mainboard replacement starts an
 * update check itself and blocks on an AutoResetEvent until Handle_software_updates_event returns
 * the result.
 */
using GalaSoft.MvvmLight.Command;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Win32;
using Server;
using Server.Events;
using static Server.GlobalVariables;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace GUI.View_Models
{
    /// <summary>
    /// One shared instance comes from Instance. The constructor subscribes to Publisher events and
    /// builds the robot type and ESB lists.
    /// </summary>
    public class RobotUpdatesViewModel : ViewModelBase
    {
        /// <summary>
        /// Marked volatile so the unlocked null check in Instance sees a reference only after the
        /// object has been fully published by the thread that created it.
        /// </summary>
        private static volatile RobotUpdatesViewModel instance;
        /// <summary>
        /// Created signaled. Mainboard_replacement resets it and waits on it, and
        /// Handle_software_updates_event sets it when a check it was waiting for comes back.
        /// </summary>
        private AutoResetEvent check_for_software_update_auto_reset_event;
        /// <summary>
        /// True only while Mainboard_replacement waits for its update check. While true, the next
        /// SoftwareUpdatesEvent is consumed silently instead of being shown to the user.
        /// </summary>
        private bool is_mainboard_replacement_proccess;
        /// <summary>
        /// The Have_update value of that silent check. Mainboard_replacement reads it after the
        /// wait.
        /// </summary>
        private bool mainboard_replacement_software_update_state;
        private string mainboard_replacement_button_image_path;
        private string software_update_button_image_path;
        private string browse_button_image_path;
        private string burning_button_image_path;
        private Visibility select_com_port_visibility;
        private Visibility start_burning_visibility;
        private string robot_serial_number;
        private string burning_image_path;
        private string selected_baud_rate;
        private List<string> baud_rates;
        private GlobalVariables.RobotType burning_robot_type;
        private Visibility burning_robot_types_visibility;
        private double progress_bar_value;
        /// <summary>
        /// Set when a file is picked in Select_manual_file_for_burning and cleared by each update
        /// check. While set, a burn uses Selected_path and no ESB is required.
        /// </summary>
        private bool burn_from_menual_path;
        /// <summary>
        /// Start folder of the file dialog until a file has been chosen. After that the folder of
        /// Selected_path is used.
        /// </summary>
        private string defaultPath;
        private string selected_path;
        private Visibility tree_view_visibility;
        private List<Model.RobotEsbModel> esb_list;
        private string selected_esb;
        /// <summary>
        /// Set on each burn to Selected_path in manual mode, or to null otherwise, and passed to
        /// Manager.Robot_burnning.
        /// </summary>
        public string Burning_path;


        /// <summary>
        /// Double-checked locking: the outer check avoids the lock once the instance exists, and
        /// the inner check stops two threads that both saw null from each creating one.
        /// </summary>
        public static RobotUpdatesViewModel Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (lockObj) // Make it thread safe
                    {
                        if (instance == null)
                        {
                            instance = new RobotUpdatesViewModel();
                        }
                    }
                }

                return instance;
            }
        }
        /// <summary>
        /// Static and created with the type, so it exists before the first call to Instance takes
        /// the lock.
        /// </summary>
        private static readonly object lockObj = new object();

        /// <summary>
        /// Each command is created in the constructor and wraps a private method of the same
        /// purpose below.
        /// </summary>
        public RelayCommand Check_for_software_version_updates_command { get; set; }
        public RelayCommand Burnning_new_software_version_command { get; set; }
        public RelayCommand Mainboard_replacement_command { get; set; }
        public RelayCommand Select_manual_file_for_burning_command { get; set; }
        public RelayCommand<object> Selected_esb_change_command { get; set; }
        public string Mainboard_replacement_button_image_path
        {
            get
            { return mainboard_replacement_button_image_path; }
            set
            {
                mainboard_replacement_button_image_path = value;
                On_property_changed("Mainboard_replacement_button_image_path");
            }
        }
        public string Software_update_button_image_path
        {
            get
            { return software_update_button_image_path; }
            set
            {
                software_update_button_image_path = value;
                On_property_changed("Software_update_button_image_path");
            }
        }
        public string Browse_button_image_path
        {
            get
            { return browse_button_image_path; }
            set
            {
                browse_button_image_path = value;
                On_property_changed("Browse_button_image_path");
            }
        }
        public string Burning_button_image_path
        {
            get
            { return burning_button_image_path; }
            set
            {
                burning_button_image_path = value;
                On_property_changed("Burning_button_image_path");
            }
        }
        public Visibility Select_com_port_visibility
        {
            get
            { return select_com_port_visibility; }
            set
            {
                select_com_port_visibility = value;
                On_property_changed("Select_com_port_visibility");
            }
        }
        /// <summary>
        /// Shows the burn option. It becomes visible after an update is found or a file is picked,
        /// and is hidden again after an up-to-date result or a successful burn.
        /// </summary>
        public Visibility Start_burning_visibility
        {
            get
            { return start_burning_visibility; }
            set
            {
                start_burning_visibility = value;
                On_property_changed("Start_burning_visibility");
            }
        }
        public string Robot_serial_number
        {
            get
            { return robot_serial_number; }
            set
            {
                robot_serial_number = value;
                On_property_changed("Robot_serial_number");
            }
        }
        public string Burning_image_path
        {
            get
            { return burning_image_path; }
            set
            {
                burning_image_path = value;
                On_property_changed("Burning_image_path");
            }
        }
        public string Selected_baud_rate
        {
            get
            { return selected_baud_rate; }
            set
            {
                selected_baud_rate = value;
                On_property_changed("Selected_baud_rate");
            }
        }
        /// <summary>
        /// A null assignment is ignored, so the previous list stays and no change is raised.
        /// </summary>
        public List<string> Baud_rates
        {
            get
            { return baud_rates; }
            set
            {
                if (value != null)
                {
                    baud_rates = value;
                    On_property_changed("Baud_rates");
                }
            }
        }
        public GlobalVariables.RobotType Burning_robot_type
        {
            get
            { return burning_robot_type; }
            set
            {
                burning_robot_type = value;
                On_property_changed("Burning_robot_type");
            }
        }
        /// <summary>
        /// Shows robot type selection for a burn when no robot is connected. In that case the
        /// chosen type, not the connection, decides how the burn runs.
        /// </summary>
        public Visibility Burning_robot_types_visibility
        {
            get
            { return burning_robot_types_visibility; }
            set
            {
                burning_robot_types_visibility = value;
                On_property_changed("Burning_robot_types_visibility");
            }
        }
        public double Progress_bar_value
        {
            get
            { return progress_bar_value; }
            set
            {
                progress_bar_value = value;
                On_property_changed("Progress_bar_value");
            }
        }
        /// <summary>
        /// Full path of the file chosen for a manual burn. Its folder becomes the start folder the
        /// next time the dialog opens.
        /// </summary>
        public string Selected_path
        {
            get
            {
                return selected_path;
            }

            set
            {
                selected_path = value;
                On_property_changed("Selected_path");
            }
        }
        public Visibility Tree_view_visibility
        {
            get { return tree_view_visibility; }

            set
            {
                tree_view_visibility = value;
                On_property_changed("Tree_view_visibility");
            }
        }
        public List<Model.RobotEsbModel> Esb_list
        {
            get { return esb_list; }

            set
            {
                esb_list = value;
                On_property_changed("Esb_list");
            }
        }
        public string Selected_esb
        {
            get { return selected_esb; }

            set
            {
                selected_esb = value;
                On_property_changed("Selected_esb");
            }
        }

        /// <summary>
        /// Subscribes first, then sets defaults, then builds the robot type and ESB lists.
        /// </summary>
        public RobotUpdatesViewModel()
        {
            Publisher.Instance.Raise_custom_event += Process_event_core;

            is_mainboard_replacement_proccess = false;
            mainboard_replacement_software_update_state = false;
            // Starts signaled. Mainboard_replacement resets it before each wait, so this first
            // signal is not mistaken for a result.
            check_for_software_update_auto_reset_event = new AutoResetEvent(true);

            Check_for_software_version_updates_command = new RelayCommand(Check_for_software_version_updates);
            Burnning_new_software_version_command = new RelayCommand(Burnning_new_software_version);
            Mainboard_replacement_command = new RelayCommand(Mainboard_replacement);
            Select_manual_file_for_burning_command = new RelayCommand(Select_manual_file_for_burning);
            Selected_esb_change_command = new RelayCommand<object>(Selected_esb_change);

            Select_com_port_visibility = Visibility.Visible;
            burn_from_menual_path = false;

            Burning_robot_types_visibility = Visibility.Collapsed;
            defaultPath = @"K:\Engineering\Software\Release Versions";

            Mainboard_replacement_button_image_path = GuiVariables.BUTTON_ICONS_PATH + "Main Board replacement icon.png";
            Software_update_button_image_path = GuiVariables.BUTTON_ICONS_PATH + "Check for S_W icon.png";
            Browse_button_image_path = GuiVariables.BUTTON_ICONS_PATH + "Browse icon.png";
            Burning_button_image_path = GuiVariables.BUTTON_ICONS_PATH + "Burn Software Icon.gif";

            Baud_rates = new List<string>();
            Baud_rates.AddRange(Manager.Get_Baud_rate_List());
            // Picks the last rate Manager returns. Manager.Get_Baud_rate_List must return at least
            // one entry, or index Count - 1 = -1 throws.
            Selected_baud_rate = Baud_rates[Baud_rates.Count - 1];

            Burning_path = null;
            // Placeholder text shown until a serial number is read from the robot or typed in.
            Robot_serial_number = "Robot Serial Number";
            Start_burning_visibility = Visibility.Collapsed;
            Robot_types = new List<GlobalVariables.RobotType>();

            // Each entry starts with no ESBs. Handle_server_connected_event fills them from the
            // server's version table.
            Esb_list = new List<Model.RobotEsbModel>();

            // None is left out of both lists because it stands for no identified robot. Both
            // lists are filled in enum order.
            foreach (GlobalVariables.RobotType value in Enum.GetValues(typeof(GlobalVariables.RobotType)))
            {
                if (value != RobotType.None)
                {
                    Esb_list.Add(new Model.RobotEsbModel(value.ToString()));
                    Robot_types.Add(value);
                }
            }

            // The enum must have at least one value besides None, or this index throws.
            Burning_robot_type = Robot_types[0];
        }

        /// <summary>
        /// Handle event by type
        /// </summary>
        /// <param name="event_to_process">event to handle</param>
        private void Process_event_core(object sender, BaseEventArgs event_to_process)
        {
            // The first matching type wins, and events of other types are ignored. Handlers run on
            // the thread that raised the event. Only the burning and user message handlers move
            // their work onto the UI dispatcher.
            if (event_to_process is SoftwareUpdatesEvent)
                Handle_software_updates_event(event_to_process as SoftwareUpdatesEvent);
            else if (event_to_process is MainboardReplecementEvent)
                Handle_mainboard_replacement_event(event_to_process as MainboardReplecementEvent);
            else if (event_to_process is EepromStringResponseEvent)
                Handle_eeprom_string_response_event(event_to_process as EepromStringResponseEvent);
            else if (event_to_process is BurningResponseEvent)
                Handle_burning_response_event(event_to_process as BurningResponseEvent);
            else if (event_to_process is ConnectedRobotChangeEvent)
                Handle_selected_robot_change_event(event_to_process as ConnectedRobotChangeEvent);
            else if (event_to_process is UpdateProgressBarEvent)
                Handle_update_progress_bar_event(event_to_process as UpdateProgressBarEvent);
            else if (event_to_process is UserMessageEvent)
                Handle_user_message_event(event_to_process as UserMessageEvent);
            else if (event_to_process is RobotResponseEvent)
                Handle_robot_response_event(event_to_process as RobotResponseEvent);
            else if (event_to_process is ServerConnectionEvent)
                Handle_server_connected_event(event_to_process as ServerConnectionEvent);
        }

        /// <summary>
        /// Shows the update check result to the user, unless a mainboard replacement is waiting for
        /// it.
        /// </summary>
        private async void Handle_software_updates_event(SoftwareUpdatesEvent software_updates_event)
        {
            // The flag is cleared here as well as by Mainboard_replacement, so only one result is
            // taken silently. Later checks show dialogs again.
            if (is_mainboard_replacement_proccess)
            {
                is_mainboard_replacement_proccess = false;
                mainboard_replacement_software_update_state = software_updates_event.Have_update;
                check_for_software_update_auto_reset_event.Set();
                return;
            }
            // A failed check shows only its error text and leaves Start_burning_visibility as it
            // was.
            if (software_updates_event.Check_Fail)
            {
                await Open_message_dialog(GuiVariables.DialogType.Ok, GuiVariables.CHECK_FOR_SOFTWARE_UPDATES_HEADER, software_updates_event.Error_message);
            }
            else
            {
                string user_message;
                // If Robot Software is new
                if (software_updates_event.Have_update)
                {
                    // A non-empty Error_message is appended as a warning after the version text.
                    if (software_updates_event.Error_message != string.Empty)
                        user_message = $"A newer robot software is available." +
                            $"{Environment.NewLine}Please update robot's software" +
                            $"{Environment.NewLine}Version: {software_updates_event.Version_name}" +
                            $"{Environment.NewLine}Pay attention: " + software_updates_event.Error_message;
                    else
                        user_message = $"A newer robot software is available." +
                            $"{Environment.NewLine}Please update robot's software" +
                            $"{Environment.NewLine}Version: {software_updates_event.Version_name}";
                    await Open_message_dialog(GuiVariables.DialogType.Ok, GuiVariables.CHECK_FOR_SOFTWARE_UPDATES_HEADER, user_message);
                    // The burn option is shown only after the user closes the message.
                    Start_burning_visibility = Visibility.Visible;
                }

                // If Robot Software is up to date
                else
                {
                    if (software_updates_event.Error_message != string.Empty)
                        user_message = $"The robot's current software is up to date." +
                            $"{Environment.NewLine}No need to update robot's software" +
                            $"{Environment.NewLine}Pay attention: " + software_updates_event.Error_message;
                    else
                        user_message = $"The robot's current software is up to date." +
                            $"{Environment.NewLine}No need to update robot's software";
                    await Open_message_dialog(GuiVariables.DialogType.Ok, GuiVariables.CHECK_FOR_SOFTWARE_UPDATES_HEADER, user_message);
                    Start_burning_visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Closes the process dialog, waits 1500 ms on the calling thread, then reports the result
        /// only if the robot is still connected.
        /// </summary>
        private async void Handle_mainboard_replacement_event(MainboardReplecementEvent mainboard_replacement)
        {
            Update_proccess_dialog(GlobalVariables.ProccesState.Completed, Double.NaN);
            System.Threading.Thread.Sleep(1500);
            if (await Check_robot_connected(true))
            {
                // Order of priority: a failed update check first, then a needed software update,
                // then the event's own message on success.
                if (mainboard_replacement.Software_update_fail)
                    await Open_message_dialog(GuiVariables.DialogType.Ok, GuiVariables.MAINBOARD_REPLACEMENT_HEADER, "An error occurred while check for updated software version" +
                        Environment.NewLine +
                        "Error: " + mainboard_replacement.Message);
                else if (mainboard_replacement.Need_software_update)
                    await Open_message_dialog(GuiVariables.DialogType.Ok, GuiVariables.MAINBOARD_REPLACEMENT_HEADER, "Please upgrade robot's Software prior updating robot's serial number");
                else
                    await Open_message_dialog(GuiVariables.DialogType.Ok, GuiVariables.MAINBOARD_REPLACEMENT_HEADER, mainboard_replacement.Message);
            }
        }

        /// <summary>
        /// Takes response entry 9 and, from its parameters, the one whose index the dictionary
        /// gives for the serial number key. For example, if the key maps to 3, the serial is
        /// Response_info[9].api_parameters[3]. A missing key or a short list throws.
        /// </summary>
        private void Handle_eeprom_string_response_event(EepromStringResponseEvent events)
        {
            int numberOfAPI = 9;

            Dictionary<string, int> dict = events.Eeprom_string_dictionary;

            var EEPROM_String = new System.Collections.ObjectModel.ObservableCollection<GlobalVariables.ResponseInfoType>(events.Response_info);

            Robot_serial_number = EEPROM_String[numberOfAPI].api_parameters[dict["API_EEPROM_STRING_ID_ROBOT_SERIAL_NUMBER"]].parameter_string.ToString();
        }

        /// <summary>
        /// Dispatcher.Invoke runs the async lambda on the UI thread and returns its Task. Awaiting
        /// that Task makes the handler finish only after the whole lambda does.
        /// </summary>
        private async void Handle_burning_response_event(BurningResponseEvent burning_response_event)
        {
            await Application.Current.Dispatcher.Invoke(async () =>
            {
                // Closes the progress dialog left open by the burn before any result dialog opens.
                Update_proccess_dialog(GlobalVariables.ProccesState.Completed, Double.NaN);
                System.Threading.Thread.Sleep(500);
                if (burning_response_event.Success)
                {
                    Start_burning_visibility = Visibility.Collapsed;
                    // After a good burn, robots other than RX need the GO button held. That
                    // dialog runs Manager.Wait_for_robot_response as its process action. RX
                    // only gets a finished message.
                    if (Burning_robot_type != GlobalVariables.RobotType.RX)
                    {
                        await Open_message_dialog(GuiVariables.DialogType.Proccess, GuiVariables.BURNING_NEW_SOFTWARTE_HEADER, "Press the GO button for 3 second",
                                                    action: () => Manager.Wait_for_robot_response());
                    }
                    else
                    {
                        await Open_message_dialog(GuiVariables.DialogType.Ok, GuiVariables.BURNING_NEW_SOFTWARTE_HEADER, "Burn process finished Success");
                    }

                    // After the finish dialog, telemetry is requested, then after 500 ms a service
                    // factory default is applied and settings reading is enabled, in that order.
                    Manager.Get_robot_telemetry();

                    System.Threading.Thread.Sleep(500);

                    Manager.Robot_factory_default(GlobalVariables.FactoryDefaultType.Service_default);

                    Manager.Robot_enable_get_settings();
                }
                else
                {
                    // On failure the user may retry. Retry reruns the whole burn flow, including
                    // the connection checks and the save-settings prompt.
                    var user_response = await Open_message_dialog(GuiVariables.DialogType.Ok_cancel, GuiVariables.BURNING_NEW_SOFTWARTE_HEADER,
                                                                  "Error Message: " + burning_response_event.Message + Environment.NewLine + "Do you want to retry?");
                    if (user_response == GlobalVariables.DialogsUserButton.Ok)
                        Burnning_new_software_version();
                }
            });
        }
        /// <summary>
        /// Robot types not listed in the switch leave the baud rate and visibilities unchanged.
        /// </summary>
        private void Handle_selected_robot_change_event(ConnectedRobotChangeEvent selected_robot_change_event)
        {
            // RS and RC use 38400 and RX uses 57600. A known robot hides manual port, ESB tree
            // and robot-type selection, since those come from the connection. None shows them
            // and leaves the baud rate as it was.
            switch (selected_robot_change_event.Robot_type)
            {
                case RobotType.RS:
                case RobotType.RC:
                    Selected_baud_rate = "38400";
                    Select_com_port_visibility = Visibility.Collapsed;
                    Tree_view_visibility = Visibility.Collapsed;
                    Burning_robot_types_visibility = Visibility.Collapsed;
                    break;
                case RobotType.RX:
                    Selected_baud_rate = "57600";
                    Select_com_port_visibility = Visibility.Collapsed;
                    Tree_view_visibility = Visibility.Collapsed;
                    Burning_robot_types_visibility = Visibility.Collapsed;
                    break;
                case RobotType.None:
                    Select_com_port_visibility = Visibility.Visible;
                    Tree_view_visibility = Visibility.Visible;
                    Burning_robot_types_visibility = Visibility.Visible;
                    break;
            }
        }

        /// <summary>
        /// Stores the percent for binding, then forwards the state, the stored value and the
        /// message to the process dialog.
        /// </summary>
        private void Handle_update_progress_bar_event(UpdateProgressBarEvent update_progress_bar_event)
        {
            Progress_bar_value = update_progress_bar_event.Status_bar_percent;
            Update_proccess_dialog(update_progress_bar_event.Procces_state, Progress_bar_value, update_progress_bar_event.Message);
        }

        /// <summary>
        /// A message with no image opens an Ok dialog. A message with an image opens a Yes/No
        /// dialog whose answer is not used. Invoke returns the lambda's Task without awaiting it,
        /// so this handler returns once the dialog has started.
        /// </summary>
        private void Handle_user_message_event(UserMessageEvent user_message_event)
        {
            if (user_message_event.Image_path == null)
                Application.Current.Dispatcher.Invoke(async () =>
                {
                    await Open_message_dialog(GuiVariables.DialogType.Ok, user_message_event.Header, user_message_event.Message);
                });
            else
                Application.Current.Dispatcher.Invoke(async () =>
                {
                    await Open_message_dialog(GuiVariables.DialogType.Yes_no, user_message_event.Header, user_message_event.Message, image_path: user_message_event.Image_path);
                });
        }

        /// <summary>
        /// Any robot response closes the process dialog, with NaN passed as the progress value.
        /// </summary>
        private void Handle_robot_response_event(RobotResponseEvent robot_response_event)
        {
            Update_proccess_dialog(GlobalVariables.ProccesState.Completed, Double.NaN);
        }

        /// <summary>
        /// Runs only when the event carries a version table. It then rebuilds both lists and fills
        /// ESBs from Manager.Get_software_version_table().
        /// </summary>
        private void Handle_server_connected_event(ServerConnectionEvent server_connected_event)
        {
            if (server_connected_event.Software_verions_table != null)
            {
                // New lists replace the old ones rather than being cleared, so ESBs from an
                // earlier connection do not pile up.
                Esb_list = new List<Model.RobotEsbModel>();
                Robot_types = new List<GlobalVariables.RobotType>();

                foreach (GlobalVariables.RobotType value in Enum.GetValues(typeof(GlobalVariables.RobotType)))
                {
                    if (value != RobotType.None)
                    {
                        Esb_list.Add(new Model.RobotEsbModel(value.ToString()));
                        Robot_types.Add(value);
                    }
                }
                // Each robot_type number is cast to RobotType and its name is matched to an
                // entry's Robot_name. For example, a value whose name is RX adds its ESBs to the
                // RX entry. A type with no entry, such as None, gives index -1 and throws.
                foreach (SoftwareVerions software_version in Manager.Get_software_version_table())
                {
                    foreach (string esb in software_version.esb)
                        Esb_list[Esb_list.FindIndex(x => x.Robot_name == ((RobotType)software_version.robot_type).ToString())].Esb_list_model.Add(new Model.EsbModel(esb));
                }
            }
        }
        /// <summary>
        /// Without a connected robot, the check needs a selected ESB and passes it to Manager. With
        /// a connected robot, Manager is called with no ESB. Both paths end manual-file mode, so
        /// the next burn uses the ESB or the connection.
        /// </summary>
        private async void Check_for_software_version_updates()
        {
            if (!await Check_robot_connected(false))
            {
                if (Selected_esb == null || Selected_esb == string.Empty)
                    await Open_message_dialog(GuiVariables.DialogType.Ok, GuiVariables.CHECK_FOR_SOFTWARE_UPDATES_HEADER, "Plese select mainboard ESB or connect robot");
                else
                {
                    burn_from_menual_path = false;
                    Burning_robot_types_visibility = Visibility.Collapsed;
                    Manager.Check_for_software_update(Selected_esb);
                }
            }
            else
            {
                burn_from_menual_path = false;
                Burning_robot_types_visibility = Visibility.Collapsed;
                Manager.Check_for_software_update();
            }

        }

        /// <summary>
        /// Validates the burn source, stops periodic communication, offers to save settings, then
        /// starts the burn in the way the robot type needs.
        /// </summary>
        private async void Burnning_new_software_version()
        {
            // In connection state check if select com port
            if (!await Check_robot_connected(false))
            {
                // Without a connection the port cannot be found automatically, so a concrete port
                // must be chosen.
                if (Selected_port == "Auto")
                {
                    await Open_message_dialog(GuiVariables.DialogType.Ok, GuiVariables.BURNING_NEW_SOFTWARTE_HEADER, "Please select Comport");
                    return;
                }
                // Without a connection, either a picked file or a selected ESB must give the
                // software to burn.
                if (!burn_from_menual_path && Selected_esb == null)
                {
                    await Open_message_dialog(GuiVariables.DialogType.Ok, GuiVariables.BURNING_NEW_SOFTWARTE_HEADER, "Plese connect robot or select ESB and find for software update.");
                    return;
                }
            }
            // If robot in connection state get robot type
            else
            {
                // A connected robot's type replaces any type the user picked. Without a
                // connection, the picked type or the constructor's default stays.
                Burning_robot_type = Connected_robot_type;
            }


            // Stop Periodic Communication
            Manager.Robot_enable_periodic_communication(false);

            // Open suggestion to save robot settings
            if (await Open_message_dialog(GuiVariables.DialogType.Custom, GuiVariables.BURNING_NEW_SOFTWARTE_HEADER,
                                "Before we continue, it is recommended to save the robot settings", null, null, null,
                                GlobalVariables.DialogsUserButton.Ok, GlobalVariables.DialogsUserButton.Not_save) == GlobalVariables.DialogsUserButton.Ok)
            {
                // Save settings before burning
                Manager.Save_robot_setting_before_Burning();
            }

            // If burning from manual path
            Burning_path = burn_from_menual_path ? Selected_path : null;

            // Check type of robot and open burn windows
            switch (Burning_robot_type)
            {
                // Each cancel path below turns periodic communication back on. A started burn
                // leaves it off.
                case GlobalVariables.RobotType.RS:
                    // RS and RC must be put into burn mode by hand before Burn_new_software
                    // starts. Cancel skips the burn.
                    Burning_image_path = "/Icons/RS-burn-mode-Gif.gif";
                    // The user must confirm the robot is in burn mode before the burn starts.
                    var user_response = await Open_message_dialog(GuiVariables.DialogType.Ok_cancel, GuiVariables.BURNING_NEW_SOFTWARTE_HEADER,
                                                                  "Press Go and Return for 3 seconds, until the LCD turns blank", image_path: Burning_image_path);
                    if (user_response == GlobalVariables.DialogsUserButton.Ok)
                        Burn_new_software(); // Start burning
                    else
                        Manager.Robot_enable_periodic_communication(true);
                    break;
                // Same flow as RS, with the RC picture.
                case GlobalVariables.RobotType.RC:
                    Burning_image_path = "/Icons/RC burning mode.png";
                    user_response = await Open_message_dialog(GuiVariables.DialogType.Ok_cancel, GuiVariables.BURNING_NEW_SOFTWARTE_HEADER,
                                                              "Press Go and Return for 3 seconds, until the LCD turns blank", image_path: Burning_image_path);
                    if (user_response == GlobalVariables.DialogsUserButton.Ok)
                        Burn_new_software(); // Start burning
                    else
                        Manager.Robot_enable_periodic_communication(true);
                    break;
                case GlobalVariables.RobotType.RX:
                    // RX burns straight through Manager. It skips the burn-mode step and the
                    // progress loop of Burn_new_software.
                    if (await Open_message_dialog(GuiVariables.DialogType.Ok_cancel, GuiVariables.BURNING_NEW_SOFTWARTE_HEADER,
                                                  "Do you want to start programming?") == GlobalVariables.DialogsUserButton.Ok)
                        Manager.Robot_burnning(Burning_robot_type, Selected_baud_rate, Burning_path, Selected_port);
                    else
                        Manager.Robot_enable_periodic_communication(true);
                    break;
                // Any other type burns nothing and only restores periodic communication.
                default:
                    Manager.Robot_enable_periodic_communication(true);
                    break;
            }
        }

        /// <summary>
        /// Needs a connected robot. After confirmation, it checks for a software update, asks for a
        /// serial number and sends it to Manager.
        /// </summary>
        private async void Mainboard_replacement()
        {
            // The check reports under the mainboard replacement header when no robot is connected.
            if (await Check_robot_connected(true, GuiVariables.MAINBOARD_REPLACEMENT_HEADER))
            {
                // If open user dialog - cancel replacement
                if (await Open_message_dialog(GuiVariables.DialogType.Ok_cancel, GuiVariables.MAINBOARD_REPLACEMENT_HEADER,
                                              "Main board replacement proccess will perform, Are you sure?") == GlobalVariables.DialogsUserButton.Cancel)
                    return;

                // Set Software version request
                is_mainboard_replacement_proccess = true;
                // Resetting here means the wait below blocks for this check's result, not for the
                // signal the event was created with or one left by an earlier check.
                // Check_for_software_version_updates then runs, and WaitOne waits, off the UI
                // thread, up to 5000 ms for Handle_software_updates_event to Set it. On timeout the
                // flow continues as if no update were needed, and a late result no longer counts
                // as this check's.
                mainboard_replacement_software_update_state = false;
                check_for_software_update_auto_reset_event.Reset();

                // Preform check for update Software version
                Check_for_software_version_updates();

                // Wait until update check exit
                await Task.Run(() => check_for_software_update_auto_reset_event.WaitOne(5000));
                // Cleared after the wait, including on timeout, so a late update result is shown
                // to the user instead of being taken silently.
                is_mainboard_replacement_proccess = false;

                // If need Software update - notify user and return
                if (mainboard_replacement_software_update_state)
                {
                    // Both buttons end the replacement, since the answer is not checked.
                    await Open_message_dialog(GuiVariables.DialogType.Ok_cancel, GuiVariables.MAINBOARD_REPLACEMENT_HEADER,
                                              "Please upgrade robot's Software prior updating robot's serial number");
                    return;
                }

                // Read robot serial number
                Robot_serial_number = await Open_input_dialog(GuiVariables.MAINBOARD_REPLACEMENT_HEADER, "Please insert robot serial number");
                // If user cancel
                if (Robot_serial_number == null)
                    return;
                else if (Vlidate_robot_serial_number(Robot_serial_number))
                    await Open_message_dialog(GuiVariables.DialogType.Proccess, GuiVariables.MAINBOARD_REPLACEMENT_HEADER, "Please Wait:",
                                                action: () => Manager.Robot_mainboard_replacement(Robot_serial_number));
                else
                    await Open_message_dialog(GuiVariables.DialogType.Ok, GuiVariables.MAINBOARD_REPLACEMENT_HEADER, "Wrong serial number");
            }
        }

        /// <summary>
        /// Lets the user pick a local software file and switches the burn flow to manual-file mode.
        /// </summary>
        private async void Select_manual_file_for_burning()
        {
            // Starts in defaultPath unless a file was chosen before.
            OpenFileDialog dialog = new OpenFileDialog
            {
                InitialDirectory = defaultPath
            };

            // The filter follows the connected robot type: .mot for RS and RC, .hex for RX,
            // and both otherwise.
            switch (Connected_robot_type)
            {
                case GlobalVariables.RobotType.RS:
                case GlobalVariables.RobotType.RC:
                    {
                        // Filter mot file only
                        dialog.Filter = "burning files (*.mot)|*.mot|All files (*.*)|*.*";
                        break;
                    }

                case GlobalVariables.RobotType.RX:
                    {
                        // Filter hex file only
                        dialog.Filter = "burning files (*.hex)|*.hex|All files (*.*)|*.*";
                        break;
                    }
                default:
                    {
                        dialog.Filter = "burning files (*.mot,*.hex)|*.mot;*.hex|All files (*.*)|*.*";
                        break;
                    }
            }


            // If have select file - store file directory
            if (!string.IsNullOrEmpty(Selected_path))
                dialog.InitialDirectory = System.IO.Path.GetDirectoryName(Selected_path);

            // A cancelled dialog keeps the file chosen before, and the burning mode with it.
            if (dialog.ShowDialog() != true)
                return;
            // The chosen path replaces any earlier one, even when the dialog's file name is empty.
            Selected_path = dialog.FileName;
            // Only a non-empty name turns on manual mode and shows the burn option.
            if (Selected_path != string.Empty)
            {
                burn_from_menual_path = true;
                Start_burning_visibility = Visibility.Visible;
                // Without a connected robot the user must choose the robot type, so its selection
                // is shown.
                if (!await Check_robot_connected(false))
                    Burning_robot_types_visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Only leaf ESB items change the selection. Other tree items, such as robot name nodes,
        /// keep the previous Selected_esb.
        /// </summary>
        private void Selected_esb_change(object esb)
        {
            if (esb is Model.EsbModel)
                Selected_esb = (esb as Model.EsbModel).Esb;
        }

        /// <summary>
        /// Call server function to start burning process, display other more info if succeeded
        /// </summary>
        private async void Burn_new_software()
        {
            // While the burn runs, the window width is used as the screen width, and
            // MainWindowViewModel is told of the change. It is restored after the loop.
            Screen_resolution_Width = Main_window_actual_width;
            MainWindowViewModel.Instance.On_property_changed("Screen_resolution_Width");

            Stopwatch stopWatch = new System.Diagnostics.Stopwatch();
            stopWatch.Start();

            // Opens a cancelable progress dialog that names the selected port. It starts
            // indeterminate, and the loop later sets its value and message.
            Controller = await ViewModelBase.dialogCoordinator.ShowProgressAsync(this, GuiVariables.BURNING_NEW_SOFTWARTE_HEADER, "burn a new version: " + Selected_port);
            Controller.Minimum = 0;
            Controller.Maximum = 100.0;
            Controller.SetIndeterminate();
            Controller.SetCancelable(true);

            // Stays null until the burn task starts running. The cancel check below tests for
            // that.
            System.Threading.Thread thread = null;

            // Set to Start before the burn task runs, so the loop below does not see a Completed left
            // over from an earlier process and exit straight away.
            Procces_state = GlobalVariables.ProccesState.Start;
            Progress_present = 0;

            // The burn runs off the UI thread, so the polling loop below can keep updating the
            // dialog.
            Task burn_task = Task.Run(() =>
            {
                // The burn call runs on a thread-pool thread. Its Thread is kept so a cancel from
                // the progress dialog can abort it while it runs.
                thread = System.Threading.Thread.CurrentThread;
                Manager.Robot_burnning(Burning_robot_type, Selected_baud_rate, Burning_path, Selected_port);
            });
            

            // Polls every 500 ms until Procces_state becomes Completed. In Wait_to_robot it shows
            // Progress_message. Otherwise it shows elapsed time and percent. For example, 12750 ms
            // shows as 12 sec (integer division), and 42.6 shows as 43 %. Math.Round rounds halves
            // to even, so 42.5 shows as 42.
            while (Procces_state != GlobalVariables.ProccesState.Completed)
            {
                if (Procces_state == GlobalVariables.ProccesState.Wait_to_robot)
                {
                    Controller.SetProgress(Progress_present);
                    Controller.SetMessage(Progress_message);
                }
                    
                else
                {
                    // Display proccess time
                    Controller.SetProgress(Progress_present);
                    Controller.SetMessage("Time Passed: " + (stopWatch.ElapsedMilliseconds / 1000) + " sec" + Environment.NewLine +
                                          "burn status: " + Math.Round(Progress_present) + " %");
                }
                await Task.Delay(500);
                // Cancel is only looked at after each delay. Both Completed and cancel fall through to
                // restoring the width and closing the dialog.
                if (Controller.IsCanceled)
                {
                    // Aborts only a burn that is still running. A finished task is left alone.
                    if (thread != null && !burn_task.IsCompleted)
                        thread.Abort();
                    break; //user has canceled
                }

            }
            // Return to default resolution once the process is done or canceled
            Screen_resolution_Width = SystemParameters.PrimaryScreenWidth;
            MainWindowViewModel.Instance.On_property_changed("Screen_resolution_Width");
            // Closing is awaited, so the method ends only after the dialog is gone.
            await Controller.CloseAsync();
        }

        /// <summary>
        /// Accepts any non-null, non-empty string. For example, a single space passes, and an empty
        /// string fails.
        /// </summary>
        private bool Vlidate_robot_serial_number(string serial_number)
        {
            if (serial_number != string.Empty && serial_number != null)
                return true;
            else return false;
        }
    }
}
