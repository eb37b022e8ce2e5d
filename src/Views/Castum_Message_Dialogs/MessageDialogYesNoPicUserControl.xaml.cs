/*
 * Loads the dialog control's XAML layout, then binds it to the object from
 * MessageDialogYesNoPicViewModel.Instance.
 */
using System.Windows.Controls;

namespace GUI.Views.Castum_Message_Dialogs
{
    public partial class MessageDialogYesNoPicUserControl : UserControl
    {
        public MessageDialogYesNoPicUserControl()
        {
            InitializeComponent();
            DataContext = MessageDialogYesNoPicViewModel.Instance;
        }
    }
}
