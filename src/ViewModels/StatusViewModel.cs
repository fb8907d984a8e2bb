/*
 * Runs online activation of an entered licence key as a four-step sequence and shows its progress
 * in the status view. A one-shot 500 ms timer calls ProductActivation, which runs the step named
 * by the static Step. On success it advances Step and restarts the timer; on failure it stops and
 * fills the message panel instead. Progress and messages collect in the shared SVComps and reach
 * the view through the UI dispatcher. Button presses arrive at HandleUserEvents, which either
 * closes the window with a result string or puts another view model into the main window.
 */
using Avalonia.Threading;
using NLog;
using BelviTor.Commands;
using BelviTor.Views;
using System;
using System.Timers;

namespace BelviTor.ViewModels
{
    public class StatusViewModel : ViewModelBase
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Which activation step the next timer tick runs, from 0 to 3. It is static, so it is
        /// shared by every instance, and the constructor resets it to 0. A failed step leaves it
        /// unchanged and does not restart the timer, so the sequence simply stops there.
        /// </summary>
        private static int Step = 0;
        /// <summary>
        /// One static instance that all steps write into and hand to the view. Status text is
        /// appended to statusUpdate, so the log grows across steps until clear or the
        /// connection-error branch empties it.
        /// </summary>
        private static StatusViewComponents SVComps = new StatusViewComponents();
        /// <summary>
        /// Filled from the server's reply in step 2 and read in step 3 as the licence to store.
        /// </summary>
        public static string LicenseTransferCode = null;
        private System.Timers.Timer aTimer;
        private static string StatusViewTitle { get; set; }
       internal static string ServerLinkText { get; set; }
        private static string StatusViewSubHeadingTextBlock { get; set; }

        private ViewModelBase _selectedViewModel;
        public ViewModelBase SelectedViewModel
        {
            get { return _selectedViewModel; }
            set
            {
                _selectedViewModel = value;
                OnPropertyChanged("SelectedViewModel");
            }
        }

        public StatusViewModel()
        {
            logger.Info("StatusModel Loaded");
            StatusViewSubHeadingTextBlock = "License No - ";
            ServerLinkText = "http://www.licensing.example/register.php";
            // getSymbolText returns null when the symbol or language is missing from the language
            // table, so the title can be null.
            StatusViewTitle = MainWindowViewModel.Hl.getSymbolText("StatusViewTitle", MainWindowViewModel.Language);
            // The timer's first tick comes 500 ms after this line, so the reset of SVComps and
            // Step on the next two lines finishes before step 0 runs. A fresh instance therefore
            // always starts the sequence from the beginning.
            SetTimer();
            SVComps.clear();
            Step = 0;
            // MainWindowViewModelobj is the static main window view model from ViewModelBase,
            // shared by all view models.
            UpdateViewCommand = new UpdateViewCommand(MainWindowViewModelobj);
        }


        /// <summary>
        /// Called from UpdateViewCommand with the bound parameter. Each case either closes the
        /// window after setting MainWindowViewModel.ReturnString, or replaces the main window's
        /// content. A parameter matching no case does nothing.
        /// </summary>
        internal static void HandleUserEvents(string parameter)
        {
            logger.Info("HandleUserEvents parameter = {string}",parameter);
            switch (parameter)
            {
                case "StatusViewLeftButton":
                    // The left button gives up activation and closes the window with the return
                    // string built from these arguments.
                    MainWindowViewModel.ReturnString = MainWindowViewModel.LicChk.CreateLicenseReturnString(false, null, null,true);
                    MainWindowViewModel.CloseWindow();
                    break;

                case "StatusViewCenterButton":
                    // The center button retries: a new instance resets Step and SVComps and starts
                    // its own timer, so the whole sequence runs again from step 0.
                    MainWindowViewModelobj.SelectedViewModel = new StatusViewModel();
                    break;

                // The default right-button parameter set by clear, used after a checksum or
                // licence failure to go back and enter the key again.
                case "StatusViewEditKey":
                    MainWindowViewModelobj.SelectedViewModel = new RegistrationViewModel();
                    break;
                // Set only after a connection failure in step 2, so the user can activate by hand
                // with the transfer code from step 1.
                case "StatusViewManual":
                    MainWindowViewModelobj.SelectedViewModel = new ManualActivationViewModel();
                    break;
               
                case "StatusViewOk":
                    // Shown after step 3 whether or not saving worked; the result string comes
                    // from a fresh licence check.
                    MainWindowViewModel.ReturnString = MainWindowViewModel.LicChk.CheckLicence();
                    MainWindowViewModel.CloseWindow();
                    break;


            }
        }

        /// <summary>
        /// AutoReset is false, so Elapsed fires once 500 ms after enabling. Each successful step
        /// calls aTimer.Start to schedule the next step another 500 ms later.
        /// </summary>
        public void SetTimer()
        {
            aTimer = new System.Timers.Timer(500);
            aTimer.Elapsed += Timer_Elapsed;

            aTimer.Enabled = true;
            aTimer.AutoReset = false;

        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so ProductActivation does
        /// not run on the UI thread.
        /// </summary>
        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            ProductActivation();

        }

        /// <summary>
        /// Hands the update to the Avalonia UI thread, because the timer thread must not touch
        /// controls directly. The call returns before the view has updated.
        /// </summary>
        private void UpdateStatusView(StatusViewComponents svc)
        {
            Dispatcher.UIThread.InvokeAsync(() =>
            {
                StatusView.UpdateComponents(svc);
            });


        }

        /// <summary>
        /// Turns the main window's buttons off during the steps and back on when the sequence stops
        /// or ends.
        /// </summary>
        private void EnableMainwindowBtns(bool Isenabled)
        {
            Dispatcher.UIThread.InvokeAsync(() =>
            {
                    MainWindow.EnableButtons(Isenabled);

            });


        }



        /// <summary>
        /// Verification and transfercode generation is done here.
        /// </summary>
        private void ProductActivation()
        {

          
            // Each case raises the progress bar (10, 30, 60, 80) and appends "<step text>......"
            // to the log. It then appends the success text and advances, or shows the failure
            // panel. For example, step 0 succeeding leaves "<verifying>......<successful>\r\n" in
            // the log, with Step set to 1.
            switch (Step)
            {
                
                case 0:
                    EnableMainwindowBtns(false);
                    SVComps.statusUpdate = MainWindowViewModel.Hl.getSymbolText("VerifyingLicensekeyText", MainWindowViewModel.Language) + "......";
                    SVComps.ProgressBarValue = 10;
                    UpdateStatusView(SVComps);
                    // Checks the key entered on the registration view with its checksum before any
                    // server contact.
                    if (MainWindowViewModel.LicChk.VerifycustomerkeyChecksum(RegistrationViewModel.RegistrationViewstaticLicensekey))
                    {
                        SVComps.statusUpdate = SVComps.statusUpdate + MainWindowViewModel.Hl.getSymbolText("successfulText", MainWindowViewModel.Language) + "\r\n";
                        UpdateStatusView(SVComps);

                        // The key is stored before the timer restarts, and Step is set after the
                        // restart; this works because the next tick comes 500 ms later.
                        MainWindowViewModel.LicChk.storeCustomerkey(RegistrationViewModel.RegistrationViewstaticLicensekey, RegistrationViewModel.Registerforallusers);
                        aTimer.Start();
                        Step = 1;
                    }
                    else
                    {
                        // Checksum failure ends the sequence here. The panel shows the entered key
                        // with hotline and mail contacts and all three buttons, and the right
                        // button keeps the "StatusViewEditKey" parameter from clear.
                        EnableMainwindowBtns(true);
                        SVComps.statusUpdate = SVComps.statusUpdate + MainWindowViewModel.Hl.getSymbolText("FailedText", MainWindowViewModel.Language) + "\r\n";
                        SVComps.ProgressBarValue = 0;
                        SVComps.MsgHeader = MainWindowViewModel.Hl.getSymbolText("StatusViewMsgHeader", MainWindowViewModel.Language);
                        SVComps.Msg = MainWindowViewModel.Hl.getSymbolText("StatusViewMsgChecksumError", MainWindowViewModel.Language);
                        SVComps.Lic_TransferCodeHeader = MainWindowViewModel.Hl.getSymbolText("StatusViewLicenseHeader", MainWindowViewModel.Language);
                        SVComps.Lic_TransferNo = RegistrationViewModel.RegistrationViewstaticLicensekey;
                        SVComps.HotLineHeader = MainWindowViewModel.Hl.getSymbolText("StatusViewMsgHotlineHeader", MainWindowViewModel.Language);
                        SVComps.HotLineNo = MainWindowViewModel.Hl.getSymbolText("ManualActivationViewHotline", MainWindowViewModel.Language);
                        SVComps.Mail_IdHeader = MainWindowViewModel.Hl.getSymbolText("StatusViewMsgMailIdHeader", MainWindowViewModel.Language);
                        SVComps.Mail_Id = MainWindowViewModel.Hl.getSymbolText("StatusViewMsgMailId", MainWindowViewModel.Language);
                        SVComps.LeftButtonContent = MainWindowViewModel.Hl.getSymbolText("StatusViewLeftButton", MainWindowViewModel.Language);
                        SVComps.CentertButtonContent = MainWindowViewModel.Hl.getSymbolText("StatusViewCenterButton", MainWindowViewModel.Language);
                        SVComps.RightButtonContent = MainWindowViewModel.Hl.getSymbolText("StatusViewRightButtonEdit", MainWindowViewModel.Language);
                        UpdateStatusView(SVComps);

                    }
                    break;
                case 1:
                    SVComps.statusUpdate = SVComps.statusUpdate + MainWindowViewModel.Hl.getSymbolText("GeneratingTransfercodeText", MainWindowViewModel.Language) + "......";
                    SVComps.ProgressBarValue = 30;
                    UpdateStatusView(SVComps);
                    //Get transfer code using License key
                    ManualActivationViewModel.ManualActivationViewTransfercode = MainWindowViewModel.LicChk.GetTransferCode(RegistrationViewModel.RegistrationViewstaticLicensekey);
                    SVComps.statusUpdate = SVComps.statusUpdate + MainWindowViewModel.Hl.getSymbolText("successfulText", MainWindowViewModel.Language) + "\r\n";
                    UpdateStatusView(SVComps);
                    Step = 2;
                    aTimer.Start();
                    break;
                case 2:
                    SVComps.statusUpdate = SVComps.statusUpdate + MainWindowViewModel.Hl.getSymbolText("ContactingserverText", MainWindowViewModel.Language) + "......";
                    SVComps.ProgressBarValue = 60;
                    UpdateStatusView(SVComps);
                    string s;
                    // On success, s holds the licence data that step 3 stores; on failure, s holds
                    // the reason that picks the branch below.
                    if (MainWindowViewModel.LicChk.RegisterwithServer(ManualActivationViewModel.ManualActivationViewTransfercode, RegistrationViewModel.RegistrationViewstaticLicensekey, out s))
                    {
                        SVComps.statusUpdate = SVComps.statusUpdate + MainWindowViewModel.Hl.getSymbolText("successfulText", MainWindowViewModel.Language) + "\r\n";
                        LicenseTransferCode = s;
                        UpdateStatusView(SVComps);
                        Step = 3;
                        aTimer.Start();
                    }
                    else
                    {
                        EnableMainwindowBtns(true);
                        SVComps.ProgressBarValue = 0;
                        SVComps.MsgHeader = MainWindowViewModel.Hl.getSymbolText("StatusViewMsgHeader", MainWindowViewModel.Language);
                        // A reply mentioning "Licence" gets the localized returned-licence
                        // message. A reply with "Codeerror" is shown as it came from the server.
                        // Any other failure is treated as a connection error.
                        if (s.Contains("Licence"))
                        {
                            SVComps.Msg = MainWindowViewModel.Hl.getSymbolText("StatusViewreturnLicMsg", MainWindowViewModel.Language);
                            SVComps.Lic_TransferCodeHeader = MainWindowViewModel.Hl.getSymbolText("StatusViewLicenseHeader", MainWindowViewModel.Language);
                            SVComps.Lic_TransferNo = RegistrationViewModel.RegistrationViewstaticLicensekey;
                            SVComps.HotLineHeader = MainWindowViewModel.Hl.getSymbolText("StatusViewMsgHotlineHeader", MainWindowViewModel.Language);
                            SVComps.HotLineNo = MainWindowViewModel.Hl.getSymbolText("ManualActivationViewHotline", MainWindowViewModel.Language);
                            SVComps.Mail_IdHeader = MainWindowViewModel.Hl.getSymbolText("StatusViewMsgMailIdHeader", MainWindowViewModel.Language);
                            SVComps.Mail_Id = MainWindowViewModel.Hl.getSymbolText("StatusViewMsgMailId", MainWindowViewModel.Language);
                            SVComps.LeftButtonContent = MainWindowViewModel.Hl.getSymbolText("StatusViewLeftButton", MainWindowViewModel.Language);
                            SVComps.CentertButtonContent = MainWindowViewModel.Hl.getSymbolText("StatusViewCenterButton", MainWindowViewModel.Language);
                            SVComps.RightButtonContent = MainWindowViewModel.Hl.getSymbolText("StatusViewRightButtonEdit", MainWindowViewModel.Language);

                        }
                        else if (s.Contains("Codeerror"))
                        {
                            SVComps.Msg = s;
                            SVComps.Lic_TransferCodeHeader = MainWindowViewModel.Hl.getSymbolText("StatusViewLicenseHeader", MainWindowViewModel.Language);
                            SVComps.Lic_TransferNo = RegistrationViewModel.RegistrationViewstaticLicensekey;
                            SVComps.HotLineHeader = MainWindowViewModel.Hl.getSymbolText("StatusViewMsgHotlineHeader", MainWindowViewModel.Language);
                            SVComps.HotLineNo = MainWindowViewModel.Hl.getSymbolText("ManualActivationViewHotline", MainWindowViewModel.Language);
                            SVComps.Mail_IdHeader = MainWindowViewModel.Hl.getSymbolText("StatusViewMsgMailIdHeader", MainWindowViewModel.Language);
                            SVComps.Mail_Id = MainWindowViewModel.Hl.getSymbolText("StatusViewMsgMailId", MainWindowViewModel.Language);
                            SVComps.LeftButtonContent = MainWindowViewModel.Hl.getSymbolText("StatusViewLeftButton", MainWindowViewModel.Language);
                            SVComps.CentertButtonContent = MainWindowViewModel.Hl.getSymbolText("StatusViewCenterButton", MainWindowViewModel.Language);
                            SVComps.RightButtonContent = MainWindowViewModel.Hl.getSymbolText("StatusViewRightButtonEdit", MainWindowViewModel.Language);

                        }
                        else
                        {
                            // Connection error: the status log and contact lines are emptied. The
                            // right button switches to "StatusViewManual" so the user can continue
                            // with manual activation.
                            SVComps.Msg = MainWindowViewModel.Hl.getSymbolText("StatusViewMsgConnectionError", MainWindowViewModel.Language);
                            SVComps.statusUpdate = null;
                            SVComps.HotLineHeader = null;
                            SVComps.HotLineNo = null;
                            SVComps.Mail_IdHeader = null;
                            SVComps.Mail_Id = null;
                            SVComps.LeftButtonContent = null;
                            SVComps.CentertButtonContent = null;
                            SVComps.RightButtonContent = MainWindowViewModel.Hl.getSymbolText("StatusViewRightButtonManual", MainWindowViewModel.Language);
                            SVComps.RightButtonCommandParameter = "StatusViewManual";
                        }

                       
                    }
                    // Runs after both branches, so on success the view gets a second update with
                    // the same values.
                    UpdateStatusView(SVComps);
                    break;

                // Last step; Step is not advanced, so the timer stops after this case.
                case 3:
                    SVComps.statusUpdate = SVComps.statusUpdate + MainWindowViewModel.Hl.getSymbolText("SavingLicenseText", MainWindowViewModel.Language) + "......";
                    SVComps.ProgressBarValue = 80;
                    UpdateStatusView(SVComps);
                    // Final step: on both success and failure the right button becomes OK, which
                    // closes the window with the stored licence's line, or the demo line if none.
                    if (MainWindowViewModel.LicChk.storeLicensekey(LicenseTransferCode, RegistrationViewModel.Registerforallusers))
                    {
                        // Progress drops back to 0 on both outcomes, and only the message text
                        // shows whether saving worked.
                        SVComps.ProgressBarValue = 0;
                        SVComps.statusUpdate = SVComps.statusUpdate + MainWindowViewModel.Hl.getSymbolText("successfulText", MainWindowViewModel.Language) + "\r\n";
                        SVComps.MsgHeader = MainWindowViewModel.Hl.getSymbolText("StatusViewMsgHeader", MainWindowViewModel.Language);
                        SVComps.Msg = MainWindowViewModel.Hl.getSymbolText("StatusViewMsgLicFileSaved", MainWindowViewModel.Language);
                        SVComps.HotLineHeader = null;
                        SVComps.HotLineNo = null;
                        SVComps.Mail_IdHeader = null;
                        SVComps.Mail_Id = null;
                        SVComps.LeftButtonContent = null;
                        SVComps.CentertButtonContent = null;
                        SVComps.RightButtonContent = MainWindowViewModel.Hl.getSymbolText("StatusViewRightButtonOk", MainWindowViewModel.Language);
                        SVComps.RightButtonCommandParameter = "StatusViewOk";
                        

                    }
                    else
                    {
                        SVComps.ProgressBarValue = 0;
                        SVComps.MsgHeader = MainWindowViewModel.Hl.getSymbolText("StatusViewMsgHeader", MainWindowViewModel.Language);
                        SVComps.Msg = MainWindowViewModel.Hl.getSymbolText("StatusViewMsgLicFileNotSavedError", MainWindowViewModel.Language);
                        SVComps.HotLineHeader = null;
                        SVComps.HotLineNo = null;
                        SVComps.Mail_IdHeader = null;
                        SVComps.Mail_Id = null;
                        SVComps.LeftButtonContent = null;
                        SVComps.CentertButtonContent = null;
                        SVComps.RightButtonContent = MainWindowViewModel.Hl.getSymbolText("StatusViewRightButtonOk", MainWindowViewModel.Language);
                        SVComps.RightButtonCommandParameter = "StatusViewOk";

                    }
                    UpdateStatusView(SVComps);
                    EnableMainwindowBtns(true);
                    break;

            }

        }


    }
}
