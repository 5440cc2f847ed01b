/*
 * Turns a server reply into a numeric code and a text description, and throws a ServerException
 * when the reply holds an error object. Text that is not valid JSON becomes code -1, with the raw
 * text as its description.
 */
using System;
using ZentaRa.Model;
using Newtonsoft.Json.Linq;

namespace ZentaRa.Client
{
    public class ServerResponse
    {
        int code;
        string description;

        /// <summary>
        /// Errors from loadAttributes, including ServerException, reach the caller unchanged
        /// because this constructor has no catch.
        /// </summary>
        public ServerResponse(JObject json)
        {
            loadAttributes(json);
        }

        public ServerResponse(String msg)
        {
            try
            {
                loadAttributes(JObject.Parse(msg));
            }
            catch (Exception e)
            {
                // A ServerException means the JSON parsed but reported an error, so it is passed
                // on instead of being turned into code -1.
                if (e is ServerException)
                    throw e;

                this.code = -1;
                this.description = msg;
            }
                
        }

        public void loadAttributes (JObject json) {

            foreach (var prop in json) {
                switch (prop.Key) {
                    // Processing stops at the error entry, so keys after it are never read.
                    case "error":
                        JObject error = (JObject)prop.Value;
                        this.code = (int)error["code"];
                        this.description = (string)error["description"];
                        throw new ServerException(this.code, this.description);

                    // A later "code" key replaces the description, dropping any lines appended
                    // before it.
                    case "code":
                        JObject response = (JObject)prop.Value;
                        this.code = (int)response["code"];
                        this.description = (string)response["description"];
                        break;

                    // Each other key sets code 200 and appends a line. For {"name":"x","id":5} the
                    // description becomes "name: x\nid: 5\n", and the starting null description
                    // counts as empty.
                    default:
                        this.code = 200;
                        this.description += prop.Key + ": " + (prop.Value is JValue ? (string)prop.Value : prop.Value.ToString()) + "\n";
                        break;
                }
            }
        }


        public int Code {
            get { return this.code; }
        }

        public string Description {
            get { return this.description; }
        }

        public override string ToString ()
        {
            return "Code: " + this.Code + " - Description: " + this.Description;
        }

    }
}
