/*
 * Holds bindable visibility and enabled state for a button, raising PropertyChanged on every
 * assignment, even when the value is unchanged.
 */
using System.Windows;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace CSSourceLauncher.Models
{
    public class ButtonDisplayModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Starts collapsed and enabled, so the button takes no layout space until a caller sets
        /// Visibility.
        /// </summary>
        private Visibility _visibility = Visibility.Collapsed;
        private bool _enabled = true;

        public event PropertyChangedEventHandler? PropertyChanged;

        public Visibility Visibility
        {
            get => _visibility;
            set
            {
                _visibility = value;
                OnPropertyChanged();
            }
        }

        public bool Enabled
        {
            get => _enabled;
            set
            {
                _enabled = value;
                OnPropertyChanged();
            }
        }

        private void OnPropertyChanged([CallerMemberName] string prop = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(prop));
        }
    }
}
