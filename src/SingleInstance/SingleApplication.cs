using System.Threading;
using System.Windows.Forms;

namespace NetSnap.SingleInstance
{
    /// <summary>
    /// Runs the main form unless another instance of the program already runs.
    /// </summary>
    public static class SingleApplication
    {
        private const string MutexName = "Local\\BraraVia.SingleInstance";

        /// <summary>
        /// Runs the form as Application.Run does; returns at once when another instance holds the
        /// named mutex.
        /// </summary>
        public static void Run(Form mainForm)
        {
            bool createdNew;
            using (Mutex mutex = new Mutex(true, MutexName, out createdNew))
            {
                if (!createdNew)
                    return;
                Application.Run(mainForm);
                mutex.ReleaseMutex();
            }
        }
    }
}
