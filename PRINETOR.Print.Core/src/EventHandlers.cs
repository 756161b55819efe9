/*
 * Declares the delegate signatures used to report a connection state change, to carry a batch of
 * event messages, and to signal requests such as restart, shutdown, upgrade, print, printer upload
 * and config sync.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using PRINETOR.Print.Model;

namespace PRINETOR.Print.Core
{
    public delegate void StatusChangingHandler(ConnectionStateEnum oldState, ConnectionStateEnum newState);
    public delegate void RestartRequestHandler();
    public delegate void ShutdownRequestHandler();
    public delegate void UpgradeRequestHandler();
    public delegate void PrintRequestHandler();
    public delegate void EventLogsHandler(List<EventMessage> list);
    public delegate void UploadLocalPrintersRequestHandler();
    public delegate void SyncAgentConfigRequestHandler();
}
