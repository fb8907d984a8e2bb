/*
 * Drives the dialog headlessly through key activation: a key that fails the checksum, going back
 * to edit it, and manual activation with codes that are refused. Each test checks the screen shown
 * and the line written on close.
 */
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using BelviTor.ViewModels;
using BelviTor.Views;
using Xunit;

namespace BelviTor.Tests
{
    public class ActivationTests
    {
        /// <summary>
        /// Opens at the demo view, types MadeUpKey at registration, registers it for this user and
        /// confirms activation. It then waits up to ten seconds for the status view's right button,
        /// and fails if the button never appears.
        /// </summary>
        private static void ActivateMadeUpKey(Dialog dialog)
        {
            dialog.Open(dialog.Switches());
            dialog.Click("MainViewRegistrationButton");
            dialog.Type(RegistrationView.FirstBlock, Dialog.MadeUpKey);
            dialog.Click("RegistrationViewRightButton");
            dialog.Click("ProductActivationViewOkButton");
            Dialog.WaitFor(() => StatusView.StatusViewRightButtonName.IsVisible);
        }

        [AvaloniaFact]
        public void MadeUpKeyFailsTheChecksumAndCancelReturnsNotActivated()
        {
            using var dialog = new Dialog();
            ActivateMadeUpKey(dialog);

            Assert.Equal("Der Lizenzschlüssel ist ungültig.", StatusView.StatusViewMsg.Text);
            Assert.Equal(Dialog.MadeUpKey, StatusView.Lic_TransferNo.Text);
            Assert.True(StatusView.StatusViewLeftButtonName.IsVisible && StatusView.StatusViewCenterButtonName.IsVisible);
            // The refused key is expected to be left unstored.
            Assert.Null(dialog.Check().CheckCustomerKey());

            dialog.Click("StatusViewLeftButton");
            // Cancelling returns state 1, registered but not activated, with empty key and licence
            // fields.
            Assert.Equal("1;" + Dialog.Xref + ";;", dialog.ReturnLine);
        }

        [AvaloniaFact]
        public void EditGoesBackToTheRegistrationViewWithTheKey()
        {
            using var dialog = new Dialog();
            ActivateMadeUpKey(dialog);

            dialog.Click("StatusViewEditKey");
            Assert.IsType<RegistrationViewModel>(dialog.Screen);
            Assert.Equal(Dialog.MadeUpKey, RegistrationView.FirstBlock.Text);
        }

        [AvaloniaFact]
        public void ManualActivationShowsTheTransferCodeAndRefusesBadCodes()
        {
            using var dialog = new Dialog();
            // The stored key and the preset transfer code set up the manual activation view, which
            // must show the code read-only.
            dialog.Check().storeCustomerkey(Dialog.MadeUpKey, false);
            dialog.Open(dialog.Switches());
            string code = MainWindowViewModel.LicChk.GetTransferCode(Dialog.MadeUpKey);
            ManualActivationViewModel.ManualActivationViewTransfercode = code;
            MainWindowViewModel.MainWindowViewModelobj.UpdateViewCommand.Execute("StatusViewManual");
            Avalonia.Threading.Dispatcher.UIThread.RunJobs();

            Assert.NotNull(dialog.Find<TextBox>(t => t.Text == code));
            TextBox activation = dialog.Find<TextBox>(t => !t.IsReadOnly);
            // An empty code, then a code that is not a licence for this product, must both keep
            // the view open and return nothing.
            activation.Text = "";
            dialog.Click("ManualActivationViewOkButton");
            dialog.Type(activation, "bm90IGEgbGljZW5jZQ==");
            dialog.Click("ManualActivationViewOkButton");
            Assert.IsType<ManualActivationViewModel>(dialog.Screen);
            Assert.True(dialog.Window.IsVisible);
            Assert.Null(dialog.ReturnLine);

            dialog.Click("ManualActivationViewCancelButton");
            // Cancel returns state 0, although a customer key is stored.
            Assert.Equal("0;" + Dialog.Xref + ";;", dialog.ReturnLine);
        }
    }
}
