/*
 * Loads the window from XAML, gives it a view model built from the command-line arguments and
 * attaches that view model's open and close handlers. The window and two buttons are kept in
 * static fields, so the static helpers only work once a MainWindow has been constructed.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using BelviTor.ViewModels;

namespace BelviTor.Views
{
    public class MainWindow : Window
    {
        public static Button DemoverName;
        public static Button RegistrationName;
        public static Window MnWindow;
        public MainWindow()
        {
            InitializeComponent();
            // FindControl looks up the XAML x:Name "MnWindow", which is this window itself, so
            // MnWindow refers to the most recently constructed MainWindow.
            MnWindow = this.FindControl<Window>("MnWindow");
            var Arguments = System.Environment.GetCommandLineArgs();
            // GetCommandLineArgs includes the program path as its first element.
            this.DataContext = new MainWindowViewModel(Arguments);
            this.Closing += MainWindowViewModel.OnWindowClosing;
            this.Opened += MainWindowViewModel.WindowOpened;
            DemoverName = this.FindControl<Button>("DemoverName");
            RegistrationName = this.FindControl<Button>("RegistrationName");
        }

        private void InitializeComponent()
        {
            AvaloniaXamlLoader.Load(this);
        }

        internal static void CloseMainWindow()
        {
            MnWindow.Close();
        }

        /// <summary>
        /// Both buttons always receive the same enabled state.
        /// </summary>
        internal static void EnableButtons(bool Isenabled)
        {
            DemoverName.IsEnabled = Isenabled;
            RegistrationName.IsEnabled = Isenabled;
        }
    }

}
