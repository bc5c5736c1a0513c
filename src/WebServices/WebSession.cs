/*
 * Holds one web client connection's request and response contexts, start time, session type and a
 * stop flag. The instance joins the shared BraraViaMain.WebSessions collection when constructed,
 * and it reads the stream limit from that collection and sends type-change notices to it.
 * StopSession only raises the flag; ending the work is left to code that reads
 * StopSessionRequested.
 */
using System;
using System.Collections.Generic;

namespace BraraVia.WebServices
{
     /// <summary>
     /// Base for one viewer connection; every instance registers itself in BraraViaMain.WebSessions
     /// on construction and is removed only by QuitSession.
     /// </summary>
     public abstract class WebSession
    {
        bool _bStopSessionRequested;
        WebSessionType _SessionType;
        protected HttpRequestContext _request;
        protected HttpResponseContext _response;
        private int _SessionID;
        private DateTime _TimeStarted;

        public WebSession(WebSessionType Type, HttpRequestContext Request, HttpResponseContext Response)
        {
            _request = Request;
            _response = Response;
            _SessionType = Type;
            _TimeStarted = System.DateTime.Now;
            // Registration runs in the base constructor, before any derived constructor body, so
            // the collection can see the object before its derived fields are set.
            BraraViaMain.WebSessions.Add(this);
        }

        public int SessionID
        {
            get { return _SessionID; }
            set { _SessionID = value; }
        }

        public string ClientIP
        {
            get { return _request.RemoteEndPoint.Address.ToString(); }
        }

        public DateTime StartTime
        {
            get { return _TimeStarted; }
        }

        public WebSessionType SessionType
        {
            get { return _SessionType; }
            // Every assignment notifies the collection, even when the type is unchanged.
            set { _SessionType = value; NotifyChange(); }
        }

        public bool StreamLimitReached
        {
            get { return BraraViaMain.WebSessions.StreamLimitReached; }
        } 

        public bool StopSessionRequested
        {
            get { return _bStopSessionRequested; }
            set { _bStopSessionRequested = value; }
        }

        public void NotifyChange()
        {
            BraraViaMain.WebSessions.NotifyTypeChange();
        }

        public void QuitSession()
        {
            BraraViaMain.WebSessions.Remove(this);
        }

        public virtual void StopSession() 
        {
            _bStopSessionRequested = true;
        }
    }
}
