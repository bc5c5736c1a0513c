/*
 * Runs one WebSocket chat participant. Connect performs the handshake, starts the background read
 * loop with OnMessage and onClose as callbacks, and records whether the stream limit was already
 * reached. Each incoming text is parsed as "command:argument", turned into an HTML line and
 * broadcast through the session tracker to every chat session, this one included. ChatIsActive is
 * polled to ping and detect the end, and StopSession closes and then waits for the read loop.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

namespace BraraVia.WebServices
{
    class ChatServer : WebSocketRequestHandler
    {
        Task RequestHandlerTask;
        private string _ChatName;
        private bool _StreamLimitExceeded;

        public string ChatName { get { return _ChatName; } }

        public ChatServer(HttpRequestContext Request, HttpResponseContext Response)
            : base(WebSessionType.WebSocketChat, Request, Response)
        {
        }
        public override void StopSession()
        {
            close();
            Quit();
        }
        internal void Connect()
        {
            if (Connect(WebSessionType.WebSocketChat))
            {
                RequestHandlerTask = HandleRequests(OnMessage,onClose);
                // Read once at connect time, so a session over the limit still has its first
                // message broadcast before OnMessage closes it.
                _StreamLimitExceeded = StreamLimitReached;
            }
        }


        private String stripHTML(string message)
        {
            string s="";

            for(int i=0;i<message.Length ;i++)
            {
                switch(message[i])
                {
                    case '<':
                        s+="&lt";
                        break;
                    case '>':
                        s+="&gt";
                        break;
                    default:
                        s+=message[i];
                        break;
                }
            }
            return s;
        }

        private String interpretMessage(string text)
        {
            // Splitting into at most two parts keeps colons inside the argument, so "text:a:b"
            // gives "text" and "a:b".
            String[] s=text.Split(new char[] { ':' }, 2);

            if(s.Length!=2)
                return("Bad Message Format");

            switch(s[0])
            {
                case "joined" :
                    // The raw name is stored and escaped only when printed, so once '<' and '>'
                    // are escaped the printed name can be longer than ten characters.
                    _ChatName=s[1];
                    if(_ChatName.Length > 10)
                    {
                        _ChatName=_ChatName.Substring(0,10);
                    }
                    NotifyChange();
                    return("(<b>"+stripHTML(_ChatName)+"</b> joined the chat)");
                case "text" : 
                    // A text sent before any join is shown with an empty name.
                    return ("(<b>"+stripHTML(this._ChatName ?? "")+"</b>) " + stripHTML(s[1]));
            }
                return("Bad Message Command");
        }
        internal void OnMessage(string text)
        {
            string temp = interpretMessage(text);

            BraraViaMain.WebSessions.SendChatMessage(temp);
            if (_StreamLimitExceeded)
            {
                temp = "(Stream limit exceeded)";
                SendTextMessage(temp);
                close();
                Logger.Append(false, Logger.LogType.HHTP, "Stream limit reached.");
            }
                
        }

        internal bool ChatIsActive()
        {
            bool Keep = KeepAlive();
            if (Keep == false)
            {
                // Only after the connection has ended does this block until the read loop returns.
                if (RequestHandlerTask != null)
                {
                    RequestHandlerTask.Wait();
                }
            }
            return Keep;
         }

        internal void onClose()
        {
            BraraViaMain.WebSessions.SendChatMessage("(<b>"+stripHTML(this._ChatName ?? "")+"</b> left the chat.)" );
        }

        void Quit()
        {
            if (RequestHandlerTask != null)
                RequestHandlerTask.Wait();
        }
    }
}
