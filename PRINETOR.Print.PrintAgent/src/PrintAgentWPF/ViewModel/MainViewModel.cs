using PRINETOR.Print.Core;
using PRINETOR.Print.Core.Proxy;

namespace PRINETOR.Print.PrintAgentWPF.ViewModel
{
    /// <summary>
    /// The main window: registration while the agent is not registered, then the connection state,
    /// the agent's printers and Exit.
    /// </summary>
    public class MainViewModel : ViewModelBase
    {
        public delegate void RestartRequestHandler();
        public delegate void ShutdownRequestHandler();
        public event RestartRequestHandler OnRestartRequested;
        public event ShutdownRequestHandler OnShutdownRequested;

        private string connectionState = PrintConnection.CurrentConnectionState;
        private string message;

        public SiteViewModel Site { get; } = new SiteViewModel();
        public PrinterViewModel Printer { get; } = new PrinterViewModel();

        public bool IsRegistered => Settings.IsRegistered;
        public bool IsUnregistered => !Settings.IsRegistered;
        public string Username { get; set; } = Settings.UserName;

        public string ConnectionState
        {
            get => connectionState;
            set { connectionState = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// The server's answer to the last registration.
        /// </summary>
        public string Message
        {
            get => message;
            set { message = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Registers the agent; on success the host restarts, which starts the live link.
        /// </summary>
        public void Register(string password, string passphrase)
        {
            var (isAuthenticated, answer) = new ServerProxy("").ValidateUser(Username, password, passphrase);
            Message = answer;
            if (isAuthenticated)
                OnRestartRequested?.Invoke();
        }

        public void Exit()
        {
            OnShutdownRequested?.Invoke();
        }
    }
}
