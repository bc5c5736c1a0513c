/*
 * Runs an AnnouncerThread worker on its own thread and controls it from the caller's thread. Run
 * builds the worker from the stored config, options and endpoint name, starts it and raises
 * AnnouncerStarted. Stop asks the worker to shut down, waits for it and drops it. OnlineState and
 * Stop dereference the worker, so each needs a prior Run without an intervening Stop.
 */
namespace BraraVia.Announcer {
    using System;
    using System.ComponentModel;
    using System.Threading;

    internal class AnnouncerJob {
        private AnnouncerThread at;
        private Thread workerThread;
        private ConfigRecord BraraViaConfig;
        private GeneralOptionsRecord BraraViaOptionsRecord;
        private string endpointName;
        public event PropertyChangedEventHandler PropertyChanged;

        public AnnouncerJob(string EndPointName, ConfigRecord cnfg, GeneralOptionsRecord opts) {
            this.endpointName = EndPointName;
            this.BraraViaConfig = cnfg;
            this.BraraViaOptionsRecord = opts;
        }

        public bool OnlineState {
            get {
                return this.at.Online;
            }
        }

        /// <summary>
        /// Before Run, returns false because no thread exists. After Stop, the thread has been
        /// joined, so IsAlive is false as well.
        /// </summary>
        public bool IsRunning {
            get {
                if (this.workerThread == null) {
                    return false;
                }
                return this.workerThread.IsAlive;
            }
        }

        public void Run() {
            this.at = new AnnouncerThread();
            this.at.Config = this.BraraViaConfig;
            this.at.OptionsRecord = this.BraraViaOptionsRecord;
            this.at.EndPointName = this.endpointName;
            this.workerThread = new Thread(new ThreadStart(this.at.Run));
            this.workerThread.Start();
            this.workerThread.Name = "Announcer thread";
            ActionNotifier.Action(ActionNotifier.ActionType.AnnouncerStarted);
        }

        public void Stop() {
            this.at.RequestShutDown();
            // Blocks the caller until the worker's Run method returns.
            this.workerThread.Join();
            // Clearing the worker makes SetOnlineState return false until the next Run.
            this.at = null;
            ActionNotifier.Action(ActionNotifier.ActionType.AnnouncerStopped);
        }

        /// <summary>
        /// Returns false when no worker exists. Otherwise it sets the flag and calls ConnectNow so
        /// the worker acts on the new state.
        /// </summary>
        public bool SetOnlineState(bool OnlineState) {
            if (this.at == null) {
                return false;
            }
            this.at.Online = OnlineState;
            this.at.ConnectNow();
            return true;
        }

        private void NotifyPropertyChanged(string info) {
            if (this.PropertyChanged != null) {
                this.PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
    }
}
