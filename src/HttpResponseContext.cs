/*
 * Builds an HTTP/1.1 response written straight to the client's network stream. Callers set status,
 * content type, length and headers first. The status line and headers are sent the first time
 * OutputStream is read, or by Close if it never was, and later changes to them are not sent. The
 * defaults are status 200, Connection: close and text/html.
 */
using System;
using System.IO;
using System.Net;

using System.Net.Sockets;
using System.Runtime.Serialization.Formatters.Binary;
using BraraVia.WebServices;

using System.Collections.Generic;

namespace BraraVia
{
	public class HttpResponseContext
	{
		
        HttpProcessor m_processor;


        long    m_ContentLength64;
        WebHeaderCollection m_Headers; // add non-common headers. i.e. not Content-Length etc (since we have dedicated properties for those)
		
        bool    m_KeepAlive;

        NetworkStream   m_OutputStream; // a Stream object to write requested/returned in
        bool    m_SendChunked;
        int     m_StatusCode;
        string  m_StatusDescription;
        /// <summary>
        /// These are the reason phrases used when StatusDescription is unset; 400 maps to
        /// "Unsupported Request", and a code not listed gets an empty phrase.
        /// </summary>
        Dictionary<int, string> StatusCodes;

        bool bHeadersSent = false; // headers are sent on first access of the OutputStream property
		
        public HttpResponseContext(HttpProcessor Processor)
		{

            m_processor = Processor;


            m_Headers    = new WebHeaderCollection();
            m_OutputStream = Processor.client.GetStream();

            // The KeepAlive setter rewrites this header, so setting KeepAlive true turns it into
            // Keep-Alive.
            m_Headers[HttpResponseHeader.Connection] = "close";
            m_Headers[HttpResponseHeader.ContentType] = "text/html";

            m_StatusCode = ((int)HttpStatusCode.OK);

            // the status codes this server sends
            StatusCodes = new Dictionary<int, string>();
            StatusCodes.Add((int)HttpStatusCode.Continue, "CONTINUE");
            StatusCodes.Add((int)HttpStatusCode.SwitchingProtocols, "Switching Protocols");
            StatusCodes.Add((int)HttpStatusCode.OK, "OK");
            StatusCodes.Add((int)HttpStatusCode.BadRequest, "Unsupported Request");
            StatusCodes.Add((int)HttpStatusCode.NotFound, "Not Found");
		}
		
        public void AddHeader(string name, string value)
		{
			// WebHeaderCollection.Add appends to an existing name rather than replacing it; use
			// Headers[name] = value to overwrite.
			m_Headers.Add(name, value);
		}
		
        #region Properties

        /// <summary>
        /// Content-Length is only written when this is above zero, so zero or a negative value
        /// sends no length header.
        /// </summary>
        public long ContentLength64
		{
			get{return m_ContentLength64;}
			set{m_ContentLength64 = value;}
		}
		
        public string ContentType
		{
            get { return m_Headers[HttpResponseHeader.ContentType]; }
            set { m_Headers[HttpResponseHeader.ContentType] = value; }
		}
		
        public WebHeaderCollection Headers
        {
            get { return m_Headers; }
            set { m_Headers = value; }
        }

        public bool KeepAlive
		{
			get{return m_KeepAlive;}
			set  
			{
				m_KeepAlive = value;
				m_Headers[HttpResponseHeader.Connection] = (m_KeepAlive? "Keep-Alive" : "close");
			}			
		}
		
        /// <summary>
        /// Each char is cast to a byte, keeping only its low 8 bits, so only ASCII survives intact.
        /// Write errors are swallowed, so a dropped connection goes unreported here.
        /// </summary>
        private void writeline(string s)
        {
            try
            {
                byte next_byte;
                foreach (char c in s)
                {
                    next_byte = (byte)c;
                    m_OutputStream.WriteByte(next_byte);
                }

                m_OutputStream.WriteByte((byte)'\r');
                m_OutputStream.WriteByte((byte)'\n');
            }
            catch (Exception e)
            {
            }
        }

        private void SendHeaders()
        {
            if (ContentLength64 > 0)
            {
                m_Headers[HttpResponseHeader.ContentLength] = m_ContentLength64.ToString();
            }
            // The caller's description goes first; a code with neither gets an empty reason phrase.
            writeline("HTTP/1.1 " + m_StatusCode.ToString() + " " + (m_StatusDescription ?? (StatusCodes.ContainsKey(m_StatusCode) ? StatusCodes[m_StatusCode] : "")));

            // Headers go out as "Name:value" with no space, followed by the empty line that ends
            // the header block, for example after "HTTP/1.1 404 Not Found".
            foreach (string k in m_Headers.Keys)
            {
                writeline(k + ":" + m_Headers[k]);
            }
            writeline("");
        }

        public Stream OutputStream
		{
            get
            {
                // Reading this property has a side effect: the first read sends the headers, even
                // if the caller only wanted to check the stream.
                if (!bHeadersSent)
                {
                    bHeadersSent = true;
                    SendHeaders();
                }

                return m_OutputStream;
            }
		}
		
        public bool SendChunked
		{
			get {return m_SendChunked;}
			set   {m_SendChunked = value;}
		}
		
        public int StatusCode
		{
			get {return m_StatusCode;}
			set{m_StatusCode = value;}
		}
		
        public string StatusDescription
		{
			get {return m_StatusDescription;}
			set {m_StatusDescription = value;}
		}
		#endregion
		
        /// <summary>
        /// Only flushes; the network stream itself is left open.
        /// </summary>
        public void Close()
		{
            if (!bHeadersSent)
            {
                // otherwise the status might never get sent
                SendHeaders();
            }

			m_OutputStream.Flush();
		}



		
	} // HttpResponseContext
}
