using PRINETOR.Print.Core;

namespace PRINETOR.Print.PrintAgentWPF.ViewModel
{
    /// <summary>
    /// The agent's site and its link to the print server.
    /// </summary>
    public class SiteViewModel : ViewModelBase
    {
        private bool reconnectVisible = PrintConnection.CurrentConnectionState != "Connected";

        public string SiteName => Settings.Agent?.SiteName;

        public bool ReconnectVisible
        {
            get => reconnectVisible;
            set { reconnectVisible = value; OnPropertyChanged(); }
        }

        public void Reconnect()
        {
            PrintConnection.Reconnect(force: true);
        }
    }
}
