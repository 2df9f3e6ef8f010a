/*
 * A name and clan tag pair that notifies bindings on every assignment, with no equality check or
 * validation.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace CSSourceLauncher.Models
{
    public class PlayerInfoModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Both start as empty strings, so readers get null only if a caller assigns it.
        /// </summary>
        private string _playerName = string.Empty;
        private string _playerClanTag = string.Empty;

        public event PropertyChangedEventHandler? PropertyChanged;

        public string Name
        {
            get => _playerName;
            set
            {
                _playerName = value;
                OnPropertyChanged();
            }
        }

        public string ClanTag
        {
            get => _playerClanTag;
            set
            {
                _playerClanTag = value;
                OnPropertyChanged();
            }
        }

        private void OnPropertyChanged([CallerMemberName] string prop = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(prop));
        }
    }
}
