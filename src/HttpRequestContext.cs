/*
 * Parses one HTTP request from a client's network stream. ReadRequest reads the request line, then
 * header lines up to a blank line, then splits the URL into page and query pairs, and stops at the
 * first step that fails. The constructor takes the stream and both endpoints from the processor's
 * client socket. Any body is left unread on InputStream for the caller. Method, URL, page and Url
 * stay null until ReadRequest fills them.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Collections.Specialized;
using System.Text.RegularExpressions;
using System.Net.Sockets;
using Microsoft.Win32;

using System.Runtime.Serialization.Formatters.Binary;
using BraraVia.WebServices;
using System.Net.WebSockets;



namespace BraraVia
{
	public class HttpRequestContext 
	{
       
        HttpProcessor m_processor;

        string m_HttpMethod;
        string m_HttpVersion;

        string m_http_url_string;
        string m_page;

        bool   m_KeepAlive;

        IPEndPoint m_LocalEndPoint;
        IPEndPoint m_RemoteEndPoint;

        NameValueCollection m_QueryString;
        NameValueCollection m_Headers;

        Uri m_Url;
        Uri m_urlReferrer;

        NetworkStream inputstream;
	
		/// <summary>
		/// The processor's client must already be connected, because the stream and both endpoints
		/// are taken from it here; the casts assume an IP socket.
		/// </summary>
		public HttpRequestContext(HttpProcessor Processor) 
		{
            m_processor = Processor;

            // default
            m_KeepAlive = false;

           

            m_Headers = new NameValueCollection();
            m_QueryString = new NameValueCollection();

            inputstream = Processor.client.GetStream();

            m_LocalEndPoint = (IPEndPoint)Processor.client.Client.LocalEndPoint;
            m_RemoteEndPoint = (IPEndPoint)Processor.client.Client.RemoteEndPoint;

         
		}

		#region Properties
		
        public string HttpMethod
		{
			get{ return m_HttpMethod; }
		}

        public string RawUrl
        {
            get { return m_http_url_string; }
        }

        public string Page
        {
            get { return m_page; }
        }
       
        public IPEndPoint LocalEndPoint
        {
            get{ return m_LocalEndPoint; }
        }
        
        public IPEndPoint RemoteEndPoint
        {
            get { return m_RemoteEndPoint; }
        }

        public NameValueCollection QueryString
        {
		    get{ return m_QueryString; }
        }
		
        public Uri Url
		{
			get{ return m_Url;}
		}
		
        public Uri UrlReferrer
		{
			get{ return m_urlReferrer;}
		}
		
        public Encoding ContentEncoding
		{
			// Always UTF-8, whatever the request's headers say.
			get {  return Encoding.UTF8;}
		}
		
        public NameValueCollection Headers
		{
			get {return m_Headers;}
		}
		
        /// <summary>
        /// This is the same stream the parser read from, so after ReadRequest it is positioned just
        /// past the blank line that ends the headers.
        /// </summary>
        public Stream InputStream
		{
			get {return inputstream;}
		}
		
        public bool KeepAlive
		{
			get {return m_KeepAlive;}
		}
		#endregion
		
        public void SetRemoteEndPoint(IPEndPoint ep)
        {
            m_RemoteEndPoint = ep;
        }

       
        /// <summary>
        /// readHeaders builds Url from LocalEndPoint when there is no Host header, so this must be
        /// called before ReadRequest to change that URL.
        /// </summary>
        public void SetLocalEndPoint(IPEndPoint ep)
        {
            m_LocalEndPoint = ep;
        }
	

        /// <summary>
        /// Reads one byte at a time, drops every CR and stops at LF or end of stream. Each byte
        /// becomes the char with that code, so bytes above 127 are not decoded as UTF-8. It returns
        /// null only when ReadByte throws, and an empty string at end of stream.
        /// </summary>
        private string streamReadLine(Stream inputStream)
        {
            int next_char;
            string data = "";

            while (true)
            {
                try
                {
                    next_char = inputStream.ReadByte();
                }
                catch (Exception e)
                {
                    return null;
                }
                if (next_char == '\n')
                {
                    break;
                }
                if (next_char == '\r')
                {
                    continue;
                }
                // End of stream returns whatever was gathered, so a closed connection yields ""
                // and ends the header loop like a blank line.
                if (next_char == -1)
                {
                    break;
                }
                data += Convert.ToChar(next_char);
            }
            return data;
        }


        /// <summary>
        /// A request line such as "GET /cam?id=2 HTTP/1.1" splits into exactly three tokens; a
        /// missing or doubled space gives another count and the request is rejected.
        /// </summary>
        private bool parseRequest()
        {
            string request = streamReadLine(inputstream);
            if (request == null)
            {
                return false;
            }
            if (request == "")
            {
                return false;
            }
            string[] tokens = request.Split(' ');
            if (tokens.Length != 3)
            {
                return false;
            }
            // Method and version are upper-cased, so "get" from a client reads back as "GET".
            m_HttpMethod = tokens[0].ToUpper();

            m_http_url_string = tokens[1];

            m_HttpVersion = tokens[2].ToUpper();

            // verify that the url is well formed
            Regex rx = new Regex(@"^[A-Za-z0-9&=/?._~%-]+$");  // verify that the URL is made up of only valid chars
            // The URL may hold only letters, digits and & = / ? . _ ~ % -, so "/a?b=1" passes
            // while "/a#x" or "/a+b" fails.
            if (!rx.IsMatch(m_http_url_string))
                return false;

            return true;
        }

        /// <summary>
        /// "a=b" adds ("a","b") and "a" adds ("a",""); "a=b=c" splits into three parts and is
        /// dropped. An empty piece from "&amp;&amp;" adds an empty name. Names and values are not
        /// URL-decoded, so "%20" stays as written.
        /// </summary>
        private void addquerypair(string pairstring)
        {
            string[] pair = pairstring.Split('=');
            if (pair.Length == 2)
            {
                m_QueryString.Add(pair[0], pair[1]);
            }
            else if (pair.Length == 1)
            {
                m_QueryString.Add(pair[0], "");
            }
        }

        /// <summary>
        /// NameValueCollection.Add keeps duplicates under one key, so "x=1&amp;x=2" reads back as
        /// "1,2" through the indexer.
        /// </summary>
        private void processQueryPairs(string s)
        {
            string[] pairs = s.Split('&');
            foreach (string pair in pairs)
            {
                addquerypair(pair);
            }
        }

        private void parseRequestQueries()
        {
            // extract the page and the get params
            if (RawUrl == null)
                return;

            // Only the text between the first and second '?' is parsed: "/p?a=1?b=2" gives page
            // "/p" and the single pair a=1.
            string[] qstrings = RawUrl.Split('?');

            m_page = qstrings[0];

            if (qstrings.Length > 1)
            {
                processQueryPairs(qstrings[1]);
            }
        }
       
        /// <summary>
        /// Reads headers until a blank line or a read failure; any line without a colon fails the
        /// whole request. Names are kept as sent, and only spaces after the colon are stripped, not
        /// trailing ones.
        /// </summary>
        private bool readHeaders()
        {
            string line;
            int separator;
            string name;
            string value;

            while ((line = streamReadLine(inputstream)) != null)
            {
                if (line.Equals(""))
                {
                     break;
                }

                separator = line.IndexOf(':');
                if (separator == -1)
                {
                    return false;
                }
                name = line.Substring(0, separator);
                int pos = separator + 1;
                while ((pos < line.Length) && (line[pos] == ' '))
                {
                    pos++; // strip any spaces
                }

                value = line.Substring(pos, line.Length - pos);
                m_Headers.Add(name, value);
            }

            string file_string;

            if (m_Headers["host"] != null)
            {
                file_string = "http://" + m_Headers["host"] + m_http_url_string;
                try
                {
                    m_Url = new Uri(file_string);
                }
                catch (Exception e)
                {
                    return false;
                }
            }
            else
            {
                // the host header is only required for HTTP1.1, so if the header isn't here then this must be an older, local client
                string str_local_endpoint;

                str_local_endpoint = LocalEndPoint.ToString();

                // build the URI
                m_Url = new Uri("http://" + str_local_endpoint + m_http_url_string);
            }

            if (m_Headers["Referer"] != null)
            {
                try
                {
                    // A Referer that Uri cannot parse is ignored, leaving UrlReferrer null.
                    m_urlReferrer = new Uri(m_Headers["Referer"]);
                }
                catch (Exception e)
                {
                }
            }


            

            string connection = m_Headers["Connection"];
            if (connection != null)
            {
                string connection_lower_case = connection.ToLower();
                // otherwise leave it as it is
                m_KeepAlive = (connection_lower_case == "keep-alive");
            }

            return true;
        }

        /// <summary>
        /// Parses the HTTP request 
        /// </summary>
        /// <returns></returns>
        public bool ReadRequest()
        {
            // The order matters: readHeaders builds Url from the raw URL that parseRequest sets,
            // and the headers must be consumed before the caller reads the body.
            bool b_return;

            b_return = parseRequest();
            if (!b_return) return false;

            b_return = readHeaders();
            if (!b_return) return false;

            parseRequestQueries();

            return true;
        }

	} // HttpRequestContext
}
