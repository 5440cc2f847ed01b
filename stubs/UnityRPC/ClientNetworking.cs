// Stand-in for the Unity_RPC library, written from its callers in 006_ZentaRa (not the original library):
// a UNET client that sends requests and notifications and polls for the server's messages.
// To the server: what sendToServer makes of the JSON (here UTF-8). From the server: UTF-8 JSON.
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

namespace Unity_RPC
{
    public class ClientNetworking
    {
        protected int _hostId;
        protected int _connectionId;
        protected string _ip;
        protected int _port;

        readonly IRPCParser _parser;
        readonly byte[] _buffer = new byte[65535];

        public bool isConnected { get; private set; }

        public ClientNetworking(IRPCParser parser, string ip, int port)
        {
            _parser = parser;
            _ip = ip;
            _port = port;
            NetworkTransport.Init();
            ConnectionConfig config = new ConnectionConfig();
            config.AddChannel(QosType.ReliableFragmented);
            _hostId = NetworkTransport.AddHost(new HostTopology(config, 1));
        }

        public void connect()
        {
            byte error;
            _connectionId = NetworkTransport.Connect(_hostId, _ip, _port, 0, out error);
            if ((NetworkError)error != NetworkError.Ok)
                OnError((NetworkError)error, _connectionId);
        }

        public void disconnect()
        {
            byte error;
            NetworkTransport.Disconnect(_hostId, _connectionId, out error);
            isConnected = false;
        }

        // Hands every waiting message to the parser and sends the parser's answers back.
        public void Update()
        {
            int hostId, connectionId, channelId, size;
            byte error;
            NetworkEventType type;
            do
            {
                type = NetworkTransport.Receive(out hostId, out connectionId, out channelId, _buffer, _buffer.Length, out size, out error);
                if ((NetworkError)error != NetworkError.Ok)
                {
                    OnError((NetworkError)error, connectionId);
                    continue;
                }
                switch (type)
                {
                    case NetworkEventType.ConnectEvent:
                        OnConnected(_buffer, connectionId);
                        break;
                    case NetworkEventType.DisconnectEvent:
                        OnDisconnected(_buffer, connectionId);
                        break;
                    case NetworkEventType.DataEvent:
                        string answer = _parser.parse(Encoding.UTF8.GetString(_buffer, 0, size));
                        if (answer != null)
                            sendToServer(answer);
                        break;
                }
            } while (type != NetworkEventType.Nothing);
        }

        public void sendRequest(string method, string responseName, Dictionary<string, object> parameters)
        {
            sendToServer(_parser.request(method, responseName, parameters));
        }

        public void sendNotification(string method, Dictionary<string, object> parameters)
        {
            sendToServer(_parser.request(method, null, parameters));
        }

        protected virtual void OnConnected(byte[] buffer, int connectionId)
        {
            isConnected = true;
            Debug.Log(string.Format("[Network Layer] Connected to {0}:{1}, connectionId: {2}", _ip, _port, connectionId));
        }

        protected virtual void OnDisconnected(byte[] buffer, int connectionId)
        {
            isConnected = false;
            Debug.Log(string.Format("[Network Layer] Disconnected from {0}:{1}, connectionId: {2}", _ip, _port, connectionId));
        }

        protected virtual void OnError(NetworkError networkError, int connectionId)
        {
            Debug.LogError(string.Format("[Network Layer] Error {0} with {1}:{2}, connectionId: {3}", networkError, _ip, _port, connectionId));
        }

        protected virtual void sendToServer(string json)
        {
            byte error;
            byte[] buffer = Encoding.UTF8.GetBytes(json);
            NetworkTransport.Send(_hostId, _connectionId, 0, buffer, buffer.Length, out error);
            if ((NetworkError)error != NetworkError.Ok)
                OnError((NetworkError)error, _connectionId);
        }
    }
}
