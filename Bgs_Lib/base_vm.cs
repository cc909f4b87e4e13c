using System.ComponentModel;

namespace Bgs_Lib
{
    /// <summary>
    /// base of the view models: property change notification and the message the dialog shows
    /// </summary>
    public class base_vm : INotifyPropertyChanged
    {
        private string message;

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        public string Message
        {
            get
            {
                return this.message;
            }
            set
            {
                this.message = value;
                OnPropertyChanged(nameof(Message));
            }
        }

        /// <summary>
        /// shows msg in Message and logs it with its outcome
        /// </summary>
        public void Log_Message(string msg, bool is_success)
        {
            Message = msg;
            new Log_Handler().log_msg(string.Format("{0} : {1}", is_success ? "success" : "failure", msg));
        }
    }
}
