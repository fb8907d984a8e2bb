/*
 * Shows the localized demo-choice screen and handles its two buttons: one moves the main window to
 * the registration screen, the other ends the dialog with the string from
 * CreateLicenseReturnString(false). The constructor reads its texts through MainWindowViewModel.Hl
 * in MainWindowViewModel.Language. It can only run after MainWindowViewModel(string[]) has created
 * Hl and parsed -LG.
 */
using NLog;

namespace BelviTor.ViewModels
{
    public class DemoViewModel : ViewModelBase
    {
        #region Declarations
        private static Logger logger = LogManager.GetCurrentClassLogger();
        private ViewModelBase _selectedViewModel;
        private static string DemoViewTitle { get; set; }
        private static string DemoViewChooseMessage { get; set; }
        private static string DemoViewLeftButtonContent { get; set; }
        private static string DemoViewRightButtonContent { get; set; }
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
        /// <summary>
        /// Each construction overwrites the shared static texts. It also binds a new update command
        /// to MainWindowViewModelobj, the instance that the parameterless MainWindowViewModel
        /// constructor stores.
        /// </summary>
        public DemoViewModel()
        {
            logger.Info("DemoViewModel Loaded");
            DemoViewTitle= MainWindowViewModel.Hl.getSymbolText("DemoViewSubtitle", MainWindowViewModel.Language);
            DemoViewChooseMessage = MainWindowViewModel.Hl.getSymbolText("DemoViewChooseMessage", MainWindowViewModel.Language);
            DemoViewLeftButtonContent = MainWindowViewModel.Hl.getSymbolText("DemoViewLeftButtonContent", MainWindowViewModel.Language);
            DemoViewRightButtonContent = MainWindowViewModel.Hl.getSymbolText("DemoViewRightButtonContent", MainWindowViewModel.Language);
            UpdateViewCommand = new Commands.UpdateViewCommand(MainWindowViewModelobj);
        }
        #endregion



        #region Button Events
        internal static void HandleUserEvents(string parameter)
        {
            logger.Info("HandleUserEvents parameter = {string}", parameter);
            switch (parameter)
            {
                case "DemoViewLeftButton":
                    MainWindowViewModelobj.SelectedViewModel = new RegistrationViewModel();
                    break;
                case "DemoViewRightButton":
                    // ReturnString is set before CloseWindow queues the close. OnWindowClosing
                    // therefore finds it non-null and writes it to standard output, instead of
                    // logging an error and building the same string itself.
                    MainWindowViewModel.ReturnString = MainWindowViewModel.LicChk.CreateLicenseReturnString(false);
                    MainWindowViewModel.CloseWindow();
                    break;
                case "DemoViewModel":
                    // Rebuilds this screen, so its texts are read again in the current language.
                    MainWindowViewModelobj.SelectedViewModel = new DemoViewModel();
                    break;
            }
        }
        #endregion
    }
}
