using System;
using System.Collections.Generic;
using System.Windows.Input;
using static System.Console;
using Avalonia.Threading;
using BelviTor.Views;
using BelviTor.Backend;
using System.IO;
using NLog;
using NLog.Config;
using NLog.Targets;
using System.ComponentModel;

namespace BelviTor.ViewModels
{
    /// <summary>
    /// MainWindowViewModel Acts as the first Class of the Project
    /// It provides Functions In order to interface with the external World and setttles
    /// all the events triggered by the UI .it uses different functions according to scenarios
    /// </summary>
    public class MainWindowViewModel : ViewModelBase
    {
        #region Global variables
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
        private ViewModelBase _selectedViewModel;
        internal static string ReturnString = null;
        private static ICommand UpdateVCommand;
        internal static HandleLanguage Hl;
        internal static LicenseCheck LicChk;
        internal static string Language = "Deutsch";
        #endregion

        #region Declarations
        //Sets The Strings for MainView Contents
        //Demo Button String
        private static string MainViewDemoVersionButtonContent { get; set; }
        //Registration Button String
        private static string MainViewRegistrationButtonContent { get; set; }
        #endregion


        #region Constructors
        internal ViewModelBase SelectedViewModel
        {
            get { return _selectedViewModel; }
            set
            {
                _selectedViewModel = value;
                OnPropertyChanged("SelectedViewModel");
            }
        }

        /// <summary>
        /// Registers this instance as the shared MainWindowViewModelobj and keeps a static copy of
        /// the command that static window events can use.
        /// </summary>
        internal MainWindowViewModel()
        {
            UpdateViewCommand = new Commands.UpdateViewCommand(this);
            UpdateVCommand = UpdateViewCommand;
            MainWindowViewModelobj = this;
        }
        /// <summary>
        /// Logging must be configured before anything logs, and Hl must exist before
        /// InitialiseBackend or any child view model reads texts.
        /// </summary>
        internal MainWindowViewModel(string[] cmdline) : this()
        {
            SetupNlog();
            Hl = new HandleLanguage();

            logger.Debug("cmdline Args : {intArray}", cmdline);
            InitialiseBackend(cmdline);
            // Read after InitialiseBackend, which sets Language from -LG.
            MainViewDemoVersionButtonContent = Hl.getSymbolText("MainViewDemoVersionButton", Language);
            MainViewRegistrationButtonContent = Hl.getSymbolText("MainViewRegistrationButton", Language);
        }
        #endregion

        #region Window Events
        internal static void WindowOpened(object sender, System.EventArgs e)
        {
            // Only the two unfinished states switch views. If the state was never set, for example
            // after bad arguments, the window keeps its default content while it closes.
            if(ProductRegistartionState == RegistartionState.UnRegistered)
            {
                //The File Request is for a Demo Version  and there was no prehand Product Activation was Done
                UpdateVCommand.Execute("DemoViewModel");
            }
            else if(ProductRegistartionState == RegistartionState.NotActivated)
            {
                //Product is already Registered and Cached
                UpdateVCommand.Execute("RegistrationViewModel");
            }
        }

        internal static void OnWindowClosing(object sender, CancelEventArgs e)
        {
            // Every close writes exactly one line to the console for the calling program. A close
            // with no choice made counts as the demo.
            if (ReturnString == null)
            {
                logger.Error("Returnstring Sent : {string} | user is probably trying to close the Dialog without any selection | Automatic Demo option chosen", ReturnString);
                // LicChk is null when the arguments were invalid, but ReturnString is already set
                // in that case, so this branch is not reached then.
                ReturnString = LicChk.CreateLicenseReturnString(false);
            }
            else
            {
                logger.Debug("Returnstring Sent : {string} ", ReturnString);
            }
            WriteLine(ReturnString);
        }
        #endregion

        #region Button Events

        internal static void HandleUserEvents(string parameter)
        {
            logger.Info("HandleUserEvents parameter = {string}", parameter);
            switch (parameter)
            {
                case "MainViewDemoVersionButton":
                    MainWindowViewModelobj.SelectedViewModel = new DemoViewModel();
                    break;

                case "MainViewRegistrationButton":
                    MainWindowViewModelobj.SelectedViewModel = new RegistrationViewModel();
                    break;

            }
        }
        #endregion

        #region Hepler Functions
        /// <summary>
        /// Closing is posted to the UI thread, so this may be called from non-UI code. The window
        /// closes after the current work finishes, not immediately.
        /// </summary>
        internal static void CloseWindow()
        {
            
            Dispatcher.UIThread.InvokeAsync(() =>
            {
                MainWindow.CloseMainWindow();
            }, DispatcherPriority.Render);
        }
       

        /// <summary>
        /// Handles Parsing the Commandline Arguments Passed to the Backend 
        /// Updates the state of the Product Registration accordingly
        /// Handles ROT Of the Application , Eg Shows a Registration Vie/Demo View if 
        /// the Application Is Not Registed .
        /// It also Calls the Function LicChk.CheckLicence() from the backend.
        /// </summary>
        /// <param name="cmdline"></param>
        void InitialiseBackend(string[] cmdline)
        {
            string Productname = null;
            string Productversion = null;
            string Firmaname=null;
            string xref = null;
            string Versionscheck = null;
            //Parsing CommandLine 
            foreach (string arg in cmdline)
            {
                // Contains is tested but the prefix is removed from index 0, so the value is only
                // right when the switch starts the argument. A '%' in a value stands for a space,
                // for example "-PSN=My%App" gives "My App".
                if (arg.Contains("-PSN="))
                {
                    Productname = arg.Remove(0, ("-PSN=").Length).Trim();
                    Productname = Productname.Replace('%', ' ');
                }
                else if (arg.Contains("-PSV="))
                {
                    Productversion = arg.Remove(0, ("-PSV=").Length).Trim();
                    Productversion = Productversion.Replace('%', ' ');
                }
                else if (arg.Contains("-XF="))
                {
                    xref = arg.Remove(0, ("-XF=").Length).Trim();
                    xref =xref.Replace('%', ' ');
                }
                else if (arg.Contains("-FN="))
                {
                    Firmaname = arg.Remove(0, ("-FN=").Length).Trim();
                    Firmaname = Firmaname.Replace('%', ' ');
                }
                else if (arg.Contains("-VS="))
                {
                    Versionscheck = arg.Remove(0, ("-VS=").Length).Trim();
                    Versionscheck = Versionscheck.Replace('%', ' ');
                }
                else if (arg.Contains("-LG="))
                {
                    Language = arg.Remove(0, ("-LG=").Length).Trim();
                    Language = Language.Replace('%', ' ');
                }
            }
            // Company, product name and version are required. xref, the version check and the
            // language may be absent and passed on as null or the default.
            if ((Firmaname == null) || (Productname == null) || (Productversion == null))
            {
                logger.Debug(" Essential parameters listed are missing => FirmaName = " + Firmaname + "  |  SoftwareName = " + Productname
                    + "  |  SoftwareVersion = " + Productversion);
                ReturnString = "Invalid Command Line Parameters";
                CloseWindow();
            }
            else
            {
                // Set before the checks so that any outcome other than a cached customer key shows
                // the demo view.
                ProductRegistartionState = RegistartionState.UnRegistered;
                LicChk = new LicenseCheck(Firmaname,Productname,Productversion,Language,xref, Versionscheck);

                //Checks for Full License
                string tmpValue = LicChk.CheckLicence();
                // A non-null result means a full licence is active, and that string goes straight
                // back to the caller.
                if (tmpValue != null)
                {
                    logger.Debug("Activated Product Successfull verified");
                    ReturnString = tmpValue;
                    CloseWindow();
                }
                else
                {
                    // Checks for Previously Stored Customer Key
                    tmpValue = LicChk.CheckCustomerKey();
                    if (tmpValue != null)
                    {
                        ProductRegistartionState = RegistartionState.NotActivated;
                        logger.Debug("Found Previously loaded customer key");
                        // A cached customer key is preset for the registration view, which then
                        // opens directly in the NotActivated state.
                        RegistrationViewModel.RegistrationViewstaticLicensekey = tmpValue;
                    }
                }
            }
        }

        /// <summary>
        /// Nlog Configuration .This Function Setups Nlog in order To log stuffs In All Different Levels
        /// The Log file can be found atC:\Users\*user name*\AppData\Local\Temp\LicVerification.log
        /// </summary>
        void SetupNlog()
        {
            var config = new LoggingConfiguration();
            string path = Path.GetTempPath();
            var logfile = new FileTarget("logfile") { FileName = path + "LicVerification.log" };

            // Every level from Debug to Fatal goes to one file in the temp folder. Replacing the
            // whole configuration drops any rules loaded from a config file.
            config.AddRule(LogLevel.Debug, LogLevel.Fatal, logfile);

            LogManager.Configuration = config;
        }
        #endregion
    }
}
