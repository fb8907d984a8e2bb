/*
 * Tests LicenseCheck against real files under a company folder of its own and against a local
 * licence server script. It covers the fields of the return line, where customer keys are looked
 * up, the key checksum and the transfer code. It also covers the refusal of licences that do not
 * decrypt, failed writes, and server answers that are not activations. Disposing each Dialog
 * deletes the company folders again.
 */
using Avalonia.Headless.XUnit;
using BelviTor.Backend;
using BelviTor.ViewModels;
using BelviTor.Views;
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Xunit;

namespace BelviTor.Tests
{
    public class LicenseCheckTests
    {
        [Fact]
        public void ReturnStringCarriesStateAndReference()
        {
            using var dialog = new Dialog();
            LicenseCheck check = dialog.Check();

            // Not registered gives 0, registered 1, activated 2; a null reference, key or licence
            // becomes an empty field.
            Assert.Equal("0;REF42;;", check.CreateLicenseReturnString(false));
            Assert.Equal("1;REF42;;", check.CreateLicenseReturnString(false, null, null, true));
            Assert.Equal("2;REF42;key;lic", check.CreateLicenseReturnString(true, "key", "lic"));
            Assert.Equal("0;;;", new LicenseCheck("A", "B", "1", "Deutsch", null, null).CreateLicenseReturnString(false));
        }

        [Fact]
        public void CustomerKeyIsFoundForThisUserFirstThenForAllUsers()
        {
            using var dialog = new Dialog();
            LicenseCheck check = dialog.Check();
            Assert.Null(check.CheckCustomerKey());

            // The all-users key is found while no per-user key exists; once one is written,
            // ReadFile's order makes it win.
            check.storeCustomerkey("11111-111111-111111111-111", true);
            Assert.Equal("11111-111111-111111111-111", check.CheckCustomerKey());
            check.storeCustomerkey(Dialog.MadeUpKey, false);
            Assert.Equal(Dialog.MadeUpKey, check.CheckCustomerKey());
            Assert.True(Directory.Exists(dialog.Folder(true)) && Directory.Exists(dialog.Folder(false)));
        }

        [AvaloniaFact]
        public void StoredCustomerKeyStartsTheRegistrationViewWithIt()
        {
            using var dialog = new Dialog();
            dialog.Check().storeCustomerkey(Dialog.MadeUpKey, false);
            dialog.Open(dialog.Switches());

            // A key without a licence is expected to start in the not-activated state at the
            // registration view.
            Assert.Equal(ViewModelBase.RegistartionState.NotActivated, ViewModelBase.ProductRegistartionState);
            Assert.IsType<RegistrationViewModel>(dialog.Screen);
            Assert.Equal(Dialog.MadeUpKey, RegistrationView.FirstBlock.Text);
        }

        [Fact]
        public void ChecksumRefusesAMismatchedLastGroupAndOtherShapes()
        {
            using var dialog = new Dialog();
            LicenseCheck check = dialog.Check();

            // MadeUpKey has the right shape but a last group unlike the hash; the others split
            // into three, five and one group.
            Assert.False(check.VerifycustomerkeyChecksum(Dialog.MadeUpKey));
            Assert.False(check.VerifycustomerkeyChecksum("12345-123456-123456789"));
            Assert.False(check.VerifycustomerkeyChecksum("12345-123456-123456789-321-321"));
            Assert.False(check.VerifycustomerkeyChecksum(""));
        }

        [Fact]
        public void TransferCodeNamesThisInstallationEncryptedWithTheKey()
        {
            using var dialog = new Dialog();
            LicenseCheck check = dialog.Check();
            string code = check.GetTransferCode(Dialog.MadeUpKey);

            // Decrypting with the same key and eight-byte IV gives back
            // company;product;version;machine, and another key gives another code.
            Assert.Equal(dialog.Company + ";Tool;1.0;" + Environment.MachineName,
                Crypt.GetBlowfishCFB8DecryptedString(Convert.FromBase64String(code), Dialog.MadeUpKey, new byte[8]));
            Assert.NotEqual(code, check.GetTransferCode("54321-123456-123456789-321"));
        }

        [AvaloniaFact]
        public void LicenceThatDoesNotDecryptForThisProductIsRefusedAndTheStartStaysInTheDemo()
        {
            using var dialog = new Dialog();
            LicenseCheck check = dialog.Check();
            // Plain Base64 of a sentence: it decodes, but is not encrypted for this product.
            string garbage = Convert.ToBase64String(Encoding.UTF8.GetBytes("not a licence for this product"));

            // With no stored key DecryptLickey returns null before decrypting; with one,
            // non-Base64 text and text that decrypts to other fields are both refused.
            Assert.Null(check.DecryptLickey(garbage));
            check.storeCustomerkey(Dialog.MadeUpKey, false);
            Assert.Null(check.DecryptLickey("this is not Base64!"));
            Assert.Null(check.DecryptLickey(garbage));
            Assert.Null(check.CheckLicence());
            Assert.True(check.storeLicensekey(garbage, false));
            Assert.Null(check.CheckLicence());

            // With the key removed, only the refused licence is left, so the start stays at the
            // demo view.
            File.Delete(Path.Combine(dialog.Folder(false), Dialog.Product, "Customerkey.txt"));
            dialog.Open(dialog.Switches());
            Assert.IsType<DemoViewModel>(dialog.Screen);
            Assert.Null(dialog.ReturnLine);
        }

        [Fact]
        public void LicenceFileIsWrittenOrReportedAsNotWritten()
        {
            using var dialog = new Dialog();
            LicenseCheck check = dialog.Check();

            Assert.True(check.storeLicensekey("stored licence", true));
            Assert.Equal("stored licence", File.ReadAllText(Path.Combine(dialog.Folder(true), Dialog.Product, "License.txt")));

            // A file where the company folder belongs makes this user's folder unwritable.
            File.WriteAllText(dialog.Folder(false), "");
            // A file in the way makes CreateDirectory throw; WriteFile catches it and returns
            // false.
            Assert.False(check.storeLicensekey("stored licence", false));
        }

        [Fact]
        public void ServerRefusalsAndAnUnreachableServerAreNotActivations()
        {
            using var dialog = new Dialog();
            LicenseCheck check = dialog.Check();
            string code = check.GetTransferCode(Dialog.MadeUpKey);
            // Nothing listens on this port until the script starts, so the first call cannot
            // connect.
            int port = FreePort();
            string before = Environment.GetEnvironmentVariable("LICENSE_SERVER");
            // LICENSE_SERVER overrides the built-in address; the finally block restores it so
            // later tests are not pointed here.
            Environment.SetEnvironmentVariable("LICENSE_SERVER", "http://127.0.0.1:" + port + "/register.php");
            try
            {
                Assert.False(check.RegisterwithServer(code, Dialog.MadeUpKey, out string unreachable));
                // Unreachable, the result holds only the exception's message.
                Assert.DoesNotContain("Licence", unreachable);
                Assert.DoesNotContain("Codeerror", unreachable);

                using (Process server = StartServer(port))
                {
                    try
                    {
                        // The server's refusal names the key and its bad-code answer holds
                        // Codeerror; neither decrypts, so both return false.
                        Assert.False(check.RegisterwithServer(code, Dialog.MadeUpKey, out string refused));
                        Assert.Contains("Licence", refused);
                        Assert.Contains(Dialog.MadeUpKey, refused);
                        Assert.False(check.RegisterwithServer("no code!", Dialog.MadeUpKey, out string codeerror));
                        Assert.Contains("Codeerror", codeerror);
                    }
                    finally
                    {
                        server.Kill();
                    }
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("LICENSE_SERVER", before);
            }
        }

        /// <summary>
        /// Port 0 lets the system choose a free loopback port, which is read and released.
        /// </summary>
        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>Starts stubs/licence_server.py and waits until it accepts connections.</summary>
        private static Process StartServer(int port)
        {
            string dir = AppContext.BaseDirectory;
            // Walks up from the test output folder to the one holding stubs/licence_server.py.
            while (!File.Exists(Path.Combine(dir, "stubs", "licence_server.py")))
                dir = Path.GetDirectoryName(dir);
            Process server = Process.Start("python3", new[] { Path.Combine(dir, "stubs", "licence_server.py"), port.ToString() });
            var clock = Stopwatch.StartNew();
            while (true)
            {
                try
                {
                    // Retries every 50 ms; after ten seconds the filter no longer matches and the
                    // SocketException fails the test.
                    using (new TcpClient("127.0.0.1", port))
                        return server;
                }
                catch (SocketException) when (clock.Elapsed < TimeSpan.FromSeconds(10))
                {
                    System.Threading.Thread.Sleep(50);
                }
            }
        }
    }
}
