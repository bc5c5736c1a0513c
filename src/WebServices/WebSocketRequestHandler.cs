/*
 * Implements the server side of the WebSocket protocol for the sessions built on it. Connect
 * answers the upgrade request with the handshake headers or a 400 error; HandleRequests then reads
 * client frames in a loop, unmasks them and hands text to the message callback, and a close frame
 * from the client is echoed and ends the loop. Outgoing text, binary, ping and close frames are
 * built unmasked by SendFrameData. Derived classes poll KeepAlive, which pings at the configured
 * interval and reports false once a close has been sent or the connection has dropped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Security.Cryptography;
using System.IO;

namespace BraraVia.WebServices
{
    class WebSocketRequestHandler : WebSession
    {
        const string PingMessage = "Hey World";
        
        private bool _bConnected = false;
        private bool _closeSent = false;
        private DateTime LastPingSentTime = DateTime.Now;
        /// <summary>
        /// Seconds between pings sent by KeepAlive.
        /// </summary>
        private int _KeepAliveInterval = 30;
        private onMessageTxtMessageDelegate _OnMessage;
        private onCloseSessionRequestDelegate _OnClose;


        public delegate void onMessageTxtMessageDelegate(string message);
        public delegate void onCloseSessionRequestDelegate();

        public WebSocketRequestHandler(WebSessionType Type ,HttpRequestContext Request, HttpResponseContext Response)
            :base(Type,Request,Response)
        {
        }

        public bool Connected { get { return _bConnected; } }
        public int KeepAliveInterval { get => _KeepAliveInterval; set => _KeepAliveInterval = value; }

        public void SendTextMessage(string text)
        {
             byte[] data = Encoding.UTF8.GetBytes(text);
             SendFrameData(data, data.Length, FrameType.Text);
        }

        private byte[] KeyResult(string key)
        {
            int Spaces = key.Count(x => x == ' ');
            // get numbers from string
            string keyNumber = new string(key.Where(Char.IsDigit).ToArray());
            // convert to numbers
            int keyValue = (Int32)((Int64.Parse(keyNumber))/Spaces);
            byte[] result = BitConverter.GetBytes(keyValue);

            if (BitConverter.IsLittleEndian)
                Array.Reverse(result);

            return result;
        }


        private void SendErrorStatus()
        {
            byte[] t = Encoding.UTF8.GetBytes("Modern Browser Required\r\n");
            _response.StatusCode = 400;
            _response.StatusDescription = "Unsupported Request";
            _response.OutputStream.Write(t, 0, t.Length);
        }

        private bool HandleHandShake()
        {
            string clientKey = _request.Headers["Sec-WebSocket-Key"];
            // The accept value is the Base64 SHA-1 hash of the client key followed by the fixed
            // suffix the WebSocket handshake defines.
            string ResponseStr = Convert.ToBase64String(SHA1.Create().ComputeHash(Encoding.UTF8.GetBytes(clientKey + "258EAFA5-E914-47DA-95CA-C5AB0DC85B11")));
            _response.StatusCode = 101;
            _response.StatusDescription = "Switching Protocols";
            _response.Headers.Remove("Connection");
            _response.Headers.Add("Connection", "Upgrade");
            _response.Headers.Add("Upgrade", "websocket");
            _response.Headers.Add("Sec-WebSocket-Accept", ResponseStr);
            _response.Headers.Add("Cache-control", "private");
            return true;
        }

        internal bool Connect(WebSessionType t)
        {
            string version = _request.Headers["Sec-WebSocket-Version"];  // get the web socket version 

            // A missing version header is taken to mean the client cannot speak WebSocket, and the
            // response becomes a 400 with a plain message.
            if (version == null)
            {
                // we don't support the WebSocket format
                SendErrorStatus();
                return false;
            }

            HandleHandShake();
            _bConnected = true;
            // Flushed before the read loop and any outgoing frames start.
            _response.OutputStream.Flush();
            return true;
        }


        internal async Task HandleRequests(onMessageTxtMessageDelegate del, onCloseSessionRequestDelegate onCloseHandler)
        {
            // Reads up to 100 bytes per call; frames larger than that are assembled in pending
            // across reads.
            byte[] buffer = new byte[100];
            byte[] pending = new byte[0];   // bytes read but not yet parsed as whole frames
            int bytesread;
            int used;

            _OnMessage = del;
            _OnClose = onCloseHandler;

            while (_bConnected)
            {
                // Waits for a message
                try
                {
                    bytesread = await _request.InputStream.ReadAsync(buffer, 0, 100);
                }
                catch
                {
                    // A failed read is treated the same as the client closing the connection.
                    bytesread = 0;
                }
                if (bytesread == 0)
                {
                    // This means that the connection was closed
                    break;
                }
                // A frame may span several reads, and one read may hold several frames.
                pending = pending.Concat(buffer.Take(bytesread)).ToArray();
                // Drains every complete frame at the front of pending; a partial frame stays there
                // until more bytes arrive.
                while ((used = processRequest(pending, pending.Length)) > 0)
                    pending = pending.Skip(used).ToArray();
                // StopSessionRequested is only checked after a read returns, so a quiet client
                // delays this stop until it sends something.
                if (StopSessionRequested)
                {
                    close();
                    break;
                }
            };
        }

        /// <summary>
        /// Handles the first whole frame in data and returns its length, or 0 while the frame is
        /// not complete.
        /// </summary>
        private int processRequest(byte[] data, int numDataBytes)
        {
            // Parse InPayload
            //
            if (numDataBytes < 2) return 0;
            bool isFinalFrame = ((data[0] & 0x80)!=0);
            int fh = (int)(data[0] & 0x70);

            FrameType clientFrameType = (FrameType)(data[0] & 0x0f);  // 8 = close request, 1 = text frame, 2 = binary frame

            bool isMasked = ((data[1] & 0x80) > 0);
            // Lengths 0 to 125 are the payload size itself; 126 and 127 mean a 2-byte or 8-byte
            // length follows.
            int PayLoadLen = (data[1] & 0x7F);

            int LenHeaderBytes = 2;
            int DataLength;
            if (PayLoadLen == 127)
            {
                if (numDataBytes < (LenHeaderBytes + 8)) return 0; // show we have all the bytes in the header

                DataLength = LittleEndianToInt(data.Skip(LenHeaderBytes).Take(8).ToArray());
                LenHeaderBytes += 8;
            }
            else if (PayLoadLen == 126)
            {
                if (numDataBytes < (LenHeaderBytes + 2)) return 0; // show we have all the bytes in the header
                // For a second byte of 0xFE the frame is masked and 126 selects the 2-byte length;
                // bytes 01 2C give 300, so with the 4 mask bytes the header is 8 bytes and the
                // frame 308.
                DataLength = LittleEndianToInt(data.Skip(LenHeaderBytes).Take(2).ToArray());
                LenHeaderBytes += 2;
            }
            else
                DataLength = PayLoadLen;

            if (numDataBytes < (LenHeaderBytes + 4)) return 0; // show we have all the bytes in the header

            // The mask key is read unconditionally, since frames from a client are masked.
            byte[] maskBytes = data.Skip(LenHeaderBytes).Take(4).ToArray();
            LenHeaderBytes += 4;
            if (numDataBytes < (LenHeaderBytes + DataLength)) return 0; //show we have the length of the payload

            IEnumerable<byte> msg_bytes = data
                .Skip(LenHeaderBytes)
                .Take(DataLength)
                .Select((x, i) => (byte)(x ^ maskBytes[i % 4]));  //decode the message by unmasking it
            ProcessPayload(msg_bytes.ToArray(), msg_bytes.Count(), clientFrameType);
            // The returned size tells HandleRequests how many bytes to drop from pending.
            return LenHeaderBytes + DataLength;
        }

        private void ProcessPayload(byte[] data, int len, FrameType ft)
        {
            // The payload is decoded as UTF-8 whatever the frame type, but only text and close
            // frames are acted on.
            string text =  Encoding.UTF8.GetString(data, 0, len);
            
            if (ft == FrameType.Text)
            {
                if (_OnMessage != null)
                {
                    _OnMessage(text);
                }
            }

            if (ft == FrameType.Close)
            {
                if (_OnClose != null)
                {
                    _OnClose();
                }
                // The client's close payload, status code included, is echoed back, and clearing
                // the connected flag ends the read loop after this frame.
                byte[] d = (byte[])data.Clone();
                SendFrameData(d, d.Length, FrameType.Close);
                _bConnected = false;
            }
        }


        private int LittleEndianToInt(byte[] byteSequence)
        {
            if (BitConverter.IsLittleEndian)
            {
                // Reversal happens in place on a little-endian host, so bytes are read in network
                // order: 01 00 gives 256.
                Array.Reverse(byteSequence);
            }

            if (byteSequence.Length == 2)
                return BitConverter.ToUInt16(byteSequence, 0);

            if (byteSequence.Length == 8)
                return (int)BitConverter.ToUInt64(byteSequence, 0);

            // Only 2- and 8-byte lengths are expected, matching the two extended length forms.
            throw new ArgumentException("Unknown Size for Endian Conversion");
        }

        private void SendFrameData(byte[] data, int PayloadLength, FrameType ft)
        {
            MemoryStream mem = new MemoryStream();

            // set the FIN bit, the frame type goes in the lower 4 bits
            byte frame = (byte)((byte)ft + 0x80);
            mem.WriteByte(frame);

            // Lengths up to 125 fit in the second byte, up to 65535 use 0x7E plus 2 bytes, and
            // anything larger uses 0x7F plus 8 bytes, so a 300-byte payload gets 7E 01 2C. Server
            // frames carry no mask.
            if (PayloadLength > 0xffff)
            {
                mem.WriteByte(0x7f);
                byte[] eb = ToBigEndianBytes(PayloadLength, false);
                mem.Write(eb, 0, eb.Length);
            }
            else if (PayloadLength > 0x7d)
            {
                mem.WriteByte(0x7e);
                byte[] b2 = ToBigEndianBytes(PayloadLength, true);
                mem.Write(b2, 0, b2.Length);
            }
            else
                mem.WriteByte((byte)PayloadLength);

            mem.Write(data, 0, PayloadLength);
            byte[] TotalFrame = mem.ToArray();
            try
            {
                _response.OutputStream.Write(TotalFrame, 0, TotalFrame.Length);
            }
            catch (Exception)
            {
                // A failed write marks the session disconnected instead of throwing, which ends
                // the read and video loops at their next check.
                _bConnected = false;
            }
        }

        private byte[] ToBigEndianBytes(int t, bool To16Bits)
        {
            byte[] b;
            if (To16Bits)
            {
                b = BitConverter.GetBytes((UInt16)t);
            }
            else
            {
                b = BitConverter.GetBytes((UInt64)t);
            }

            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(b);
            }
            return b;
        }


        private void SendPing()
        {
             // The string length equals its byte count here because the ping text is ASCII.
             SendFrameData(Encoding.UTF8.GetBytes(PingMessage), PingMessage.Length,FrameType.Ping);
        }

        internal void close()
        {
            // Only the first call sends a close frame; later calls return at once.
            if (_closeSent == true)
                return;
            // The close payload starts with the status code 1000 (normal closure), then the reason.
            byte[] payload = new byte[] { 0x03, 0xE8 }.Concat(Encoding.UTF8.GetBytes("Good Bye")).ToArray();
            SendFrameData(payload, payload.Length, FrameType.Close);
            _closeSent = true;
        }

        internal  bool KeepAlive()
        {
            if ((DateTime.Now - LastPingSentTime).TotalSeconds > _KeepAliveInterval)
            {
                SendPing();
                LastPingSentTime = DateTime.Now;
            }
            // The half-second sleep throttles callers that poll this in a loop.
            System.Threading.Thread.Sleep(500);

            // Once this side has sent a close, the session counts as ended even if the client has
            // not answered.
            if(_closeSent == true)
                _bConnected = false;
            return _bConnected;
        }


        internal void SendBlob(MemoryStream m)
        {
            // A stop request turns the next blob into a close frame instead.
            if (StopSessionRequested)
            {
                close();
                return;
            }
            byte[] d = m.ToArray();
            SendFrameData(d, d.Length, FrameType.Binary);
        }
    }
}
