using System.Windows;
using System.Windows.Media;

namespace GUI
{
    public static class GuiVariables
    {
        #region Main

        /// <summary>
        /// These are verbatim absolute paths that end with a backslash, so a file name can be
        /// appended directly.
        /// </summary>
        public const string BUTTON_ICONS_PATH = @"C:\RenbeLio\Robotools\Project\Files\Buttons Icon\";
        public const string TESTS_IMAGES_PATH = @"C:\RenbeLio\Robotools\Project\Files\Test Images\";

        /// <summary> 
        /// Define the header text of Burning New Software Version 
        /// </summary>
        public const string BURNING_NEW_SOFTWARTE_HEADER = "Burning New Software Version";

        /// <summary> 
        /// Define the header text of Check For Software Updates 
        /// </summary>
        public const string CHECK_FOR_SOFTWARE_UPDATES_HEADER = "Check For Software Updates";

        /// <summary> 
        /// Define the header text of Mainboard Replacement 
        /// </summary>
        public const string MAINBOARD_REPLACEMENT_HEADER = "Mainboard Replacement";

        /// <summary> 
        /// Define the header text of Factory Default 
        /// </summary>
        public const string FACTORY_DEFAULT_HEADER = "Factory Default";

        /// <summary> 
        /// Define the header text of Robot Calibration 
        /// </summary>
        public const string ROBOT_CALIBRATION_HEADER = "Robot Calibration";

        /// <summary> 
        /// Define the header text of Diagnostic Test 
        /// </summary>
        public const string DIAGNOSTIC_TEST_HEADER = "Robot Test";

        /// <summary> 
        /// Define the default path of the robot connected icon
        /// </summary>
        public const string ROBOT_CONNECTED_ICON_DEFAULT_PATH = @"/Robot Connection icon/";

        /// <summary> 
        /// Define the default path of the system view background
        /// </summary>
        public const string SYSTEM_VIEW_DEFAULT_PATH = @"/SystemView Background/";

        /// <summary> 
        /// Define the default start main text font size of the MessageDialog
        /// </summary>
        public const int MESSAGE_DIALOG_DEFAULT_MAIN_TEXT_FONT_SIZE = 15;

        /// <summary> 
        /// Define the default start sub text font size of the MessageDialog
        /// </summary>
        public const int MESSAGE_DIALOG_DEFAULT_SUB_TEXT_FONT_SIZE = 15;

        #endregion

        #region Content
        /// <summary> 
        /// Define the default max hight of the content control
        /// </summary>
        public const double DEFAULT_CONTENT_MAX_HEIGHT = 600;

        /// <summary> 
        /// Define the default min hight of the content control
        /// </summary>
        public const double DEFAULT_CONTENT_MIN_HEIGHT = 500;

        /// <summary> 
        /// Define the default max width of the content control
        /// </summary>
        public const double DEFAULT_CONTENT_MAX_WIDTH = 800;

        /// <summary> 
        /// Define the default min width of the content control
        /// </summary>
        public const double DEFAULT_CONTENT_MIN_WIDTH = 600;
        #endregion

        #region Colors



        /// <summary> 
        /// Define the default background color string of the components
        /// </summary>
        public const string DEFAULT_CONNECTED_COLOR = "#FF008F4A";

        /// <summary> 
        /// Define the default background color string of the components
        /// </summary>
        public const string DEFAULT_DISCONNECTED_COLOR = "#FFB40012";

        /// <summary> 
        /// Define the default background color string of component is enable
        /// </summary>
        public const string DEFAULT_ENABLE_COLOR = "#FFB40012";
        #endregion

        #region Labels



        /// <summary> 
        /// Define the default font size of Label
        /// </summary>
        public const double LABEL_DEFAULT_FONT_SIZE = 20;

        /// <summary> 
        /// Define the default ratio of Label font
        /// </summary>
        public const double LABEL_SLIDER_FONT_SIDE_RATIO = 0.6;
        #endregion

        #region TextBlock










        /// <summary> 
        /// Define the default font of TextBlock
        /// </summary>
        public const double TEXT_BLOCK_DEFAULT_FONT_SIZE = 12;
        
        /// <summary> 
        /// Define the default ratio of TextBlock font
        /// </summary>
        public const double TEXT_BLOCK_SLIDER_FONT_SIDE_RATIO = 0.2;

        /// <summary> 
        /// Define the default margin left from TextBlock
        /// </summary>
        public const int TEXT_BLOCK_DEFAULT_MARGIN_LEFT = 2;

        /// <summary> 
        /// Define the default margin right from TextBlock
        /// </summary>
        public const int TEXT_BLOCK_DEFAULT_MARGIN_RIGHT = 5;

        /// <summary> 
        /// Define the default margin top from TextBlock
        /// </summary>
        public const int TEXT_BLOCK_DEFAULT_MARGIN_TOP = 2;

        /// <summary> 
        /// Define the default margin bottom from TextBlock
        /// </summary>
        public const int TEXT_BLOCK_DEFAULT_MARGIN_BOTTOM = 2;

        #endregion

        #region TextBoxes

        /// <summary> 
        /// Define the default margin left from TextBox
        /// </summary>
        public const int TEXT_BOXES_DEFAULT_MARGIN_LEFT = 2;

        /// <summary> 
        /// Define the default margin right from TextBox
        /// </summary>
        public const int TEXT_BOXES_DEFAULT_MARGIN_RIGHT = 5;

        /// <summary> 
        /// Define the default margin top from TextBox
        /// </summary>
        public const int TEXT_BOXES_DEFAULT_MARGIN_TOP = 2;

        /// <summary> 
        /// Define the default margin bottom from TextBox
        /// </summary>
        public const int TEXT_BOXES_DEFAULT_MARGIN_BOTTOM = 2;

        /// <summary> 
        /// Define the default min width of the component
        /// </summary>
        public const int TEXT_BOXES_DEFAULT_MIN_WIDTH = 60;

        /// <summary> 
        /// Define the width to height ratio of TextBox
        /// </summary>
        public const double TEXT_BOXES_WIDTH_TO_HEIGHT_RATIO = 3;


        /// <summary> 
        /// Define the default font size of TextBox
        /// </summary>
        public const double TEXT_BOXES_DEFAULT_FONT_SIZE = 12;

        /// <summary> 
        /// Define the default ratio of TextBox font
        /// </summary>
        public const double TEXT_BOXES_SLIDER_FONT_SIDE_RATIO = 0.2;
        #endregion

        #region Borders

        /// <summary> 
        /// Define the default Corner radius of border
        /// </summary>
        public const int BORDER_DEFAUT_CORNER_RADIUS = 10;

        /// <summary> 
        /// Define the default Thickness of border
        /// </summary>
        public const int BORDER_DEFAUT_THICKNESS = 4;

        /// <summary> 
        /// Define the default min height of widget
        /// </summary>
        public const string MIN_BORDER_HEIGHT = "40";

        /// <summary> 
        /// Define the default Brush of border
        /// </summary>
        public static Brush BORDER_DEFAUT_BRUSH = Brushes.Silver;
        #endregion

        #region Panels

        /// <summary> 
        /// Define margin_left of Panel
        /// </summary>
        public const int PANELS_DEFAULT_MARGIN_LEFT = 5;

        /// <summary> 
        /// Define margin_right of Panel
        /// </summary>
        public const int PANELS_DEFAULT_MARGIN_RIGHT = 5;

        /// <summary> 
        /// Define margin_top of Panel
        /// </summary>
        public const int PANELS_DEFAULT_MARGIN_TOP = 5;

        /// <summary> 
        /// Define margin_bottom of Panel
        /// </summary>
        public const int PANELS_DEFAULT_MARGIN_BOTTOM = 5;
        #endregion

        #region Buttons

        /// <summary> 
        /// Define the default font size of Button
        /// </summary>
        public const double BUTTON_DEFAULT_FONT_SIZE = 11;

        /// <summary> 
        /// Define the default ratio of Button font
        /// </summary>
        public const double BUTTON_SLIDER_FONT_SIDE_RATIO = 0.2;

        #endregion

        #region Grid

        /// <summary> 
        /// Define the default alignment x of ImageBrush 
        /// </summary>
        public const AlignmentX GRID_DEFAULT_BACKGROUND_IMAGE_ALIGNMENT_X = AlignmentX.Left;

        /// <summary> 
        /// Define the default alignment y of ImageBrush 
        /// </summary>
        public const AlignmentY GRID_DEFAULT_BACKGROUND_IMAGE_ALIGNMENT_Y = AlignmentY.Bottom;

        /// <summary> 
        /// Define the default stretch of ImageBrush 
        /// </summary>
        public const Stretch GRID_DEFAULT_BACKGROUND_IMAGE_STRETCH = Stretch.None;

        /// <summary> 
        /// Define the default tile mode of ImageBrush 
        /// </summary>
        public const TileMode GRID_DEFAULT_BACKGROUND_IMAGE_TILE_MODE = TileMode.Tile;

        /// <summary> 
        /// Define the default opacity of ImageBrush 
        /// </summary>
        public const double GRID_DEFAULT_BACKGROUND_IMAGE_OPACITY = 0.06;

        /// <summary> 
        /// Define the default margin of the system view main grid
        /// </summary>
        public const int MAIN_GRID_SYSTEM_VIEW_MARGIN_DEFAULT = 0;

        #endregion

        #region Font Familys

        /// <summary> 
        /// Define the default label font family
        /// </summary>
        public static FontFamily DEFAULT_LABEL_FONT_FAMILY = new FontFamily("Sauna-BoldItalic"); 

        /// <summary> 
        /// Define the default textblock font family
        /// </summary>
        public static FontFamily DEFAULT_TEXTBLOCK_FONT_FAMILY = new FontFamily("DIN OT"); 

        /// <summary> 
        /// Define the default TextBox font family
        /// </summary>
        public static FontFamily DEFAULT_TEXTBOX_FONT_FAMILY = new FontFamily("DIN"); 


        /// <summary> 
        /// Define the default button font family
        /// </summary>
        public static FontFamily DEFAULT_BUTTON_FONT_FAMILY = new FontFamily("DIN"); 

        #endregion

        #region Enums
        /// <summary> 
        /// Define the enable states of component
        /// </summary>
        public enum ComponentState
        {
            /// <summary>
            /// Explicit values, so the numbers stay fixed if members are reordered. Code that
            /// stores or compares them as integers depends on these values.
            /// </summary>
            disable = 0,
            enable = 1,
            error = 2
        }

        /// <summary> 
        /// Define the types of dialog
        /// </summary>
        public enum DialogType
        {
            /// <summary>
            /// Values are fixed explicitly for the same reason as ComponentState.
            /// </summary>
            Custom = 0,
            Ok = 1,
            Yes_no = 2,
            Ok_cancel = 3,
            Proccess = 4,
            Input = 5
        }

        /// <summary> 
        /// Define the parts of the robot in System View
        /// </summary>
        public enum SystemViewParts
        {
            /// <summary>
            /// Values are implicit, counting up from None = 0. None is also the default value of
            /// the enum. Inserting a member shifts every value after it, so add new ones at the
            /// end.
            /// </summary>
            None,
            Battery,
            Configuration,
            Handle,
            Drive,
            Mow,
            Temperatures,
            IR,
            Wire,
            Charging,
            Remote_Control,
            Front_Wheel,
            System_Switch,
            Bumper , 
            Rain_Sensor,
            Accelerometer,
            Buttons
        }

        #endregion

        #region Tabs
        /// <summary>
        /// Define the information tab index in the main TabControl
        /// </summary>
        public const int MAIN_TAB_CONTROL_INFORMATION_TAB_INDEX = 0;

        /// <summary>
        /// Define the setting tab index in the main TabControl
        /// </summary>
        public const int MAIN_TAB_CONTROL_SETTING_TAB_INDEX = 1;

        /// <summary>
        /// Define the service procedure tab index in the main TabControl
        /// </summary>
        public const int MAIN_TAB_CONTROL_SERVICE_PROCEDURE_TAB_INDEX = 2;

        /// <summary>
        /// Define the tests tab index in the main TabControl
        /// </summary>
        public const int MAIN_TAB_CONTROL_TESTS_TAB_INDEX = 3;

        /// <summary>
        /// Define the remote tab index in the main TabControl
        /// </summary>
        public const int MAIN_TAB_CONTROL_REMOTE_ROBOTOOLS_TAB_INDEX = 4;
        /// <summary>
        /// Define the system view tab index in the information TabControl
        /// </summary>
        public const int INFORMATION_TAB_CONTROL_SYSTEM_VIEW_TAB_INDEX = 0;

        /// <summary>
        /// Define the last robot operation tab index in the information TabControl
        /// </summary>
        public const int INFORMATION_TAB_CONTROL_LAST_ROBOT_OPERATION_TAB_INDEX = 1;

        /// <summary>
        /// Define the operation log tab index in the information TabControl
        /// </summary>
        public const int INFORMATION_TAB_CONTROL_OPERATION_LOG_TAB_INDEX = 2;

        /// <summary>
        /// Define the analog reading tab index in the information TabControl
        /// </summary>
        public const int INFORMATION_TAB_CONTROL_ANALOG_READING_TAB_INDEX = 3;

        /// <summary>
        /// Define the special information tab index in the information TabControl
        /// </summary>
        public const int INFORMATION_TAB_CONTROL_SPECIAL_INFORMATION_TAB_INDEX = 4;

        /// <summary>
        /// Define the real time data tab index in the information TabControl
        /// </summary>
        public const int INFORMATION_TAB_CONTROL_REAL_TIME_DATA_TAB_INDEX = 5;
        /// <summary>
        /// Define the lawn option tab index in the setting TabControl
        /// </summary>
        public const int SETTING_TAB_CONTROL_LAWN_OPTION_TAB_INDEX = 0;

        /// <summary>
        /// Define the robot option tab index in the setting TabControl
        /// </summary>
        public const int SETTING_TAB_CONTROL_ROBOT_OPTION_TAB_INDEX = 1;

        /// <summary>
        /// Define the service tab index in the setting TabControl
        /// </summary>
        public const int SETTING_TAB_CONTROL_SERVICE_TAB_INDEX = 2;

        /// <summary>
        /// Define the robot updates tab index in the service procedure TabControl
        /// </summary>
        public const int SERVICE_PROCEDURE_TAB_CONTROL_ROBOT_UPDATES_TAB_INDEX = 0;

        /// <summary>
        /// Define the default settings tab index in the service procedure TabControl
        /// </summary>
        public const int SERVICE_PROCEDURE_TAB_CONTROL_DEFAULT_SETTINGS_TAB_INDEX = 1;
        
        /// <summary>
        /// Define the extra functions tab index in the service procedure TabControl
        /// </summary>
        public const int SERVICE_PROCEDURE_TAB_CONTROL_EXTRA_FUNCTIONS_TAB_INDEX = 2;
        /// <summary>
        /// Define the test scenarios tab index in the tests TabControl
        /// </summary>
        public const int TESTS_TAB_CONTROL_TEST_SENARIOS_TAB_INDEX = 0;

        /// <summary>
        /// Define the robot tests tab index in the tests TabControl
        /// </summary>
        public const int TESTS_TAB_CONTROL_ROBOT_TESTS_TAB_INDEX = 1;
        #endregion
    }
}
