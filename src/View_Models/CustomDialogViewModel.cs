/*
 * Holds the text, images, button labels and visibility of a message dialog in a lazily created
 * shared instance. Every backing field is static, so all instances read and write one dialog
 * state, and constructing an instance resets the buttons, font sizes, maximum height and progress
 * flag. The OK and Cancel commands record the pressed button in Pressed_button when the button's
 * label names a DialogsUserButton value. Both then call Close_message_dialog.
 */
using GalaSoft.MvvmLight.Command;
using System;
using System.Windows;
using Server.Events;
using Server;
using System.Runtime.CompilerServices;

namespace GUI.View_Models
	{
	public class CustomDialogViewModel : ViewModelBase
	{
		//field for loack
		private static readonly object lockObj = new object();

		//variable and object declciations
		private static volatile CustomDialogViewModel instance;


		/// <summary>
		/// These fields are static, so a value set through any instance is seen by every other
		/// instance.
		/// </summary>
		private static string title;
		private static string main_Text;
		private static string sub_Text;
		private static string image_path;
		private static string gif_image_path;

		private static string cancel_button_content;
		private static string ok_button_content;
		private static string input_text_box_content;
		private static int? main_text_Font_Size;
		private static int? sub_text_Font_Size;
		private static double message_dialog_max_height;
		private static Visibility ok_button_visibility;
		private static Visibility cancel_button_visibility;
		private static bool is_progress_bar_active;
		private static Visibility input_Visiblity;

		//public propeties
		public static CustomDialogViewModel Instance
			{
			get
				{
				// Double-checked locking. The second null test inside the lock stops a thread that
				// waited on the lock from building a second instance, and the volatile field
				// exposes the finished object to other threads.
				if (instance == null)
					{
					lock (lockObj)
						{
						if (instance == null)
							{
							instance = new CustomDialogViewModel();
							}
						}
					}
				return instance;
				}
			}

		//RelyCommands objects
		public RelayCommand Cancle_button_command { get; set; }
		public RelayCommand Ok_button_command { get; set; }

		//public members
		public string Title
			{
			get
				{
                return title;
                }
			set
				{
                title = value;
                On_property_changed("Title");
                }
			}
		public string Main_Text
			{
			get
				{
                return main_Text;
                }
			set
				{
                main_Text = value;
                On_property_changed("Main_Text");
                }
			}
		public string Sub_Text
			{
			get
				{
                return sub_Text;
                }
			set
				{
                sub_Text = value;
                On_property_changed("Sub_Text");
                }
			}
		public string Image_path
			{
			get
				{
                return image_path;
                }
			set
				{
                image_path = value;
                On_property_changed("Image_path");
                }
			}
		public string Gif_image_path
			{
			get
				{
                return gif_image_path;
                }
			set
				{
                gif_image_path = value;
                On_property_changed("Gif_image_path");
                }
			}
		public string Cancel_button_content
			{
			get
				{
                return cancel_button_content;
                }
			set
				{
                cancel_button_content = value;
                On_property_changed("Cancel_button_content");
                }
			}
		public string Ok_button_content
			{
			get
				{
                return ok_button_content;
                }
			set
				{
                ok_button_content = value;
                On_property_changed("Ok_button_content");
                }
			}
		public string Input_text_box_content
			{
			get
				{
                return input_text_box_content;
                }
			set
				{
                input_text_box_content = value;
                On_property_changed("Input_text_box_content");
                }
			}
		public int? Main_text_Font_Size
			{
			get
				{
                return main_text_Font_Size;
                }
			set
				{
                // A null font size is ignored: the field keeps its previous size and no
                // notification is raised.
                if (value != null)
                {
                    main_text_Font_Size = value;
                    On_property_changed("Main_text_Font_Size");
                    }
				}
			}
		public int? Sub_text_Font_Size
			{
			get
				{
                return sub_text_Font_Size;
                }
			set
				{
                if (value != null)
                    { 
                    sub_text_Font_Size = value;
                    On_property_changed("Sub_text_Font_Size");
                    }
				}
			}
		public double Message_dialog_max_height
			{
			get
				{
                return message_dialog_max_height;
                }
			set
				{
                message_dialog_max_height = value;
                On_property_changed("Message_dialog_max_height");
                }
			}
		public Visibility Ok_button_visibility
			{
			get
				{
                return ok_button_visibility; 
                }
			set
				{
                ok_button_visibility = value;
                On_property_changed("Ok_button_visibility");
                }
			}
		public Visibility Cancel_button_visibility
			{
			get
				{
                return cancel_button_visibility;
                }
			set
				{
                cancel_button_visibility = value;
                On_property_changed("Cancel_button_visibility");
                }
			}
		public bool Is_progress_bar_active
			{
			get
				{
                return is_progress_bar_active;
                }
			set
				{
                is_progress_bar_active = value;
                On_property_changed("Is_progress_bar_active");
                }
			}
		public Visibility Input_Visiblity
			{
			get
				{
                return input_Visiblity;
                }
			set
				{
                input_Visiblity = value;
                On_property_changed("Input_Visiblity");
                }
			}

		//constructor
		public CustomDialogViewModel()
			{
			Cancle_button_command = new RelayCommand(Cancel_button_pressed);
			Ok_button_command = new RelayCommand(Ok_button_pressed);

			// Pressed_button starts as unknown. The button handlers overwrite it only when a label
			// matches, so otherwise it keeps its current value.
			Pressed_button = GlobalVariables.DialogsUserButton.unknown;
			Main_text_Font_Size = GuiVariables.MESSAGE_DIALOG_DEFAULT_MAIN_TEXT_FONT_SIZE;
			Sub_text_Font_Size = GuiVariables.MESSAGE_DIALOG_DEFAULT_SUB_TEXT_FONT_SIZE;

			Ok_button_visibility = Visibility.Visible;
			Cancel_button_visibility = Visibility.Visible;

			// The default labels are enum names, which lets the handlers below parse them back
			// into the pressed button.
			Ok_button_content = GlobalVariables.DialogsUserButton.Ok.ToString();
			Cancel_button_content = GlobalVariables.DialogsUserButton.Cancel.ToString();
			// The maximum height is a third of the main window's height at construction; for
			// example, 900 gives 300. It changes only when the property is set again.
			Message_dialog_max_height = Main_window_actual_height / 3d;
			Is_progress_bar_active = false;
			}

		//private functions
		private void Ok_button_pressed()
			{
			// Enum.IsDefined with a string matches exact, case-sensitive member names. A label of
			// "Ok" sets Pressed_button to Ok, while a custom label such as "Retry later" leaves it
			// unchanged. The dialog closes either way.
			if (Enum.IsDefined(typeof(GlobalVariables.DialogsUserButton),Ok_button_content))
				{
				Enum.TryParse(Ok_button_content, out Pressed_button);
				}
            Close_message_dialog();
			}
		private void Cancel_button_pressed()
			{
			// Same rule as the OK handler, applied to the Cancel label. If this button's label
			// were "Ok", Pressed_button would become Ok.
			if (Enum.IsDefined(typeof(GlobalVariables.DialogsUserButton), Cancel_button_content))
				{
				Enum.TryParse(Cancel_button_content, out Pressed_button);
				}
			 Close_message_dialog();
			}

		}
	}
