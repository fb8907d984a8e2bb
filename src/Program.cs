using Avalonia;
using System;

namespace BelviTor
{
    class Program
    {
        /// <summary>
        /// Starts the dialog; MainWindow reads the switches from the command line itself.
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            BuildAvaloniaApp().StartWithClassicDesktopLifetime(args);
        }

        public static AppBuilder BuildAvaloniaApp()
        {
            return AppBuilder.Configure<App>().UsePlatformDetect();
        }
    }
}
