/*
 * Fetches the API state record once, on a thread-pool task, and hands it to the caller. Start
 * launches the task. The task GETs api/ApiState as JSON, stores the parsed ApiState, sets a
 * lock-guarded flag and raises GotAnswerEventHandler. Callers then read GetState, GetResult or the
 * two version properties, which report 0 until a state has been stored.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using BraraVia.Announcer.Models;

namespace BraraVia.Announcer
{
    internal class ApiStateInfo
    {

        

        /// <summary>
        /// Returns 0 both before the request finishes and after it failed, so 0 cannot be told
        /// apart from a real version of 0.
        /// </summary>
        public int ApiVersion
        {
            get
            {
                if (_ApiState != null)
                    return _ApiState.Version;
                return 0;
            }
        }
        public int BraraViaVersion
        {
            get
            {
                if (_ApiState != null)
                    return _ApiState.CurrentBraraViaVersion;
                return 0;
            }
        }

        /// <summary>
        /// Raised from the background task, not from the thread that called Start, so a UI
        /// subscriber must marshal back to its own thread.
        /// </summary>
        public EventHandler GotAnswerEventHandler;
        ApiState _ApiState;
        System.Threading.Tasks.Task GetTask;

        private object myLock = new Object();

        public bool GetState()
        {
            bool b;  // must lock this since once being set by another thread (setting more tasks)
            lock (myLock)
            {
                b = _GotState;
            }
            return b;
        }
        void SetState(bool t)
        {
            lock (myLock)
            {
                _GotState = t;
            }
        }
        bool _GotState = false;

        /// <summary>
        /// Make asynchronous
        /// </summary>
        /// <param name="url"></param>
        public void Start(string url)
        {
            GetTask = System.Threading.Tasks.Task.Factory.StartNew(() => ApiStateAsyncTask(url));
        }

        private void ApiStateAsyncTask(string url)
        {

            try
            {

                Console.WriteLine("Getting API State Task started");

                using (HttpClient client = new HttpClient())
                {
                    client.BaseAddress = new Uri(url);
                    // Add an Accept header for JSON format.
                    client.DefaultRequestHeaders.Accept.Add(
                    new MediaTypeWithQualityHeaderValue("application/json"));
                    client.DefaultRequestHeaders.Add("user-agent", "BraraVia 2.0");

                    string req = "api/ApiState";
                    // Blocking on Result is acceptable here because the method already runs on a
                    // background task. The status code is not examined, so any reply body goes to
                    // the JSON reader.
                    using (HttpResponseMessage response = client.GetAsync(req).Result)
                        _ApiState = response.Content.ReadAsAsync<ApiState>().Result;
                }
            }
            catch (Exception)
            {
                Logger.Append(false, Logger.LogType.ANN, "Could not connect to API server");
                return;
            }

            // Reached only when no exception occurred. A failure above returns first, which leaves
            // the flag unchanged and raises no event.
            SetState((_ApiState != null));

            Console.WriteLine("Getting API State Task completing");

            NotifyThatWeAreDone();
        }
        
        /// <summary>
        /// raise event that we are done to whoever is listening.
        /// </summary>
        void NotifyThatWeAreDone()
        {
            if (GotAnswerEventHandler != null)
            {
                GotAnswerEventHandler(this, new EventArgs());
            }
        }

        public ApiState GetResult()
        {
            return _ApiState;
        }
    }
}
