/*
 * Drives the manual activation screen, where a typed activation code is checked, stored and turned
 * into the dialog's return value. Each construction reads the texts from MainWindowViewModel.Hl
 * into static properties that all instances share. On OK, HandleUserEvents takes the static code
 * field and asks LicChk to decrypt it. It then stores the code with the all-users flag chosen on
 * the registration screen, and only after that sets ReturnString from CheckLicence and closes the
 * window. Cancel ends the dialog with the string from CreateLicenseReturnString(false).
 */
using NLog;

namespace BelviTor.ViewModels
{
    public class ManualActivationViewModel : ViewModelBase
    {
        #region Declarations

        private static Logger logger = LogManager.GetCurrentClassLogger();
        private ViewModelBase _selectedViewModel;
        private static string ManualActivationViewTitle { get; set; }
        private static string ManualActivationViewSubHeading { get; set; }
        private static string ManualActivationViewLinkHeader { get; set; }
        private static string ManualActivationViewLink { get; set; }
        private static string ManualActivationViewHotlineHeader { get; set; }
        private static string ManualActivationViewHotline { get; set; }
        private static string ManualActivationViewTransfercodeHeader { get; set; }
        /// <summary>
        /// Internal, unlike the other texts, and not assigned by the constructor. Being static, it
        /// keeps its last value across instances.
        /// </summary>
        internal static string ManualActivationViewTransfercode { get; set; }
        private static string ManualActivationViewInfo { get; set; }
        private static string ManualActivationViewActivationCodeHeading { get; set; }
        /// <summary>
        /// The OK branch of HandleUserEvents reads this value. Because it is static, every instance
        /// checks the same code.
        /// </summary>
        private static string ManualActivationViewActCode { get; set; }
        private static string ManualActivationViewCancelButtoncontent { get; set; }
        private static string ManualActivationViewOkButtonContent { get; set; }
        #endregion
        #region Global Variables
        private static string TransferCode = null;

        public ViewModelBase SelectedViewModel
        {
            get { return _selectedViewModel; }
            set
            {
                _selectedViewModel = value;
                OnPropertyChanged("SelectedViewModel");
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Needs MainWindowViewModel.Hl and Language, which MainWindowViewModel(string[]) sets
        /// before building the backend.
        /// </summary>
        public ManualActivationViewModel()
        {
            logger.Info("ManualActivationViewModel Loaded");
            ManualActivationViewTitle = MainWindowViewModel.Hl.getSymbolText("ManualActivationViewTitle", MainWindowViewModel.Language);
            ManualActivationViewSubHeading = MainWindowViewModel.Hl.getSymbolText("ManualActivationViewSubHeading", MainWindowViewModel.Language);
            ManualActivationViewLinkHeader = MainWindowViewModel.Hl.getSymbolText("ManualActivationViewLinkHeader", MainWindowViewModel.Language);
            ManualActivationViewLink = MainWindowViewModel.Hl.getSymbolText("ManualActivationViewLink", MainWindowViewModel.Language);
            ManualActivationViewHotlineHeader = MainWindowViewModel.Hl.getSymbolText("ManualActivationViewHotlineHeader", MainWindowViewModel.Language);
            ManualActivationViewHotline = MainWindowViewModel.Hl.getSymbolText("ManualActivationViewHotline", MainWindowViewModel.Language);
            ManualActivationViewTransfercodeHeader = MainWindowViewModel.Hl.getSymbolText("ManualActivationViewTransfercodeHeader", MainWindowViewModel.Language);

            ManualActivationViewInfo = MainWindowViewModel.Hl.getSymbolText("ManualActivationViewInfo", MainWindowViewModel.Language);
            ManualActivationViewActivationCodeHeading = MainWindowViewModel.Hl.getSymbolText("ManualActivationViewActivationCodeHeading", MainWindowViewModel.Language);
            ManualActivationViewCancelButtoncontent = MainWindowViewModel.Hl.getSymbolText("ManualActivationViewCancelButtoncontent", MainWindowViewModel.Language);
            ManualActivationViewOkButtonContent = MainWindowViewModel.Hl.getSymbolText("ManualActivationViewOkButtonContent", MainWindowViewModel.Language);
            UpdateViewCommand = new Commands.UpdateViewCommand(MainWindowViewModelobj);
            
        }
        #endregion

        #region Button Events
        internal static void HandleUserEvents(string parameter)
        {
            logger.Info("HandleUserEvents parameter = {string}", parameter);
            switch (parameter)
            {
                case "ManualActivationViewCancelButton":
                    // OnWindowClosing would build this same string if none were set. Setting it
                    // here first means no error is logged.
                    MainWindowViewModel.ReturnString = MainWindowViewModel.LicChk.CreateLicenseReturnString(false);
                    MainWindowViewModel.CloseWindow();
                    break;


                case "ManualActivationViewOkButton":

                    // A null or empty code falls through to break, which leaves the window open
                    // with no message.
                    if ((ManualActivationViewActCode != null) && (ManualActivationViewActCode != ""))
                    {
                         // Decryption works on the trimmed code. A null result stops the chain, so
                         // nothing is stored.
                         if( MainWindowViewModel.LicChk.DecryptLickey(ManualActivationViewActCode.Trim()) != null)
                        {
                            // The code is stored as entered, without trimming, together with the
                            // Registerforallusers flag set by the registration screen's buttons. A
                            // false result keeps the window open.
                            if ( MainWindowViewModel.LicChk.storeLicensekey(ManualActivationViewActCode,RegistrationViewModel.Registerforallusers))
                            {
                                // The caller gets the line of the licence just stored.
                                MainWindowViewModel.ReturnString = MainWindowViewModel.LicChk.CheckLicence();
                                // CloseWindow only queues the close on the UI thread, so
                                // ReturnString must already be set when it is called.
                                MainWindowViewModel.CloseWindow();
                            }
                       }
                    }
                    break;


            }
        }
        #endregion

    }
}
