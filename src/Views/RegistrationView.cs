/*
 * Loads a registration screen from XAML and stores its text box, warning text and two buttons in
 * static fields, so the static methods can change them without an instance. The constructor must
 * run before any static method, because the fields stay null until then, and each new instance
 * overwrites them. Edits to the text box go to RegistrationViewModel.Propertychanged, except text
 * set through ModifyLicenseFieldString.
 */
using Avalonia.Markup.Xaml;
using Avalonia.Controls;
using BelviTor.ViewModels;

namespace BelviTor.Views
{
    public class RegistrationView : UserControl
    {
        /// <summary>
        /// Shared by all instances; these hold the controls of the most recently constructed view.
        /// </summary>
        public static TextBox FirstBlock;
        public static TextBlock WarningTextName;
        public static Button RegistrationViewLeftButtonName;
        public static Button RegistrationViewRightButtonName;
        
        public RegistrationView()
        {
            InitializeComponent();
            FirstBlock = this.FindControl<TextBox>("FirstBlock");
            WarningTextName = this.FindControl<TextBlock>("WarningTextName");
            RegistrationViewLeftButtonName = this.FindControl<Button>("RegistrationViewLeftButtonName");
            RegistrationViewRightButtonName = this.FindControl<Button>("RegistrationViewRightButtonName");
            FirstBlock.PropertyChanged += RegistrationViewModel.Propertychanged;
        }

        private void InitializeComponent()
        {
            AvaloniaXamlLoader.Load(this);
        }

        internal static void ModifyLicenseFieldString(string Lickeystr)
        {
            // stop propery change event for the control
            FirstBlock.PropertyChanged -= RegistrationViewModel.Propertychanged;
            // Setting Text here would otherwise raise the view model handler again for text the
            // code itself wrote.
            FirstBlock.Text = Lickeystr;
            // Puts the caret after the new text, so for "ABCD" it becomes 4 and typing continues
            // at the end.
            FirstBlock.CaretIndex = FirstBlock.Text.Length;

            //enable back the propery change event
            FirstBlock.PropertyChanged += RegistrationViewModel.Propertychanged;
        }

        internal static void UpdateWarningText(string text)
        {
            WarningTextName.Text = text;
        }

        /// <summary>
        /// Both buttons always get the same state.
        /// </summary>
        internal static void EnableButtons(bool flag)
        {
            if (flag)
            {
                RegistrationViewLeftButtonName.IsEnabled = true;
                RegistrationViewRightButtonName.IsEnabled = true;
            }
            else
            {
                RegistrationViewLeftButtonName.IsEnabled = false;
                RegistrationViewRightButtonName.IsEnabled = false;
            }
        }
    }
}
