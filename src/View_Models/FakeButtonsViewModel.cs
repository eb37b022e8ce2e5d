namespace GUI.View_Models {
    using System;
    using GalaSoft.MvvmLight.Command;
    using Server;
    using static Server.GlobalVariables;

    public class FakeButtonsViewModel : ViewModelBase
    {
        /// <summary>
        /// <see cref="FakeButtonsViewModel"/> is a singleton class
        /// </summary>
        private static volatile FakeButtonsViewModel instance;

        #region Attributes
        #endregion

        /// <summary>
        /// <see cref="FakeButtonsViewModel"/> is a singleton class, this returns the instance of the class
        /// </summary>
        public static FakeButtonsViewModel Instance
        {
            get
            {
                // Double-checked lock. The outer test avoids locking once created, and the inner
                // one stops two threads each building an instance.
                if (instance == null)
                {
                    lock (lockObj)
                    {
                        if (instance == null) { instance = new FakeButtonsViewModel(); }
                    }
                }
                return instance;
            }
        }

        #region Public class variables
        #endregion

        /// <summary>
        /// The command for the fake buttons button. Triggers Fake_button method.
        /// </summary>
        public RelayCommand<String> Fake_button_command { get; set; }

        #region Constructors
        public FakeButtonsViewModel()
        {
            // create new commands and set variable defaults
            Fake_button_command = new RelayCommand<String>(Fake_button);
        }
        #endregion

        #region Process functions
        #endregion

        #region Event handlers
        #endregion

        // handle control events
        #region Control Event Handling
        #endregion

        #region Command Functions
        /// <summary>
        /// Handles Fake buttons button, Sends the Fake_button command to the robot
        /// </summary>
        private void Fake_button(string button)
        {
            // This starting value is never sent as is: every case overwrites it, and the default
            // returns first.
            FakeButtons command = FakeButtons.FakeButtonGo;
            switch(button)
            {
                case "GO":
                    command = FakeButtons.FakeButtonGo;
                    break;
                case "CANCEL":
                    command = FakeButtons.FakeButtonCancel;
                    break;
                case "UP":
                    command = FakeButtons.FakeButtonUp;
                    break;
                case "DOWN":
                    command = FakeButtons.FakeButtonDown;
                    break;
                default:
                    // Matching is exact and case-sensitive, so "go" or an unknown string sends
                    // nothing.
                    return; //not a real button type
            }
            // For an int-based enum, GetHashCode gives the member's numeric value, so the byte
            // sent is that number cut to its low 8 bits. A member above 255 would wrap.
            Manager.Robot_fake_button_press((byte)command.GetHashCode()); //If we have changed the Fake Button enum it must be converted as there is a direct relationship with the value of the command in firmware.
        }
        #endregion

        private static readonly object lockObj = new object();
    }

}
