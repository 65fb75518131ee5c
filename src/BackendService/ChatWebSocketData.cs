/*
 * Plain serializable data shapes: the Socket.IO payloads exchanged on the chat socket, and the
 * REST responses and chat server record used by ChatBackend. Their field names are the JSON keys
 * that Newtonsoft.Json and the ISerializer read and write.
 */
using UnityEngine;

namespace BackendService
{
    /******* Socket IO Messages ********/

    [System.Serializable]
    public class JoinRoomMessage
    {
        public string roomName;
    }

     [System.Serializable]
    public class ChatUserInfo
    {
        public string _id;
        public string userName;
        public string profileImageURL;
        public string profileLink;
    }

    [System.Serializable]
    public class ClientChatMessageData
    {
        public ChatUserInfo user;
        public string message;
        /// <summary>
        /// ChatService.Send sets this to a Windows file time, in 100-nanosecond ticks since 1601
        /// UTC.
        /// </summary>
        public long timestamp;
    }

    [System.Serializable]
    public class ClientChatMessage
    {
        public ClientChatMessageData data;
        /// <summary>
        /// The user's token, sent with each message alongside the room name.
        /// </summary>
        public string token;
        public string room;
    } 


    /**************************** REST Responses *************************************/

    [System.Serializable]
    public class GetChatInfoResponse : BaseResponse
    {
        public ChatInfoTo chatInfo;
    }

    [System.Serializable]
    public class GetChatInfosResponse : BaseResponse
    {
        public ChatInfoTo[] chatInfos;
    }

    [System.Serializable]
    public class DeleteChatInfoResponse : BaseResponse
    {
        /// <summary>
        /// Count reported by the DELETE call to the chat info endpoint.
        /// </summary>
        public int deleted;
    }


    /**************************** REST Request / Responses Data Classes *************************************/


    [System.Serializable]
    public class ChatInfoTo
    {
        public string[] locales;
        /// <summary>
        /// ChatService joins uri and port as "uri:port" to form the socket address.
        /// </summary>
        public string uri;
        public float workload;
        public int port;
    }
    
}
