/*
 * Bindable progress snapshot made of received and total object counts, received and total byte
 * counts, and two display strings. The numbers and strings are independent fields: setting a count
 * does not update ObjectsString or BytesString, so whoever reports progress must set the strings
 * as well. Each setter raises PropertyChanged unconditionally.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace CSSourceLauncher.Models
{
    public class StatusModel : INotifyPropertyChanged
    {
        private int _receivedObjects;
        private int _totalObjects;
        /// <summary>
        /// Byte counts are long because totals can go past int's limit of about 2.1 billion bytes.
        /// </summary>
        private long _receivedBytes;
        private long _totalBytes;
        /// <summary>
        /// The display strings start empty rather than null.
        /// </summary>
        private string _objectsString = "";
        private string _bytesString = "";

        public event PropertyChangedEventHandler? PropertyChanged;

        public int ReceivedObjects
        {
            get => _receivedObjects;
            set
            {
                _receivedObjects = value;
                OnPropertyChanged();
            }
        }

        public int TotalObjects
        {
            get => _totalObjects;
            set
            {
                _totalObjects = value;
                OnPropertyChanged();
            }
        }

        public long ReceivedBytes
        {
            get => _receivedBytes;
            set
            {
                _receivedBytes = value;
                OnPropertyChanged();
            }
        }

        public long TotalBytes
        {
            get => _totalBytes;
            set
            {
                _totalBytes = value;
                OnPropertyChanged();
            }
        }

        public string ObjectsString
        {
            get => _objectsString;
            set
            {
                _objectsString = value;
                OnPropertyChanged();
            }
        }

        public string BytesString
        {
            get => _bytesString;
            set
            {
                _bytesString = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// CallerMemberName supplies the calling property's name, so the setters pass no argument.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName] string prop = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(prop));
        }
    }
}
