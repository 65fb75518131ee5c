/*
 * Manages a Socket.IO chat connection over WebSocket, alongside pass-throughs to the chat REST
 * calls. Connect fetches the server's uri and port through ChatBackend once and caches them.
 * StartChat then builds a single SocketManager, registers handlers for the connect, error,
 * disconnect, message and user-count events, and opens it. On connect the client joins the fixed
 * room, and Send emits messages to that same room together with the user's token. Manager is the
 * shared state: Send and JoinRoom do nothing and IsConnected returns false until it exists, and
 * Disconnect clears it so a later Connect builds a new one.
 */
using UnityEngine;
using BestHTTP.SocketIO;
using BestHTTP.SocketIO.Events;
using BestHTTP.SocketIO.Transports;
using System;
using Newtonsoft.Json;


namespace BackendService
{
    public class ChatService
    {
        private ChatBackend backend;

        // Events
        public static readonly string EVENT_CONNECT = "connect";
        public static readonly string EVENT_DISCONNECT = "disconnect";
        public static readonly string EVENT_ERROR = "error";
        public static readonly string EVENT_MESSAGE = "message";

        /// <summary>
        /// Custom server event that carries the current number of users; its first argument is
        /// parsed as an int.
        /// </summary>
        public static readonly string USER_COUNT = "usercount";

        /// <summary>
        /// Room joined on connect and stamped on every sent message.
        /// </summary>
        const string ROOM = "de";

        /// <summary>
        /// Null until StartChat runs and again after Disconnect. Non-null means a socket manager
        /// has been created, not that the socket is open.
        /// </summary>
        SocketManager Manager;

        private string chatServerUri = null;
        

        public ChatService(RequestHandler requestHandler, ISerializer serializer)
        {
            backend = new ChatBackend(requestHandler, serializer);
        }

        /// <summary>
        /// If the chat info request fails, errorCallback receives the error and no socket is
        /// created. The socket handlers can only fire once StartChat has run.
        /// </summary>
        public void Connect(Action onConnect, Action<object> onError, Action<string> onDisconnect, Action<ClientChatMessageData> onMessage, Action<int> onUserCount, System.Action<RequestHandler.RequestError> errorCallback)
        {
            if(chatServerUri == null)
            {
                System.Action<GetChatInfoResponse> callback = response =>
                {
                    chatServerUri = response.chatInfo.uri + ":" + response.chatInfo.port;
                    StartChat(onConnect, onError, onDisconnect, onMessage, onUserCount);
                };
                backend.GetChatInfo(callback, errorCallback);   
            }
            else
                StartChat(onConnect, onError, onDisconnect, onMessage, onUserCount);
        }

        /// <summary>
        /// Does nothing when a manager already exists, so handlers passed on a second call are
        /// ignored until Disconnect clears the manager.
        /// </summary>
        private void StartChat(Action onConnect, Action<object> onError, Action<string> onDisconnect, Action<ClientChatMessageData> onMessage, Action<int> onUserCount)
        {
            if(Manager == null)
            { 
                SocketOptions options = new SocketOptions();
                options.ConnectWith = TransportTypes.WebSocket;
                // AutoConnect is off so that every handler is registered before Open starts the
                // connection.
                options.AutoConnect = false;

                Manager = new SocketManager(new Uri(chatServerUri + "/socket.io/"), options);

                SocketIOCallback onConnectAction = delegate(Socket socket, Packet packet, object[] args) {
                    Debug.Log("Connected");
                    // The room join is emitted on each connect event, before the caller's
                    // onConnect is notified.
                    JoinRoom();
                    onConnect();
                };

                SocketIOCallback onErrorAction = delegate(Socket socket, Packet packet, object[] args) {
                    object error = args[0];
                    Debug.Log("Error" + error);
                    
                    onError(error);
                };

                SocketIOCallback onNewMessage = delegate(Socket socket, Packet packet, object[] args) {
                    // The message is read from the raw packet with its event name removed, not
                    // from args, and that payload is deserialized as ClientChatMessageData.
                    ClientChatMessageData chatMessage = JsonConvert.DeserializeObject<ClientChatMessageData>(packet.RemoveEventName(true));
                    onMessage(chatMessage);
                } ;

                SocketIOCallback onDisconnected = delegate(Socket socket, Packet packet, object[] args) {
                    object error = args[0];
                    Debug.Log("Disconnected : " + error);
                    
                    // A null reason is passed on as the string "null", so onDisconnect always
                    // receives text.
                    onDisconnect(error == null? "null" : error.ToString());
                };

                SocketIOCallback onNewUserCount = delegate(Socket socket, Packet packet, object[] args) {
                    object newUserCount = args[0];
                    // Parses the argument's text form; a value that is not an integer makes
                    // int.Parse throw FormatException inside the handler.
                    int count = int.Parse(newUserCount.ToString());
                    Debug.Log("user Count : " + count);
                    
                    onUserCount(count);
                };

                Manager.Socket.On(EVENT_CONNECT, onConnectAction);
                Manager.Socket.On(EVENT_ERROR, onErrorAction);
                Manager.Socket.On(EVENT_DISCONNECT, onDisconnected);
                Manager.Socket.On(EVENT_MESSAGE, onNewMessage);
                Manager.Socket.On(USER_COUNT, onNewUserCount);

                Manager.Open();

            }
        }

        private void JoinRoom()
        {
            if(Manager != null)
            {
                JoinRoomMessage message = new JoinRoomMessage(){roomName = ROOM};
                Manager.Socket.Emit("joinroom", JsonConvert.SerializeObject(message));
            }
        }

        public void Disconnect()
        {
            if(Manager != null)
            {
                Manager.Socket.Disconnect();
                // Clearing the manager lets the next Connect create a fresh one while reusing the
                // cached server address.
                Manager = null;
            }
        }   

        public void Send(string message)
        {
            if(Manager != null)
            {
                // The timestamp is DateTime.Now as a Windows file time, the count of
                // 100-nanosecond ticks since 1601 UTC. The user fields and the token come from
                // JWTUtil.
                ClientChatMessage chatMessage = new ClientChatMessage()
                {
                    data = new ClientChatMessageData()
                        {
                            message = message,
                            timestamp = System.DateTime.Now.ToFileTime(),
                            user = new ChatUserInfo()
                            {
                                _id = JWTUtil.GetTokenData().userId,
                                profileImageURL = JWTUtil.GetTokenData().profileImageURL,
                                profileLink = string.Empty,
                                userName = JWTUtil.GetTokenData().name
                            }
                        }, 
                    token = JWTUtil.GetUserToken(),
                    room = ROOM
                };

                // Sent as a JSON string on the same "message" event the client listens on.
                Manager.Socket.Emit(EVENT_MESSAGE, JsonConvert.SerializeObject(chatMessage));
            }
        }

        public bool IsConnected()
        {
            // Requires both a created manager and an open socket.
            return Manager != null && Manager.Socket.IsOpen ;
        }


        /// <summary>
        /// Pass-throughs to ChatBackend; they touch neither the socket state nor the cached
        /// chatServerUri.
        /// </summary>
        internal void GetChatInfo(Action<GetChatInfoResponse> callback, Action<RequestHandler.RequestError> errorCallback)
        {
            backend.GetChatInfo(callback, errorCallback);
        }

        internal void GetChatInfos(string locale, Action<GetChatInfosResponse> callback, Action<RequestHandler.RequestError> errorCallback)
        {
            backend.GetChatInfos(locale, callback, errorCallback);
        }


        public void DeleteChatInfo(ChatInfoTo chatInfo, System.Action<DeleteChatInfoResponse> callback, System.Action<RequestHandler.RequestError> errorCallback)
        {
            backend.DeleteChatInfo(
                        chatInfo: chatInfo,
                        callback: callback,
                        errorCallback: errorCallback
            );
        }

        public void PostChatInfo(ChatInfoTo chatInfo, System.Action<GetChatInfoResponse> callback, System.Action<RequestHandler.RequestError> errorCallback)
        {
            backend.PostChatInfo(
                        chatInfo: chatInfo,
                        callback: callback,
                        errorCallback: errorCallback
            );
        }
    } 
}
