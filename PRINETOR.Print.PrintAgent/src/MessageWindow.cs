using System;
using System.Diagnostics;
using System.Windows.Forms;
using PRINETOR.Print.MutexManager;

namespace PRINETOR.Print.PrintAgent
{
    /// <summary>
    /// Hidden native window that listens for WM_SHOWFIRSTINSTANCE messages
    /// to show the main window when a second instance is launched
    /// </summary>
    internal class MessageWindow : NativeWindow, IDisposable
    {
        private CustomApplicationContext context;

        public MessageWindow(CustomApplicationContext context)
        {
            this.context = context;
            
            // Create a hidden window
            CreateParams cp = new CreateParams
            {
                Caption = "PrintAgentMessageWindow",
                X = 0,
                Y = 0,
                Width = 0,
                Height = 0,
                Style = unchecked((int)0x80000000), // WS_POPUP
                ExStyle = 0x00000080 // WS_EX_TOOLWINDOW - hide from taskbar
            };
            
            base.CreateHandle(cp);
            Trace.Write($"MessageWindow NativeWindow created. Handle: {base.Handle}");
        }

        protected override void WndProc(ref Message m)
        {
            // Log all custom messages so we can see if broadcast is arriving
            if (m.Msg >= 0xC000) // RegisterWindowMessage values are >= 0xC000
            {
                Trace.Write($"MessageWindow received message ID: {m.Msg} (expected: {SingleInstance.WM_SHOWFIRSTINSTANCE})");
            }

            // Listen for the WM_SHOWFIRSTINSTANCE broadcast from a second instance
            if (m.Msg == SingleInstance.WM_SHOWFIRSTINSTANCE)
            {
                Trace.Write("✓ MessageWindow received WM_SHOWFIRSTINSTANCE! Calling ShowMainForm()");
                // Exceptions are caught here so that a failure cannot break the window procedure.
                try
                {
                    context.ShowMainForm();
                    Trace.Write("ShowMainForm() completed successfully");
                }
                catch (Exception ex)
                {
                    Trace.Write("Error in MessageWindow.WndProc: " + ex.Message + "\n" + ex.StackTrace);
                }
            }

            // Every message is still passed on for default handling, including the one handled
            // above.
            base.WndProc(ref m);
        }

        public void Dispose()
        {
            if (base.Handle != IntPtr.Zero)
            {
                base.DestroyHandle();
            }
        }
    }
}
