/*
 * Tests the main window through its command-line switches, side buttons and key entry. Each test
 * checks which view is shown, the texts on screen, and the line written when the window closes.
 */
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using BelviTor.ViewModels;
using BelviTor.Views;
using Xunit;

namespace BelviTor.Tests
{
    public class MainWindowTests
    {
        [AvaloniaFact]
        public void MissingProductVersionClosesWithInvalidParameters()
        {
            using var dialog = new Dialog();
            // Without -PSV the window is expected to close at once and write the parameter error
            // instead of a state line.
            dialog.Open("-FN=" + dialog.Company, "-PSN=" + Dialog.Product);

            Assert.Equal("Invalid Command Line Parameters", dialog.ReturnLine);
            Assert.False(dialog.Window.IsVisible);
        }

        [AvaloniaFact]
        public void SideButtonsShowTheirViewsAndTheDemoButtonReturnsTheDemoLine()
        {
            using var dialog = new Dialog();
            dialog.Open(dialog.Switches());
            Assert.IsType<DemoViewModel>(dialog.Screen);
            Assert.NotNull(dialog.Find<DemoView>());

            dialog.Click("MainViewRegistrationButton");
            Assert.NotNull(dialog.Find<RegistrationView>());
            Assert.Contains("Registrierung", dialog.Texts());

            dialog.Click("MainViewDemoVersionButton");
            Assert.NotNull(dialog.Find<DemoView>());
            Assert.Contains("Demoversion nutzen", dialog.Texts());
            // Switching views writes nothing; only the demo view's right button closes the window,
            // returning state 0.
            Assert.Null(dialog.ReturnLine);

            dialog.Click("DemoViewRightButton");
            Assert.Equal("0;" + Dialog.Xref + ";;", dialog.ReturnLine);
            Assert.False(dialog.Window.IsVisible);
        }

        [AvaloniaFact]
        public void KeyEntryIsRegroupedAndEnablesRegistrationOnlyWhenComplete()
        {
            using var dialog = new Dialog();
            dialog.Open(dialog.Switches());
            // The demo view's left button also leads to registration.
            dialog.Click("DemoViewLeftButton");
            TextBox key = RegistrationView.FirstBlock;
            Button forAll = dialog.Button("RegistrationViewLeftButton"), forMe = dialog.Button("RegistrationViewRightButton");

            // Five digits show no warning; typing on inserts a dash, and a non-digit shows the
            // format error.
            dialog.Type(key, "12345");
            Assert.Equal("", RegistrationView.WarningTextName.Text);
            dialog.Type(key, "x");
            Assert.Equal("12345-x", key.Text);
            Assert.Equal(RegistrationViewModel.RegistrationViewLicenseFormatError, RegistrationView.WarningTextName.Text);
            Assert.False(string.IsNullOrEmpty(RegistrationView.WarningTextName.Text));

            // After the reset, typing fills the 6- and 9-digit groups; the buttons stay disabled
            // until the last group has its third digit.
            key.Text = "12345";
            dialog.Type(key, "12345612345678932");
            Assert.Equal("12345-123456-123456789-32", key.Text);
            Assert.False(forAll.IsEnabled || forMe.IsEnabled);

            dialog.Type(key, "1");
            Assert.Equal("12345-123456-123456789-321", key.Text);
            Assert.True(forAll.IsEnabled && forMe.IsEnabled);
            Assert.Equal("", RegistrationView.WarningTextName.Text);

            // The left button registers for all users and moves on to activation, which shows the
            // key.
            dialog.Click("RegistrationViewLeftButton");
            Assert.True(RegistrationViewModel.Registerforallusers);
            Assert.NotNull(dialog.Find<ProductActivationView>());
            Assert.Contains("12345-123456-123456789-321", dialog.Texts());

            // The side button opens the registration view again with the key preset.
            dialog.Click("MainViewRegistrationButton");
            Assert.Equal("12345-123456-123456789-321", RegistrationView.FirstBlock.Text);
            // The right button registers for this user only.
            dialog.Click("RegistrationViewRightButton");
            Assert.False(RegistrationViewModel.Registerforallusers);
            Assert.Contains("12345-123456-123456789-321", dialog.Texts());
        }
    }
}
