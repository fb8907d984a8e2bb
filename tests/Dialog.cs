using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Input;
using Avalonia.Threading;
using Avalonia.VisualTree;
using BelviTor;
using BelviTor.Backend;
using BelviTor.ViewModels;
using BelviTor.Views;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

[assembly: AvaloniaTestApplication(typeof(BelviTor.Tests.Dialog))]
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BelviTor.Tests
{
    /// <summary>
    /// The dialog as Program starts it, on the headless platform with the real App, and its files
    /// under a company name of its own that is removed afterwards.
    /// </summary>
    internal sealed class Dialog : IDisposable
    {
        public static AppBuilder BuildAvaloniaApp() =>
            AppBuilder.Configure<App>().UseHeadless(new AvaloniaHeadlessPlatformOptions());

        internal readonly string Company = "BelviTorTest" + Guid.NewGuid().ToString("N").Substring(0, 8);
        internal const string Product = "Tool", Version = "1.0", Xref = "REF42";
        // A made-up key in the shape that the registration view builds; its checksum does not match.
        internal const string MadeUpKey = "12345-123456-123456789-321";
        internal MainWindow Window;
        private readonly StringWriter output = new StringWriter();
        private readonly TextWriter console = Console.Out;

        internal LicenseCheck Check() => new LicenseCheck(Company, Product, Version, "Deutsch", Xref, null);

        internal string[] Switches(params string[] more) =>
            new[] { "-FN=" + Company, "-PSN=" + Product, "-PSV=" + Version, "-XF=" + Xref }.Concat(more).ToArray();

        /// <summary>
        /// MainWindow reads the test host's command line, which has no switches, and posts its
        /// own close; that close is sent to a throwaway window before the given switches are used.
        /// </summary>
        internal MainWindow Open(params string[] args)
        {
            Window = new MainWindow();
            MainWindow.MnWindow = new Window();
            Dispatcher.UIThread.RunJobs();
            MainWindow.MnWindow = Window;
            MainWindowViewModel.ReturnString = null;
            MainWindowViewModel.Language = "Deutsch";
            RegistrationViewModel.RegistrationViewstaticLicensekey = "";
            Console.SetOut(output);
            Window.DataContext = new MainWindowViewModel(args);
            Window.Show();
            Dispatcher.UIThread.RunJobs();
            return Window;
        }

        internal object Screen => MainWindowViewModel.MainWindowViewModelobj.SelectedViewModel;

        internal T Find<T>(Func<T, bool> which = null) where T : Control =>
            Window.GetVisualDescendants().OfType<T>().FirstOrDefault(c => which == null || which(c));

        internal Button Button(string parameter) => Find<Button>(b => parameter.Equals(b.CommandParameter));

        internal string Texts() => string.Join("|", Window.GetVisualDescendants().OfType<TextBlock>().Select(t => t.Text));

        /// <summary>A left mouse click in the middle of the button whose CommandParameter is given.</summary>
        internal void Click(string parameter)
        {
            Button button = Button(parameter);
            Point centre = button.TranslatePoint(new Point(button.Bounds.Width / 2, button.Bounds.Height / 2), Window).Value;
            Window.MouseDown(centre, MouseButton.Left);
            Window.MouseUp(centre, MouseButton.Left);
            Dispatcher.UIThread.RunJobs();
        }

        /// <summary>Types into a text box one character at a time.</summary>
        internal void Type(TextBox box, string text)
        {
            box.Focus();
            foreach (char c in text)
            {
                Window.KeyTextInput(c.ToString());
                Dispatcher.UIThread.RunJobs();
            }
        }

        internal static void WaitFor(Func<bool> done)
        {
            var clock = Stopwatch.StartNew();
            while (!done() && clock.Elapsed < TimeSpan.FromSeconds(10))
            {
                Dispatcher.UIThread.RunJobs();
                Thread.Sleep(20);
            }
            Assert.True(done());
        }

        /// <summary>The line written to the console once the window has closed, or null.</summary>
        internal string ReturnLine
        {
            get
            {
                Dispatcher.UIThread.RunJobs();
                string line = output.ToString().Trim();
                return line == "" ? null : line;
            }
        }

        internal string Folder(bool Allusers) => Path.Combine(Environment.GetFolderPath(Allusers ?
            Environment.SpecialFolder.CommonApplicationData : Environment.SpecialFolder.ApplicationData), Company);

        public void Dispose()
        {
            if (Window != null && Window.IsVisible)
                Window.Close();
            Console.SetOut(console);
            foreach (bool Allusers in new[] { false, true })
            {
                if (Directory.Exists(Folder(Allusers)))
                    Directory.Delete(Folder(Allusers), true);
                else if (File.Exists(Folder(Allusers)))
                    File.Delete(Folder(Allusers));
            }
        }
    }
}
