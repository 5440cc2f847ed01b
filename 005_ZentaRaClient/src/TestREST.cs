/*
 * Sends HTTP requests built from a URL, a parameter dictionary and an optional header dictionary,
 * and returns the reply body read as text. It also has a console entry point that prints one value
 * from Utils.PBNCard. GET encodes the parameters into a query string and fetches with WebClient.
 * POST, PUT and DELETE write the same parameters as a multipart/form-data body and read the whole
 * reply. PUT and DELETE then try to read the reply as a JSON object for ServerResponse and fall
 * back to wrapping the raw text. Every request method first passes its URL, parameters and headers
 * to Logger.PrintConnection.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.IO;
using System.Text;
using System.Linq;
using Newtonsoft.Json.Linq;
using ZentaRa.Utilities;
using ZentaRa.Model;
using System.Net.Sockets;

namespace ZentaRa.Client
{
    class TestREST
    {
        public TestREST()
        {
        }
        /// <summary>
        /// Writes a single line: the label followed by whatever Utils.PBNCard returns for the fixed
        /// argument.
        /// </summary>
        static void Main()
        {
            Console.WriteLine("Carta: " + Utils.PBNCard("ACLAIM_EW"));
        }
    }
    /// <summary>
    /// Every method is static and keeps no state between calls, so each request builds its own
    /// client or request object.
    /// </summary>
    static class APICall
    {
        #region Helper
        /// <summary>
        /// Lists every parameter and every header as "key = value" lines under labelled sections;
        /// both dictionaries must be non-null, since a foreach over null throws.
        /// </summary>
        private static string getErrorMessage(string url, Dictionary<string, object> dic, Dictionary<string, string> header, string serverResponse)
        {
            string err = "Connection called to URL: " + url + "\n**** PARAMS: ****: \n";
            foreach (KeyValuePair<string, object> kp in dic)
                err += kp.Key + " = " + kp.Value + "\n";
            //Add HEADER
            err += "**** HEADER: ****\n";
            foreach (KeyValuePair<string, string> kp in header)
                err += kp.Key + " = " + kp.Value + "\n";
            return err;

        }
        #endregion
        #region GET
        /// <summary>
        /// Callers must pass a non-null dic because the loop below walks it unconditionally, while
        /// header may be null.
        /// </summary>
        public static string GET(string sURL, Dictionary<string, object> dic, Dictionary<string, string> header)
        {
            string response = string.Empty;
            Logger.PrintConnection(sURL, dic, header);
            WebClient client = new WebClient();

            // Assigning a new collection replaces any headers the client already had, so only the
            // caller's entries are sent.
            if (header != null)
            {
                //Create Header
                WebHeaderCollection head = new WebHeaderCollection();

                foreach (KeyValuePair<string, string> kp in header)
                    head.Add(kp.Key, kp.Value);
                //Add Header to webclient
                client.Headers = head;

            }

           
            // Each pair is followed by "&", so {a=1, b="x y"} gives "?a=1&b=x%20y&" before the
            // trim. The result is appended directly, so sURL should not already contain "?".
            StringBuilder sb = new StringBuilder();
            sb.Append("?");
            foreach (KeyValuePair<string, object> kp in dic)
            {
                // Keys and values are URL-encoded before they go into the query string. A null
                // value throws here.
                sb.Append(Uri.EscapeDataString(kp.Key) + "=" + Uri.EscapeDataString(kp.Value.ToString()));
                sb.Append("&");
            }
            // With an empty dic the builder holds only "?", and this removal drops it, so the URL
            // is requested unchanged.
            sb.Remove(sb.Length - 1, 1); //remove last "&" ;
            // Blocks until the whole body is downloaded and decodes it as a string; HTTP error
            // statuses surface as a WebException rather than as a return value.
            response = client.DownloadString(sURL + sb);
            return response;

        }
        #endregion
        #region POST
        /// <summary>
        /// Returns the raw reply text without parsing it, unlike PUT and DELETE.
        /// </summary>
        public static string POST(string sURL, Dictionary<string, object> dic, Dictionary<string, string> header)
        {

            string response = string.Empty;

             Logger.PrintConnection(sURL, dic, header);
        
            // The boundary carries the current time's ticks in hex, so it changes from call to
            // call; a parameter value that happened to contain this text would split its part
            // early.
            String formPostBoundary = "----MyAppBoundary"+DateTime.Now.Ticks.ToString("x");

            HttpWebRequest httppost = (HttpWebRequest)HttpWebRequest.Create(sURL);
            if (header != null)
            {
                //Create Header
                WebHeaderCollection head = new WebHeaderCollection();

                foreach (KeyValuePair<string, string> kp in header)
                    head.Add(kp.Key, kp.Value);
                //Add Header to request
                httppost.Headers = head;
            }
            // Set after the header collection is assigned, because assigning Headers replaces the
            // whole collection and would otherwise drop this value.
            httppost.ContentType = "multipart/form-data; boundary=" + formPostBoundary;
            httppost.Method = "POST";


            using (Stream stream = httppost.GetRequestStream())
            {
                using (StreamWriter streamWriter = new StreamWriter(stream))
                {
                    // Each part is "--boundary", a Content-Disposition line naming the key, a
                    // blank line, then the value's ToString(). A null value throws here before
                    // anything is sent.
                    foreach (KeyValuePair<string, object> kp in dic)
                    {
                        streamWriter.Write("--" + formPostBoundary + "\r\n");
                        streamWriter.Write(string.Format("Content-Disposition: form-data; name=\"{0}\"\r\n\r\n", kp.Key));
                        streamWriter.Write(kp.Value.ToString() + "\r\n");
                    }

                    //multiPart end boundary 
                    streamWriter.Write("--" + formPostBoundary + "--\r\n");
                    // Flushes the buffered writer so that the closing boundary reaches the request
                    // stream before it is disposed; the body must be complete before GetResponse
                    // is called.
                    streamWriter.Close();
                }
            }
            // Sends the request and waits for the reply; non-success statuses throw WebException
            // from this call, so no body is read for them.
            using (WebResponse httppost_response = httppost.GetResponse())
            {
                using (Stream httppost_response_stream = httppost_response.GetResponseStream())
                {
                    using (StreamReader reader = new StreamReader(httppost_response_stream))
                    {
                       response = reader.ReadToEnd();
                    }
                }
            }
            
            return response;
        }
        #endregion
        #region PUT
        /// <summary>
        /// Builds the same multipart body as POST with method PUT, then turns the text reply into a
        /// ServerResponse.
        /// </summary>
        public static ServerResponse PUT(string sURL, Dictionary<string, object> dic, Dictionary<string, string> header)
        {
             Logger.PrintConnection(sURL, dic, header);

            String formPostBoundary = "----MyAppBoundary"+DateTime.Now.Ticks.ToString("x");

            HttpWebRequest httppost = (HttpWebRequest)HttpWebRequest.Create(sURL);
            if (header != null)
            {
                //Create Header
                WebHeaderCollection head = new WebHeaderCollection();

                foreach (KeyValuePair<string, string> kp in header)
                    head.Add(kp.Key, kp.Value);
                //Add Header to request
                httppost.Headers = head;

            }
            httppost.ContentType = "multipart/form-data; boundary=" + formPostBoundary;
            httppost.Method = "PUT";


            using (Stream stream = httppost.GetRequestStream())
            {
                using (StreamWriter streamWriter = new StreamWriter(stream))
                {
                    foreach (KeyValuePair<string, object> kp in dic)
                    {
                        streamWriter.Write("--" + formPostBoundary + "\r\n");
                        streamWriter.Write(string.Format("Content-Disposition: form-data; name=\"{0}\"\r\n\r\n", kp.Key));
                        streamWriter.Write(kp.Value.ToString() + "\r\n");
                    }

                    //multiPart end boundary 
                    streamWriter.Write("--" + formPostBoundary + "--\r\n");
                    streamWriter.Close();
                }
            }

            string response;
            using (WebResponse httppost_response = httppost.GetResponse())
            {
                using (Stream httppost_response_stream = httppost_response.GetResponseStream())
                {

                    using (StreamReader reader = new StreamReader(httppost_response_stream))
                    {
                        response = reader.ReadToEnd();
                    }
                }
            }

            // JObject.Parse throws for text that is not a JSON object, such as a plain word or an
            // array, which sends control to the fallback below.
            try
            {
                return new ServerResponse(JObject.Parse(response));
            }
            catch (ServerException e)
            {
                // A ServerException raised while building the response from parsed JSON is passed
                // on to the caller instead of being caught by the general handler below.
                throw e;
            }
            catch
            {
                // Any other failure, whether in parsing or in construction, yields a
                // ServerResponse holding the unparsed text.
                return new ServerResponse(response); //Assume String
            }

        }
        #endregion
        #region DELETE
        /// <summary>
        /// Same request flow as PUT with method DELETE; a request body is written even though the
        /// caller may pass only an empty dictionary, in which case the body is just the closing
        /// boundary.
        /// </summary>
        public static ServerResponse DELETE(string sURL, Dictionary<string, object> dic, Dictionary<string, string> header)
        {
            Logger.PrintConnection(sURL, dic, header);

            String formPostBoundary = "----MyAppBoundary"+DateTime.Now.Ticks.ToString("x");

            HttpWebRequest httppost = (HttpWebRequest)HttpWebRequest.Create(sURL);
            if (header != null)
            {
                //Create Header
                WebHeaderCollection head = new WebHeaderCollection();

                foreach (KeyValuePair<string, string> kp in header)
                    head.Add(kp.Key, kp.Value);
                //Add Header to request
                httppost.Headers = head;

            }
            httppost.ContentType = "multipart/form-data; boundary=" + formPostBoundary;
            httppost.Method = "DELETE";


            using (Stream stream = httppost.GetRequestStream())
            {
                using (StreamWriter streamWriter = new StreamWriter(stream))
                {
                    foreach (KeyValuePair<string, object> kp in dic)
                    {
                        streamWriter.Write("--" + formPostBoundary + "\r\n");
                        streamWriter.Write(string.Format("Content-Disposition: form-data; name=\"{0}\"\r\n\r\n", kp.Key));
                        streamWriter.Write(kp.Value.ToString() + "\r\n");
                    }

                    //multiPart end boundary 
                    streamWriter.Write("--" + formPostBoundary + "--\r\n");
                    streamWriter.Close();
                }
            }

            string response;
            using (WebResponse httppost_response = httppost.GetResponse())
            {
                using (Stream httppost_response_stream = httppost_response.GetResponseStream())
                {

                    using (StreamReader reader = new StreamReader(httppost_response_stream))
                    {
                        response = reader.ReadToEnd();
                    }
                }
            }

            // This method has no separate ServerException clause, so every exception here,
            // including one from the ServerResponse constructor, falls back to the plain-text
            // response.
            try
            {
                return new ServerResponse(JObject.Parse(response));
            }
            catch
            {
                return new ServerResponse(response); //Assume String
            }

        }
        #endregion
    }


}
