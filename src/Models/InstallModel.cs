/*
 * Bindable pair of a flag and a folder path. Each setter raises PropertyChanged with the
 * property's name, supplied by CallerMemberName, and does no equality check.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace CSSourceLauncher.Models
{
    public class InstallModel : INotifyPropertyChanged
    {
        private bool _selectAssembling = false;
        /// <summary>
        /// Folder starts as an empty string rather than null, so bindings see an empty path until
        /// one is set.
        /// </summary>
        private string _folder = "";

        public event PropertyChangedEventHandler? PropertyChanged;

        public bool SelectAssembling
        {
            get => _selectAssembling;
            set
            {
                _selectAssembling = value;
                OnPropertyChanged();
            }
        }

        public string Folder
        {
            get => _folder;
            set
            {
                _folder = value;
                OnPropertyChanged();
            }
        }

        private void OnPropertyChanged([CallerMemberName] string prop = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(prop));
        }
    }
}
