/*
 * View model for a yes/no dialog with an image and two text areas, shared through Instance.
 * Open_dialog resets the answer, creates a window holding MessageDialogYesNoPicUserControl and
 * blocks in ShowDialog. When Button_command executes, it stores in the static Selected_button
 * whether "Yes_button" was passed and closes that window. Once Open_dialog returns, the caller
 * reads Selected_button.
 */
using System;

using System.Windows;

using GalaSoft.MvvmLight.Command;

namespace GUI.Views.Castum_Message_Dialogs
{
    public class MessageDialogYesNoPicViewModel : ViewModelBase
    {
  private static readonly object lockObj = new object();

        private static volatile MessageDialogYesNoPicViewModel instance;
        private String title, yes_button_content, no_button_content, image_path, bottom_content, top_content;

        /// <summary>
        /// Static and public, so every instance shares one answer, which stays readable after the
        /// window closes but holds only the latest dialog's result.
        /// </summary>
        public static bool Selected_button;
        public static bool wait_for_user;

        /// <summary>
        /// Set by Open_dialog and closed by Button_click, so the command relies on Open_dialog
        /// having run first; before that the field is null.
        /// </summary>
        private Window Dialog;


        public static MessageDialogYesNoPicViewModel Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (lockObj)
                    {
                        if (instance == null)
                        {
                            instance = new MessageDialogYesNoPicViewModel();
                        }
                    }
                }

                return instance;
            }
        }

        public String Title
        {
            get { return title; }
            set
            {
                title = value;
                On_property_changed("Title");
            }
        }
        public String Yes_button_content
        {
            get { return yes_button_content; }
            set
            {
                yes_button_content = value;
                On_property_changed("Yes_button_content");
            }
        }
        public String No_button_content
        {
            get { return no_button_content; }
            set
            {
                no_button_content = value;
                On_property_changed("No_button_content");
            }
        }
        public String Image_path
        {
            get { return image_path; }
            set
            {
                image_path = value;
                On_property_changed("Image_path");
            }
        }
        public String Bottom_content
        {
            get { return bottom_content; }
            set
            {
                bottom_content = value;
                On_property_changed("Bottom_content");
            }
        }
        public String Top_content
        {
            get { return top_content; }
            set
            {
                top_content = value;
                On_property_changed("Top_content");
            }
        }



        public RelayCommand<String> Button_command { get; set; }


        /// <summary>
        /// Null arguments fall back to "Title", "Yes" and "No". Instance passes none and so gets
        /// all three defaults, while the image path and both text contents stay null until a caller
        /// sets them.
        /// </summary>
        public MessageDialogYesNoPicViewModel(String title = null, String yes_button = null, String no_button = null)
        {
            Button_command = new RelayCommand<String>(Button_click);

            Title = title ?? "Title";

            Yes_button_content = yes_button ?? "Yes";
            No_button_content = no_button ?? "No";
        }


        private void Button_click(String selected_button)
        {
            // Only the exact string "Yes_button" counts as yes; any other parameter, null
            // included, records no.
            Selected_button = (selected_button == "Yes_button") ? true : false;
            Dialog.Close();
        }

        /// <summary>
        /// Builds a new window on every call and blocks until it closes. Closing it with the
        /// window's own close box sets no answer, so Selected_button stays false (no).
        /// </summary>
        public void Open_dialog()
        {
            Selected_button = false;
            Dialog = new Window { Content = new MessageDialogYesNoPicUserControl() { } };
            Dialog.ShowDialog();
        }
    }
}
