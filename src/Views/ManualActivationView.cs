/*
 * Avalonia user control whose content is loaded from its matching XAML during construction.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace BelviTor.Views
{
    public class ManualActivationView : UserControl
    {
        public ManualActivationView()
        {
            // Loads the XAML first, so the content exists once construction finishes.
            this.InitializeComponent();
        }

        private void InitializeComponent()
        {
            AvaloniaXamlLoader.Load(this);
        }
    }
}
