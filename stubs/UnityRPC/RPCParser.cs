// Stand-in for the Unity_RPC library, written from its callers in 006_ZentaRa (not the original library):
// the JSON messages, shaped like JSON-RPC 2.0 with the response name as the id.
//   request       {"jsonrpc":"2.0","method":m,"params":p,"id":responseName}   (both ways)
//   notification  {"jsonrpc":"2.0","method":m,"params":p}                     (both ways)
//   response      {"jsonrpc":"2.0","id":responseName,"result":r}  or  {..,"error":{"code","message","data"}}
// Objects are read as Dictionary<string, object>, arrays as List<object>, numbers as long or double.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Unity_RPC
{
    public interface IRPCParser
    {
        // A request when id is set, a notification when it is null.
        string request(string method, string id, Dictionary<string, object> parameters);
        // Hands a message from the server to its listener; gives the answer to a request from the server, else null.
        string parse(string message);
    }

    public class RPCParser : IRPCParser
    {
        readonly RPCHandler _handler;

        public RPCParser(RPCHandler handler)
        {
            _handler = handler;
        }

        public string request(string method, string id, Dictionary<string, object> parameters)
        {
            Dictionary<string, object> message = new Dictionary<string, object>();
            message["jsonrpc"] = "2.0";
            message["method"] = method;
            message["params"] = parameters;
            if (id != null)
                message["id"] = id;
            return JsonConvert.SerializeObject(message);
        }

        public string parse(string message)
        {
            Dictionary<string, object> json = Facebook.MiniJSON.Json.Deserialize(message) as Dictionary<string, object>;
            if (json == null)
            {
                Debug.LogError("[RPC] Not a JSON object: " + message);
                return null;
            }
            object id;
            json.TryGetValue("id", out id);
            object method;
            if (json.TryGetValue("method", out method))
            {
                object parameters;
                json.TryGetValue("params", out parameters);
                IDictionary<string, object> data = parameters as Dictionary<string, object> ?? new Dictionary<string, object>();
                if (id == null)
                {
                    _handler.notification(method.ToString(), data);
                    return null;
                }
                object answer;
                if (!_handler.request(method.ToString(), data, out answer))
                {
                    Debug.LogError("[RPC] No handler for the request " + method);
                    return null;
                }
                Dictionary<string, object> response = new Dictionary<string, object>();
                response["jsonrpc"] = "2.0";
                response["id"] = id;
                response["result"] = answer;
                return JsonConvert.SerializeObject(response);
            }
            if (id == null)
            {
                Debug.LogError("[RPC] Neither a request nor a response: " + message);
                return null;
            }
            object error;
            if (json.TryGetValue("error", out error) && error != null)
            {
                Dictionary<string, object> fields = error as Dictionary<string, object> ?? new Dictionary<string, object>();
                object code, text, data;
                fields.TryGetValue("code", out code);
                fields.TryGetValue("message", out text);
                fields.TryGetValue("data", out data);
                _handler.error(id.ToString(), Convert.ToInt32(code), text == null ? null : text.ToString(), data as Dictionary<string, object>);
                return null;
            }
            object result;
            json.TryGetValue("result", out result);
            _handler.result(id.ToString(), result);
            return null;
        }
    }
}
