/*
 * Bindable holder for a single launch line string that starts empty and raises PropertyChanged on
 * each assignment, whether or not the value changed.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace CSSourceLauncher.Models
{
    public class StartupModel : INotifyPropertyChanged
    {
        private string _launchLine = string.Empty;

        public event PropertyChangedEventHandler? PropertyChanged;

        public string LaunchLine
        {
            get => _launchLine;
            set
            {
                _launchLine = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// CallerMemberName fills in LaunchLine as the property name.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName] string prop = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(prop));
        }
    }
}
