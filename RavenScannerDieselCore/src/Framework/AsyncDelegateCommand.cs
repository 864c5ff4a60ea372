/*
 * Wraps task-returning delegates as an ICommand for bindings. The parameterless constructor and
 * the generic subclass both adapt their delegates to the object-parameter form kept by the
 * protected constructor. Execute awaits that delegate under a busy flag. CanExecuteChanged is
 * raised only when RaiseCanExecuteChanged is called.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Raven.ScannerDiesel.Core
{
    /// <summary>
    /// Comando que executa uma tarefa; enquanto ela roda, novas execuções são ignoradas e os
    /// erros vão para <see cref="Aplicativo.NotificarErro(Exception)"/>.
    /// </summary>
    public class AsyncDelegateCommand : ICommand
    {
        private readonly Func<object, Task> execute;
        private readonly Func<object, bool> canExecute;
        /// <summary>
        /// Set while a run is being awaited; a second Execute during that time returns at once
        /// without running.
        /// </summary>
        private bool executando;

        public event EventHandler CanExecuteChanged;

        public AsyncDelegateCommand(Func<Task> Execute, Func<bool> CanExecute = null)
            : this(p => Execute(), CanExecute == null ? (Func<object, bool>)null : p => CanExecute())
        {
        }

        protected AsyncDelegateCommand(Func<object, Task> Execute, Func<object, bool> CanExecute)
        {
            execute = Execute;
            canExecute = CanExecute;
        }

        public bool CanExecute(object parameter)
        {
            // No predicate means the command can always run; the busy flag is not consulted, so a
            // running command still reports true.
            return canExecute == null || canExecute(parameter);
        }

        /// <summary>
        /// async void because ICommand.Execute returns void; exceptions are caught inside so none
        /// leave the method.
        /// </summary>
        public async void Execute(object parameter)
        {
            if (executando)
                return;
            executando = true;
            try
            {
                await execute(parameter);
            }
            catch (Exception e)
            {
                Aplicativo.Instance?.NotificarErro(e);
            }
            finally
            {
                // Cleared in finally so the command can run again after either success or failure.
                executando = false;
            }
        }

        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public class AsyncDelegateCommand<T> : AsyncDelegateCommand
    {
        public AsyncDelegateCommand(Func<T, Task> Execute, Func<T, bool> CanExecute = null)
            : base(p => Execute(Converter(p)), CanExecute == null ? (Func<object, bool>)null : p => CanExecute(Converter(p)))
        {
        }

        private static T Converter(object parameter)
        {
            // A null parameter becomes default(T), for example 0 for int; any other value must
            // already be a T, or the cast throws InvalidCastException.
            return parameter == null ? default(T) : (T)parameter;
        }
    }
}
