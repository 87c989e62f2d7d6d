/*
 * Wraps an action and an optional test as an ICommand for WPF bindings. When no test is given, the
 * command can always run.
 */
namespace TeltaTro.RasterEngine.UI.Helpers
{
    using System;
    using System.Windows.Input;

    /// <summary>
    /// A command over the caller's delegates.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action<object> _execute;
        private readonly Predicate<object> _canExecute;

        public RelayCommand(Action<object> execute, Predicate<object> canExecute = null)
        {
            // Throwing here means a command never exists without an action.
            if (execute == null)
            {
                throw new ArgumentNullException("execute");
            }
            _execute = execute;
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute(parameter);
        }

        public void Execute(object parameter)
        {
            // The test is not checked here; command sources such as buttons call CanExecute before
            // Execute.
            _execute(parameter);
        }
    }
}
