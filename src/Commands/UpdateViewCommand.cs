/*
 * Routes button commands from the views to the static HandleUserEvents of the view model whose
 * view name appears in the command parameter string. Views bind their buttons to one instance with
 * a parameter such as "StatusViewOk", and CanExecute turns off any button whose parameter is null
 * or empty.
 */
using BelviTor.ViewModels;
using System;
using System.Windows.Input;

namespace BelviTor.Commands
{
    class UpdateViewCommand : ICommand
    {
        private MainWindowViewModel viewModel;
        internal UpdateViewCommand(MainWindowViewModel viewModel)
        {
            this.viewModel = viewModel;
        }
        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// A null parameter, or one whose text is empty, makes the command unavailable, so Execute
        /// normally sees a non-empty string.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            if(parameter == null || parameter.ToString()==null || parameter.ToString() == "")
                return false;
            return true;
        }

        /// <summary>
        /// Common function for all Command button for all VM calssess
        /// </summary>
        /// <param name="parameter"></param>
        public void Execute(object parameter)
        {
            if (parameter.ToString().Contains("MainView"))
                MainWindowViewModel.HandleUserEvents(parameter.ToString());
            if (parameter.ToString().Contains("DemoView"))
                DemoViewModel.HandleUserEvents(parameter.ToString());
            if (parameter.ToString().Contains("RegistrationView"))
                RegistrationViewModel.HandleUserEvents(parameter.ToString());
            if (parameter.ToString().Contains("ProductActivationView"))
                ProductActivationViewModel.HandleUserEvents(parameter.ToString());
            if (parameter.ToString().Contains("StatusView"))
                StatusViewModel.HandleUserEvents(parameter.ToString());
            if (parameter.ToString().Contains("ManualActivationView"))
                ManualActivationViewModel.HandleUserEvents(parameter.ToString());

        }
    }
}
