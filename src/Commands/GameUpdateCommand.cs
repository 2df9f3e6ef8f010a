/*
 * Updates the currently loaded assembling on a background task, with Started raised before the
 * update and Ended after it. When no assembling is loaded, it returns at once without raising
 * either event.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using CSSourceLauncher.Services.Assemblies;

namespace CSSourceLauncher.Commands
{
    public class GameUpdateCommand : ICommand
    {
        public event Action? Started;
        public event Action? Ended;

        public event EventHandler? CanExecuteChanged;

        private readonly AssembliesService _assembliesService;

        public bool CanExecute(object? parameter)
        {
            return true;
        }

        public GameUpdateCommand(AssembliesService assembliesService)
        {
            _assembliesService = assembliesService;
        }

        public void Execute(object? parameter)
        {
            if (_assembliesService.CurrentAssembling == null)
            {
                return;
            }

            // Both events are raised on the thread-pool thread, not the thread that called
            // Execute.
            _ = Task.Run(async () => 
            {
                Started?.Invoke();
                await _assembliesService.CurrentAssembling.Update();
                // Ended is raised only after Update has completed.
                Ended?.Invoke();
            });
        }
    }
}
