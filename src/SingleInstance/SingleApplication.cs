using System.IO;
using System.Windows.Forms;

namespace NetSnap.SingleInstance
{
    /// <summary>
    /// Runs the main form unless another instance of the program already runs.
    /// </summary>
    public static class SingleApplication
    {
        /// <summary>
        /// Runs the form as Application.Run does; returns at once when another instance holds the
        /// lock on the instance file in the temp folder (a lock every platform shares between
        /// processes, where Mono keeps a named mutex to one process).
        /// </summary>
        public static void Run(Form mainForm)
        {
            string lockName = Path.Combine(Path.GetTempPath(), "BraraVia.instance");
            using (FileStream instance = new FileStream(lockName, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite))
            {
                try
                {
                    instance.Lock(0, 1);
                }
                catch (IOException)
                {
                    return;
                }
                Application.Run(mainForm);
            }
        }
    }
}
