/*
 * Keeps the list of live web sessions under one lock, together with a count of the streaming ones,
 * meaning video, push stream and chat sessions. Add and Remove update both and then raise
 * OnSessionCountChanged outside the lock, while NotifyTypeChange recounts from the list for a
 * session whose type has changed. The count feeds StreamLimitReached, chat text is broadcast to a
 * snapshot of the list, and StopAllSession stops and clears every session.
 */
using System;
using System.Collections.Generic;

namespace BraraVia.WebServices
{
    public class WebSessionTracker
    {
        private int _StreamingSessionLimit = 2;
        public object locker = new object();
        private int NextSessionID=0;  //This is used to uniquely id each new connection.
        private List<WebSession> WebSessions = new List<WebSession>();
        private int StreamSessionCount = 0;

        public List <WebSession> SessionList
        {
            get
            {
                List<WebSession> Result;
                lock (locker)
                {
                    // Returns a copy so callers can iterate without holding the lock while
                    // sessions are added or removed.
                    Result =  new List<WebSession>(WebSessions);
                }
                return Result;
            }
        }

        public int SessionLimit { get => _StreamingSessionLimit; set => _StreamingSessionLimit = value; }

        public delegate void  onSessionCountChangedHandler();
        public event onSessionCountChangedHandler OnSessionCountChanged;   // This represents any change to the number of sessions, active, inactive, external
                                                                           // from the perspective of the server.
        void NotifyOfSessionCountChange()
        {
            if (OnSessionCountChanged != null)
                OnSessionCountChanged();                  // hope that the listener is asking for update in the UI thread
        }




        public void Add(WebSession ws)
        {
            // IDs start at 1 and are assigned outside the lock.
            ws.SessionID = ++NextSessionID;
            lock (locker)   //not really necessary as the main listener loop is the one calling this.  Doesn't hurt anything thought.
            {
                WebSessions.Add(ws);
                if (ws.SessionType == WebSessionType.WebSocketVideo ||
                    ws.SessionType == WebSessionType.HttpPushstream ||
                    ws.SessionType == WebSessionType.WebSocketChat)
                {
                    StreamSessionCount++;
                }
            }
            NotifyOfSessionCountChange();
        }
        public void Remove(WebSession ws)
        {
            lock (locker)
            {
                WebSessions.Remove(ws);
                if (ws.SessionType == WebSessionType.WebSocketVideo ||
                    ws.SessionType == WebSessionType.HttpPushstream ||
                    ws.SessionType == WebSessionType.WebSocketChat)
                {
                    StreamSessionCount--;
                }
            }
            NotifyOfSessionCountChange();
        }

        public void SendChatMessage(string text)
        {
            // A copy taken under the lock, so sessions may come and go while the message is sent.
            foreach(WebSession b in SessionList)
            {
                if (b.SessionType == WebSessionType.WebSocketChat)
                {
                    // Every session of chat type is assumed to be a ChatServer; any other class
                    // with that type would make the cast throw.
                    ChatServer cs=(ChatServer) b;
                    cs.SendTextMessage(text);
                }
            }
        }

        internal void StopAllSession()
        {
            bool done = false;
            do
            {
                // If any StopSession throws, the pass restarts from the first session, so sessions
                // already stopped are stopped again; the loop repeats until one pass completes
                // without an exception.
                try
                {
                    // The lock is held while every session stops, so Add and Remove wait for the
                    // whole pass.
                    lock (locker)
                    {
                        foreach (WebSession w in WebSessions)
                        {
                            w.StopSession();
                        }
                        done = true;   // we got through the whole list
                        WebSessions.Clear();
                    }
                }
                catch (Exception)
                {
                    //don't care
                }
            } while (!done);
        }
    
        private void UpdateStreamingSessionCounter()
        {
            int cnt = 0;
            lock (locker)
            {
                foreach (WebSession b in WebSessions)
                {
                    if (b.SessionType == WebSessionType.WebSocketVideo ||
                        b.SessionType == WebSessionType.HttpPushstream ||
                        b.SessionType == WebSessionType.WebSocketChat)
                    {
                        cnt++;
                    }
                }
                // Recounting from the list replaces the running count, which Add and Remove based
                // on each session's type at that moment.
                StreamSessionCount = cnt;
            }
        }

        internal void NotifyTypeChange()
        {
            UpdateStreamingSessionCounter();
            NotifyOfSessionCountChange();
        }
        public bool StreamLimitReached
        {
            // Strictly greater: with the default limit 2, two streaming sessions are allowed and
            // the third makes this true.
            get { return StreamSessionCount > _StreamingSessionLimit; }
        }

        public int ActiveStreamSessions
        {
            get { return StreamSessionCount; }
        }
    }
}
