/*
 * Client for the lookup server's license and presence calls, sharing one HttpClient. inititalize
 * must run first: it parses the license number, fills the four request bodies with the same id and
 * key, and builds the HttpClient, and every later call reads those fields. Each call posts one
 * body as JSON to a path ending in the license id, blocks on Result, and returns a response object
 * with Succeeded false and a ReasonPhrase when something fails. After a transport exception the
 * HttpClient is rebuilt, except in Register, which lets the exception reach its caller.
 */
using System;
using System.Text;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Formatting;
using BraraVia.Announcer.Models;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace BraraVia.Announcer
{
    public class OnlineClient
    {
      /// <summary>
      /// Created in InitHttpClient and reused by every call; it is replaced after a failed send.
      /// </summary>
      protected HttpClient client;

       /// <summary>
       /// api query was almost taking 3 Seconds for the http client to complete.  Better to re-use the same client every time.
       /// </summary>
       public void inititalize(string sLicenseNumber, string skey, string sRegisteredEmail, int Version, string url)
       {
           if (client != null)
           {
               client.Dispose();
               client = null;
           }

           // mLicenseNumber supplies the id used in request paths and the license fields copied
           // below.
           mLicenseNumber = new LIILicenseNumber(sLicenseNumber);
           s = new OnlineState();
           c = new CurrentState();
           r = new RegisterMessage();
           f = new RefreshMessage();
           
           f.BraraViaId = r.BraraViaId = c.BraraViaId = s.BraraViaId = (int)mLicenseNumber.Id;
           f.Key = r.Key = c.Key = s.Key = skey;
           // Cams is not assigned here, so the registration body carries 0 for it.
           LicenseBenefits b = new LicenseBenefits();
           b.ProductCode = mLicenseNumber.ProductCode;
           b.StateCode = mLicenseNumber.StateCode;
           b.Streams = mLicenseNumber.Streams;
           b.Id = mLicenseNumber.Id;
           r.LicenseBenefit = b;
           // sRegisteredEmail must not be null, since ToLower is called on it.
           f.email = r.email = sRegisteredEmail.ToLower();
           f.Version = r.Version = Version;

           // Must be an absolute URI, or new Uri in InitHttpClient throws UriFormatException.
           AnnouncerUrl = url;

           InitHttpClient();
       }

       private void InitHttpClient()
       {
           // The old client is disposed before it is replaced. This also runs after each transport
           // failure, so the next call starts with a fresh client.
           if (client != null)
           {
               client.Dispose();
               client = null;
           }

           client = new HttpClient();

           client.BaseAddress = new Uri(AnnouncerUrl);   

            // Add an Accept header for JSON format.
           client.DefaultRequestHeaders.Accept.Add(
           new MediaTypeWithQualityHeaderValue("application/json"));
           client.DefaultRequestHeaders.Add("user-agent", "BraraVia 2.0");
       }

       string AnnouncerUrl;
       LIILicenseNumber mLicenseNumber;
       OnlineState s;
       CurrentState c;
       RegisterMessage r;
        RefreshMessage f;

#pragma warning disable 1998
     /// <summary>
     /// A null sessionKey returns a failure at once, without touching the network. Otherwise the
     /// session key replaces the license key in c, so c keeps the last session key between calls.
     /// </summary>
     public  CurrentStateResponse setCurrentState(bool isOnline, string sessionKey)
      {
          CurrentStateResponse csr = new CurrentStateResponse();
          csr.Succeeded = false;
          if (sessionKey == null)
          {
              csr.ReasonPhrase = "Key unkown";
              return csr;
          }

          c.isOnline = isOnline;
          string req = "api/CurrentOnlineState/";
          // For an id of 42 the path becomes api/CurrentOnlineState/42, relative to the base
          // address.
          req += mLicenseNumber.Id.ToString();
          c.Key = sessionKey;

          HttpResponseMessage response;
          try
          {
              response = client.PostAsJsonAsync(req, c).Result;
              // The status code is not checked on this call; the body is parsed whatever it holds.
              csr = response.Content.ReadAsAsync<CurrentStateResponse>().Result;
          }
          catch (Exception)
          {
              csr.ReasonPhrase = "Unable to contact server";
              csr.ReasonCode = 0;
              csr.Succeeded = false;

              InitHttpClient();
          }

          return csr;
      }

      /// <summary>
      /// Update the server with data including capabilities
      /// </summary>
      /// <param name="publish"></param>
      /// <param name="port"></param>
      /// <param name="camList"></param>
      /// <returns></returns>
      public OnlineStateResponse setOnlineState(bool publish,
                                                int port, 
                                                List<CameraDescriptor> camList)
      {

          OnlineStateResponse osr = new OnlineStateResponse();
          osr.Succeeded = false;
          osr.ReasonPhrase = "";

          HttpResponseMessage response = null;

          string req = "api/OnlineState/";
          req += s.BraraViaId.ToString();

          // messy putting this here
          IPNetSupport.IpChecker ipc = new IPNetSupport.IpChecker();


          s.Port = port;
          s.internalNetworkIP = ipc.DetermineLocalIP("seek.lookup.example"); // with pointer into licensed domain
          s.Publish = publish;
          // s keeps these values between calls, and the caller's camera list is stored by
          // reference, not copied.
          s.Cameras = camList;
       

          s.OfflineURL = "http://www.vendor.example/offline.jpg";
          s.HomePageUrl = "http://www.vendor.example";
          s.refer = true;

          // An HTTP error status returns the server's reason phrase and keeps the client; only an
          // exception rebuilds it.
          try
          {
              response = client.PostAsJsonAsync(req, s).Result;

              if (response.IsSuccessStatusCode == false)
              {
                  osr.Succeeded = false;
                  osr.ReasonPhrase = response.ReasonPhrase;
                  return osr;
              }
          }
          catch (Exception)
          {
              osr.Succeeded = false;
              osr.ReasonPhrase = "Could not contact lookup server";
              InitHttpClient();
              return osr;
          }

          // Parsing is kept apart from sending, so a bad body reports its own message and does not
          // rebuild the client.
          try
          {
              osr = response.Content.ReadAsAsync<OnlineStateResponse>().Result;
          }
          catch (Exception)
          {
              osr.Succeeded = false;
              osr.ReasonPhrase = "Could not parse response";
              return osr;
          }

          // A key that fails to decode comes back as an empty string rather than as an exception.
          if (osr.SessionKey != null)
          {
              osr.SessionKey = DecryptSessionKey(osr.SessionKey);
          }

          return osr;
      }

     /// <summary>
     /// There is no try block. An exception from the send or the parse, wrapped in
     /// AggregateException by Result, reaches the caller, and the client is not rebuilt.
     /// </summary>
     public RegisterResponse Register()
     {
         RegisterResponse csr = new RegisterResponse();
         csr.Succeeded = false;
         csr.ReasonPhrase = "";

         string req = "api/Register/";
         req += r.BraraViaId.ToString();
         HttpResponseMessage response = client.PostAsJsonAsync(req, r).Result;

         if (response.IsSuccessStatusCode == false)
         {
             csr.Succeeded = false;
             csr.ReasonPhrase = response.ReasonPhrase;
             return csr;
         }

         csr = response.Content.ReadAsAsync<RegisterResponse>().Result;

         return csr;
     }

     public RegisterResponse Refresh()
     {
         RegisterResponse csr = new RegisterResponse();
         csr.Succeeded = false;
         csr.ReasonPhrase = "";

         // The path takes its id from r while the body is f; inititalize gave both the same id.
         string req = "Api/Refresh/";
         req += r.BraraViaId.ToString();

         HttpResponseMessage response;
         
         try
         {
             response = client.PostAsJsonAsync(req, f).Result;

             if (response.IsSuccessStatusCode == false)
             {
                 csr.Succeeded = false;
                 csr.ReasonPhrase = response.ReasonPhrase;
                 return csr;
             }

             csr = response.Content.ReadAsAsync<RegisterResponse>().Result;
         }
         catch (Exception)
         {
             csr.Succeeded = false;
             csr.ReasonPhrase = "Failed to connect with lookup server";
             InitHttpClient();
         }

         return csr;
     }

#pragma warning restore 1998

     /// <summary>
     /// Decrypted session key
     /// </summary>
     /// <param name="s"></param>
     /// <returns></returns>
     private string DecryptSessionKey(string s)
     {
         byte[] IV_ = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
         byte[] key_ = new byte[8];
         byte[] encrypted;
         string key = "CHANGEME";
         for (int i = 0; i < 8; ++i)
         {
             key_[i] = (byte)key[i];
         }

         SymmetricAlgorithm des = DES.Create();

         try
         {
             ICryptoTransform transform = des.CreateDecryptor(key_, IV_);
             // The input must be Base64. A FormatException or a decryption error falls into the
             // catch below.
             byte[] src_raw = Convert.FromBase64String(s);
             encrypted = transform.TransformFinalBlock(src_raw, 0, src_raw.Length);
         }
         catch (Exception)
         {
             return "";
         }

         // Encoding.Unicode reads the bytes as UTF-16 little-endian, two bytes per character.
         return Encoding.Unicode.GetString(encrypted);
     }
    }
}
