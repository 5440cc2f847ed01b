// Stand-in for the Unity_RPC library, written from its callers in 006_ZentaRa (not the original library):
// the listeners of responses, notifications and requests from the server.
using System.Collections.Generic;

namespace Unity_RPC
{
    public delegate void NotificationAction(IDictionary<string, object> data);
    public delegate void ResponseAction(object result);
    public delegate void ErrorAction(int code, string message, IDictionary<string, object> data);
    public delegate object RequestAction(IDictionary<string, object> parameters);

    public interface IRPCListener
    {
        void addNotificationListener(string name, NotificationAction handler);
        void removeNotificationListener(string name, NotificationAction handler);
        void addResponseListener(string responseName, ResponseAction onResult, ErrorAction onError);
    }

    // A notification goes to every listener of its name; a response to the last listener added for its name.
    public class RPCHandler : IRPCListener
    {
        readonly Dictionary<string, NotificationAction> _notifications = new Dictionary<string, NotificationAction>();
        readonly Dictionary<string, ResponseAction> _results = new Dictionary<string, ResponseAction>();
        readonly Dictionary<string, ErrorAction> _errors = new Dictionary<string, ErrorAction>();
        readonly Dictionary<string, RequestAction> _requests = new Dictionary<string, RequestAction>();

        public void addNotificationListener(string name, NotificationAction handler)
        {
            NotificationAction listeners;
            _notifications.TryGetValue(name, out listeners);
            _notifications[name] = listeners + handler;
        }

        public void removeNotificationListener(string name, NotificationAction handler)
        {
            NotificationAction listeners;
            if (_notifications.TryGetValue(name, out listeners))
                _notifications[name] = listeners - handler;
        }

        public void addResponseListener(string responseName, ResponseAction onResult, ErrorAction onError)
        {
            _results[responseName] = onResult;
            _errors[responseName] = onError;
        }

        public void addRequestListener(string method, RequestAction handler)
        {
            _requests[method] = handler;
        }

        internal void notification(string name, IDictionary<string, object> data)
        {
            NotificationAction listeners;
            if (_notifications.TryGetValue(name, out listeners) && listeners != null)
                listeners(data);
        }

        internal void result(string responseName, object result)
        {
            ResponseAction listener;
            if (_results.TryGetValue(responseName, out listener) && listener != null)
                listener(result);
        }

        internal void error(string responseName, int code, string message, IDictionary<string, object> data)
        {
            ErrorAction listener;
            if (_errors.TryGetValue(responseName, out listener) && listener != null)
                listener(code, message, data);
        }

        // False when no handler is registered for the method.
        internal bool request(string method, IDictionary<string, object> parameters, out object answer)
        {
            RequestAction handler;
            answer = null;
            if (!_requests.TryGetValue(method, out handler))
                return false;
            answer = handler(parameters);
            return true;
        }
    }
}
