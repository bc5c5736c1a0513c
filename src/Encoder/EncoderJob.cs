/*
 * Runs one encoding session on its own thread: Init stores the output file and camera, Run
 * prepares an EncoderThread and starts it only if setup succeeds, and Stop asks it to finish and
 * waits for the thread to end.
 */
using System.Text;
using System.Threading;

namespace BraraVia.Encoder
{
    class EncoderJob
    {
        EncoderThread st;

        string _outfileName;
        WDMCamControlBase _Cam;
        //threading
        Thread workerThread;

        public bool IsRunning
        {
            get
            {
                if (this.workerThread == null)
                    return false;

                return this.workerThread.IsAlive;
            }
        }

        public  void Init(string sOutFileName,WDMCamControlBase Camera)
        {
            _outfileName = sOutFileName;
            _Cam = Camera;
        }

        /// <summary>
        /// Returns false and starts no thread if the encoder cannot open the output. Stop expects
        /// Run to have returned true, because it uses both the encoder and the thread.
        /// </summary>
        public  bool Run()
        {
            st = new EncoderThread();
            
            //init
            if (st.InitEncoder(_outfileName,_Cam))
            {
                //start worker thread
                workerThread = new Thread(st.Run);
                workerThread.Name = "Encoder Job";
                workerThread.Start();
                return true;
            }
            return false;
        }

        internal  void Stop()
        {
            this.st.RequestShutDown();
            // Join blocks until Run on the worker has disposed the timer and finished the file.
            this.workerThread.Join();
            st = null ;
        }
    }
}
