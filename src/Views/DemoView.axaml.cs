using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace BelviTor.Views
{
    /// <summary>
    /// Code-behind for the demo screen; data comes from bindings to the DataContext.
    /// </summary>
    public class DemoView : UserControl
    {
        public DemoView()
        {
            this.InitializeComponent();
        }

        private void InitializeComponent()
        {
            AvaloniaXamlLoader.Load(this);
        }
    }
}
