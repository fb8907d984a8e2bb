/*
 * Checks and reshapes a licence key as it is typed into the registration screen, and records
 * whether registration applies to all users. The key is kept in the static
 * RegistrationViewstaticLicensekey; InitialiseBackend may prefill it with a stored customer key,
 * and ProductActivationViewModel reads it later. Every non-empty Text change runs
 * checkLicenseString, which splits the key into groups of 5, 6 and 9 digits plus a final group
 * whose length is a multiple of 3. It rewrites the field with the dashes inserted and posts
 * warning and button-state updates to the view through the UI dispatcher.
 */
using NLog;
using System;
using BelviTor.Backend;
using Avalonia;
using BelviTor.Views;
using Avalonia.Threading;

namespace BelviTor.ViewModels
{
    public class RegistrationViewModel : ViewModelBase
    {
        #region Declarations
        private static Logger logger = LogManager.GetCurrentClassLogger();
        private ViewModelBase _selectedViewModel;
        private static string RegistrationViewTitle { get; set; }
        private static string RegistrationViewMessage { get; set; }
        /// <summary>
        /// Shared by every instance and by other view models. checkLicenseString overwrites it
        /// whenever it reformats the input.
        /// </summary>
        internal static string RegistrationViewstaticLicensekey = "";
        private static string RegistrationViewLeftButtonContent { get; set; }
        private static string RegistrationViewRightButtonContent { get; set; }
        private static string RegistrationViewLicenseKeyExampleText { get; set; }
        /// <summary>
        /// Filled by the constructor with the localized message that checkLicenseString shows for a
        /// malformed key.
        /// </summary>
        internal static string RegistrationViewLicenseFormatError = "";
        #endregion
        #region Global Variables
        /// <summary>
        /// ManualActivationViewModel reads this when storing the key. The left button sets it to
        /// true and the right button to false.
        /// </summary>
        internal static bool Registerforallusers = false;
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
        public RegistrationViewModel()
        {
            logger.Info("RegistrationViewModel Loaded");
            RegistrationViewTitle = MainWindowViewModel.Hl.getSymbolText("RegistrationViewTitle", MainWindowViewModel.Language);
            RegistrationViewMessage = MainWindowViewModel.Hl.getSymbolText("RegistrationViewMessage", MainWindowViewModel.Language);
            RegistrationViewLicenseKeyExampleText = MainWindowViewModel.Hl.getSymbolText("RegistrationViewLicenseKeyExampleText", MainWindowViewModel.Language);
            RegistrationViewLeftButtonContent = MainWindowViewModel.Hl.getSymbolText("RegistrationViewLeftButtonContent", MainWindowViewModel.Language);
            RegistrationViewRightButtonContent = MainWindowViewModel.Hl.getSymbolText("RegistrationViewRightButtonContent", MainWindowViewModel.Language);
            RegistrationViewLicenseFormatError = MainWindowViewModel.Hl.getSymbolText("RegistrationViewLicenseFormatError", MainWindowViewModel.Language);
            // A prefilled key is pushed into the field and checked at once, so the warning and
            // button state match it before any typing.
            ModifyLicFieldString(RegistrationViewstaticLicensekey);
            checkLicenseString(RegistrationViewstaticLicensekey.Trim());
            UpdateViewCommand = new Commands.UpdateViewCommand(MainWindowViewModelobj);
        }
        #endregion

        #region Window Events

        /// <summary>
        /// Only Text changes with a non-empty value are checked. Clearing the box does not run the
        /// check again, so the last warning and button state remain.
        /// </summary>
        internal static void Propertychanged(object sender, AvaloniaPropertyChangedEventArgs e)
        {
            if (e.Property.Name == "Text")
            {
                if (e.NewValue.ToString() != "")
                {
                    checkLicenseString(e.NewValue.ToString().Trim());
                }
            }
        }
        #endregion
        #region Button Events
        internal static void HandleUserEvents(string parameter)
        {
            logger.Info("HandleUserEvents parameter = {string}", parameter);
            switch (parameter)
            {
                case "RegistrationViewLeftButton":
                    // Button on the Left side
                    Registerforallusers = true;
                    // Both buttons open ProductActivationViewModel. They differ only in the flag
                    // they record, which is logged after the switch.
                    MainWindowViewModelobj.SelectedViewModel = new ProductActivationViewModel();
                    logger.Debug("HandleUserEvents Registerforallusers = {string}", Registerforallusers.ToString());
                        break;
                case "RegistrationViewRightButton":
                    // Button On the Right Side
                    Registerforallusers = false;
                    MainWindowViewModelobj.SelectedViewModel = new ProductActivationViewModel();
                    logger.Debug("HandleUserEvents Registerforallusers = {string}", Registerforallusers.ToString());
                    break;

                // MainWindowViewModel.WindowOpened passes this name to the update command when a
                // stored customer key was found.
                case "RegistrationViewModel":
                    MainWindowViewModelobj.SelectedViewModel = new RegistrationViewModel();
                    break;
            }
        }
        #endregion

        #region Hepler Functions

        /// <summary>
        /// Each pass begins by clearing the warning and disabling the buttons; only the two
        /// complete-key branches enable them again. The length bands follow a key typed group by
        /// group: 5 digits, dash, 6 digits, dash, 9 digits, dash, then the final digits, 35
        /// characters at most within the checked range.
        /// </summary>
        private static void checkLicenseString(String LicenseStr)
        {
            UpdateWarnText("");
            EnableBtns(false);
            // Under six characters only the first group can be present, so the whole string must
            // be digits. Nothing is reformatted in this band.
            if (LicenseStr.Length < 6)
            {
                if (!VHelper.IsDigit(LicenseStr))
                {
                    UpdateWarnText(RegistrationViewLicenseFormatError);
                }
            }
            else if ((LicenseStr.Length > 5)&&(LicenseStr.Length<13))
            {
                // For example, "1234567" gives first "12345", second "6" and third "7".
                string first = LicenseStr.Substring(0, 5);
                string second = LicenseStr.Substring(5, 1);
                string third=null;
                if (LicenseStr.Length > 6)
                {
                    // third starts as null, and concatenating null with a string yields just the
                    // substring.
                    third = third + LicenseStr.Substring(6, LicenseStr.Length - 6);
                }

                if (!VHelper.IsDigit(first))
                {
                    UpdateWarnText(RegistrationViewLicenseFormatError);
                    // A non-digit first group stops the check here, before any dash is inserted.
                    return;
                }
                // A missing dash is added by folding the sixth character into the second group, so
                // "1234567" becomes "12345-67" and the field is rewritten. When the dash is
                // already present, the key and the field stay as typed.
                if (second != "-")
                {
                    third = second + third;
                    RegistrationViewstaticLicensekey = first + "-" + third;
                    ModifyLicFieldString(RegistrationViewstaticLicensekey);
                }
                if ((third != null) && (third != ""))
                {
                    if (!VHelper.IsDigit(third))
                    {
                        UpdateWarnText(RegistrationViewLicenseFormatError);
                    }
                }
            }
            else if ((LicenseStr.Length > 12) && (LicenseStr.Length < 23))
            {
                string first = LicenseStr.Substring(0, 5);
                string second = LicenseStr.Substring(5, 1);
                string third=null;
                if (second != "-")
                {
                    third = LicenseStr.Substring(5, 6);
                }
                else
                {
                     // With the dash at index 5, the second group is the six characters at indexes
                     // 6 to 11; "12345-123456-7" gives third "123456".
                     third = LicenseStr.Substring(6, 6);
                }

                string newsecond = LicenseStr.Substring(12, 1);
                string fourth=null;
                // Index 12 is where the second dash belongs. If a digit was typed there instead,
                // it starts the third group, so "12345-1234567" becomes "12345-123456-7".
                if (newsecond != "-")
                {
                    fourth = LicenseStr.Substring(12, LicenseStr.Length - 12);
                }
                else
                {
                    fourth = LicenseStr.Substring(13, LicenseStr.Length - 13);
                }
                if ((fourth != null) && (fourth != "") )
                {
                    if (!VHelper.IsDigit(fourth))
                    {
                        UpdateWarnText(RegistrationViewLicenseFormatError);
                    }
                }
                if (!VHelper.IsDigit(first) || !VHelper.IsDigit(third))
                {
                    UpdateWarnText(RegistrationViewLicenseFormatError);
                }
                // The key is rewritten even when a warning was posted, so the field shows the
                // dashed form throughout this band.
                RegistrationViewstaticLicensekey = first + "-" + third + "-" + fourth;
                ModifyLicFieldString(RegistrationViewstaticLicensekey);
            }
            else if ((LicenseStr.Length > 22) && (LicenseStr.Length < 36))
            {
                string first = LicenseStr.Substring(0, 5);
                string second = LicenseStr.Substring(5, 1);
                string third=null ;
                if (second != "-")
                {
                    third = LicenseStr.Substring(5, 6);
                }
                else
                {
                     third = LicenseStr.Substring(6, 6);
                }

                string newsecond = LicenseStr.Substring(12, 1);
                string fourth=null;
                if (newsecond != "-")
                {
                     fourth = LicenseStr.Substring(12, 9);
                }
                else
                {
                     // With the dashes in place, the third group is the nine characters ending at
                     // index 21.
                     fourth = LicenseStr.Substring(13, 9);
                }
                string finalsecond = LicenseStr.Substring(22, 1);
                string final=null;
                if (finalsecond != "-")
                {
                     final = LicenseStr.Substring(22, LicenseStr.Length - 22);
                }
                else
                {
                     // The final group runs from index 22 to the end, skipping a dash if one is
                     // there; "12345-123456-123456789-123" (26 characters) gives final "123".
                     final = LicenseStr.Substring(23, LicenseStr.Length - 23);
                }

                if ((final != null) && (final != ""))
                {
                    // The buttons are enabled only when all four groups are digits and the final
                    // group's length is a multiple of 3. "123" passes, while "1234" posts the
                    // format warning.
                    if ( VHelper.IsDigit(first) && VHelper.IsDigit(third) && VHelper.IsDigit(fourth)&& VHelper.IsDigit(final)&&
                        (final.Length%3==0))
                    {
                        EnableBtns(true);
                        
                    }
                    else
                    {
                        UpdateWarnText(RegistrationViewLicenseFormatError);
                    }
                }
                else if (!VHelper.IsDigit(first) || !VHelper.IsDigit(third)  || !VHelper.IsDigit(fourth) )
                {
                    UpdateWarnText(RegistrationViewLicenseFormatError);
                }
                RegistrationViewstaticLicensekey = first + "-" + third + "-" + fourth + "-" + final;
                ModifyLicFieldString(RegistrationViewstaticLicensekey);
            }
            else
            {
                // Input of 36 or more characters is cut to its first 35 and split on dashes.
                // Exactly four groups must result, and the same digit and multiple-of-3 rules
                // apply. The rebuilt key drops everything past character 35, while any other group
                // count only posts the warning and leaves the key unchanged.
                string[] words = LicenseStr.Substring(0,35).Split('-');
                if (words.Length == 4)
                {
                    if (VHelper.IsDigit(words[0]) && VHelper.IsDigit(words[1]) && VHelper.IsDigit(words[2]) && VHelper.IsDigit(words[3])&& (words[3].Length%3==0))
                    {
                        EnableBtns(true);
                    }
                    RegistrationViewstaticLicensekey = words[0] + "-" + words[1] + "-" + words[2] + "-" + words[3];
                    ModifyLicFieldString(RegistrationViewstaticLicensekey);
                }
                else
                {
                    UpdateWarnText(RegistrationViewLicenseFormatError);
                }
            }
        }

        // Helpers for passing Strings
        private static void ModifyLicFieldString(string Lickeystr)
        {
            // Work is posted to the UI dispatcher at Render priority, so callers such as the
            // constructor and Propertychanged only queue the update. It has not happened yet when
            // this method returns.
            Dispatcher.UIThread.InvokeAsync(() =>
            {
                RegistrationView.ModifyLicenseFieldString(Lickeystr);
            }, DispatcherPriority.Render);
        }

        private static void UpdateWarnText(string WarningText)
        {
            // Uses the same queued pattern; an empty string clears the warning.
            Dispatcher.UIThread.InvokeAsync(() =>
            {
                RegistrationView.UpdateWarningText(WarningText);
            }, DispatcherPriority.Render);
        }

        private static void EnableBtns(bool flag)
        {
            // Uses the same queued pattern. The disable posted at the start of checkLicenseString
            // is queued before any enable posted later in the same pass.
            Dispatcher.UIThread.InvokeAsync(() =>
            {
                RegistrationView.EnableButtons(flag);
            }, DispatcherPriority.Render);
        }
        #endregion

    }
}
