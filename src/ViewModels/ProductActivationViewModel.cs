/*
 * Shows the licence key taken from the registration screen and lets the user activate now or
 * later. The key comes from the static RegistrationViewModel.RegistrationViewstaticLicensekey.
 * That field holds either the key normalized while typing or a stored customer key found by
 * InitialiseBackend. Activating switches the main window to a StatusViewModel; Later ends the
 * dialog with the string from CreateLicenseReturnString(false).
 */
using NLog;
namespace BelviTor.ViewModels
{
    public class ProductActivationViewModel : ViewModelBase
    {
        #region Declarations
        private static Logger logger = LogManager.GetCurrentClassLogger();
        private ViewModelBase _selectedViewModel;
        private static string ProductActivationViewTitle { get; set; }
        private static string ProductActivationViewInfo1 { get; set; }
        private static string ProductActivationViewLicHeading { get; set; }
        private static string ProductActivationViewLic { get; set; }
        private static string ProductActivationViewInfo2 { get; set; }
        private static string ProductActivationViewStatusTextBlockName { get; set; }
        private static string ProductActivationViewActivateButtonContent { get; set; }
        private static string ProductActivationViewLaterButtonContent { get; set; }
        #endregion

        #region Global Variables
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
        public ProductActivationViewModel()
        {
            logger.Info("ProductActivationViewModel Loaded");
            ProductActivationViewTitle= MainWindowViewModel.Hl.getSymbolText("ProductActivationViewTitle", MainWindowViewModel.Language);
            ProductActivationViewInfo1= MainWindowViewModel.Hl.getSymbolText("ProductActivationViewInfo1", MainWindowViewModel.Language);
            // The heading carries a trailing " - " separator; the key itself is kept in its own
            // property.
            ProductActivationViewLicHeading= MainWindowViewModel.Hl.getSymbolText("ProductActivationViewLicHeading", MainWindowViewModel.Language) + " - ";
            // Copied once at construction, so later changes to the shared key do not show here
            // until a new instance is built.
            ProductActivationViewLic = RegistrationViewModel.RegistrationViewstaticLicensekey;
            ProductActivationViewInfo2= MainWindowViewModel.Hl.getSymbolText("ProductActivationViewInfo2", MainWindowViewModel.Language);
            ProductActivationViewActivateButtonContent= MainWindowViewModel.Hl.getSymbolText("ProductActivationViewActivateButtonContent", MainWindowViewModel.Language);
            ProductActivationViewLaterButtonContent= MainWindowViewModel.Hl.getSymbolText("ProductActivationViewLaterButtonContent", MainWindowViewModel.Language);
            UpdateViewCommand = new Commands.UpdateViewCommand(MainWindowViewModelobj);
        }
        #endregion



        #region Button Events
        internal static void HandleUserEvents(string parameter)
        {
            logger.Info("HandleUserEvents parameter = {string}", parameter);
            switch (parameter)
            {
                case "ProductActivationViewLaterButton":
                    // Setting ReturnString before the queued close keeps OnWindowClosing from
                    // treating the dialog as closed without a choice.
                    MainWindowViewModel.ReturnString = MainWindowViewModel.LicChk.CreateLicenseReturnString(false);
                    MainWindowViewModel.CloseWindow();
                    break;

                case "ProductActivationViewOkButton":
                    // Only switches screens. The key and the Registerforallusers flag stay in
                    // RegistrationViewModel's static fields.
                    MainWindowViewModelobj.SelectedViewModel = new StatusViewModel();
                    break;

                case "ProductActivationViewModel":
                    // Rebuilds this screen, which re-reads the texts and the current shared key.
                    MainWindowViewModelobj.SelectedViewModel = new ProductActivationViewModel();
                    break;
            }
        }
        #endregion

    }
}
