using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace PRINETOR.Print.MutexManager
{
    /// <summary>
    /// Keeps the agent to one instance a session: a named mutex held while it runs, and a window
    /// message registered by name, which a second start broadcasts to ask the first to show itself.
    /// </summary>
    public static class SingleInstance
    {
        private static readonly string Name = typeof(SingleInstance).Assembly.GetName().Name + "-SingleInstance";
        public static readonly int WM_SHOWFIRSTINSTANCE = RegisterWindowMessage("WM_SHOWFIRSTINSTANCE|" + Name);
        private static Mutex mutex;

        /// <summary>
        /// True when this is the only instance, which then holds the mutex until Stop.
        /// </summary>
        public static bool Start()
        {
            mutex = new Mutex(true, @"Local\" + Name, out bool createdNew);
            return createdNew;
        }

        public static void ShowFirstInstance()
        {
            PostMessage((IntPtr)HWND_BROADCAST, WM_SHOWFIRSTINSTANCE, IntPtr.Zero, IntPtr.Zero);
        }

        /// <summary>
        /// Releases the mutex that Start made; without Start (a /debug run) there is none.
        /// </summary>
        public static void Stop()
        {
            mutex?.ReleaseMutex();
        }

        private const int HWND_BROADCAST = 0xffff;

        [DllImport("user32", CharSet = CharSet.Unicode)]
        private static extern int RegisterWindowMessage(string message);

        [DllImport("user32")]
        private static extern bool PostMessage(IntPtr hwnd, int msg, IntPtr wparam, IntPtr lparam);
    }
}
