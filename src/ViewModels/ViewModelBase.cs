/*
 * Base for the view models. It gives each one a bindable UpdateViewCommand and a PropertyChanged
 * event, and it shares the main window view model and the product registration state across all of
 * them through static fields.
 */
using BelviTor.Backend;
using BelviTor.Commands;
using System.ComponentModel;
using System.Windows.Input;

namespace BelviTor.ViewModels
{
    public class ViewModelBase : INotifyPropertyChanged
    {
        public ICommand UpdateViewCommand { get; set; }
        /// <summary>
        /// Static and set outside these classes; view models use it to change the main window's
        /// current content.
        /// </summary>
        public static MainWindowViewModel MainWindowViewModelobj;
        public enum RegistartionState /// Product registration state
        {
            UnRegistered = 0,
            NotActivated = 1,
            Activated = 2,
        }
        public static RegistartionState ProductRegistartionState;

        /// <summary>
        /// Property changed event handler to update GUI
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raising with the property's name lets bound controls reread that one property.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

}
