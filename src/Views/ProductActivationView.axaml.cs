/*
 * Avalonia user control whose content comes entirely from XAML markup loaded when it is
 * constructed.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace BelviTor.Views
{
    public class ProductActivationView : UserControl
    {
        public ProductActivationView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Without this load the control has no content.
        /// </summary>
        private void InitializeComponent()
        {
            AvaloniaXamlLoader.Load(this);
        }
    }
}
