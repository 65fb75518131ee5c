/*
 * Test harness driving ChatService from UI buttons. Start builds the service from sibling
 * RequestHandler and ISerializer components. Public methods connect, send, disconnect, and post,
 * read or delete chat-info records, and every result is appended as a line to the shared chatLog.
 * Update then drains chatLog into a five-line scrolling text. Start must run before any button
 * method, since they all use chatService.
 */
using BackendService;
using UnityEngine;
using UnityEngine.UI;

public class TestChatAdapter : MonoBehaviour
{
    BackendService.ChatService chatService;
    /// <summary>
    /// Buffer filled by callbacks and emptied by Update; the connection callbacks lock it before
    /// adding, and Update locks it while draining.
    /// </summary>
    protected System.Collections.Generic.List<string> chatLog = new System.Collections.Generic.List<string>();
    public static string[] localeDe = { "de_de" };
    /// <summary>
    /// Fixed chat-info records posted by Populate. INFO1 and INFO2 share the de_de locale, INFO3
    /// uses default, and only INFO2 is later altered by SaveChatInfo.
    /// </summary>
    ChatInfoTo INFO1 = new BackendService.ChatInfoTo { uri = "localhost", workload = 0.5f, port = 8080, locales = localeDe };
    ChatInfoTo INFO2 = new BackendService.ChatInfoTo { uri = "localhost", workload = 0.75f, port = 8080, locales = localeDe };
    ChatInfoTo INFO3 = new BackendService.ChatInfoTo { uri = "localhost", workload = 0.76f, port = 8080, locales = new string[] { "default" } };
	/// <summary>
	/// Rolling window of at most five displayed lines.
	/// </summary>
	public System.Collections.Generic.List<string> txtList;
    public Text statusTxt;
    public InputField msgInput;
    private void Start()
    {
        
        // Both components must be on this same GameObject, since GetComponent returns null
        // otherwise.
        var serializer = GetComponent<BackendService.ISerializer>();
        var requestHandler = GetComponent<BackendService.RequestHandler>();
		chatService = new BackendService.ChatService(requestHandler, serializer);

    }

    void Update()
    {
        // Drains pending lines into txtList, dropping the oldest so that at most five remain. For
        // example, with three lines shown and four new ones arriving, the first two shown are
        // removed. The text is then rebuilt from scratch, one line per entry.
        if (chatLog.Count > 0)
        {
            lock (chatLog)
            {
                foreach (var chat in chatLog)
                {
                    txtList.Add(chat);
                    if (txtList.Count > 5)
                    {
                        txtList.RemoveAt(0);
                    }
                }
                statusTxt.text = string.Empty;
                foreach (var chat in txtList)
                {
                    statusTxt.text += chat + "\n";
                }

                Debug.Log(statusTxt.text);

                // Cleared while the lock is still held, so locked writers cannot add a line
                // between display and clearing.
                chatLog.Clear();
                statusTxt.enabled = false;
                statusTxt.enabled = true;
            }
        }

        
    }

    /// <summary>
    /// Connects only when not already connected, and wires each chat event to a callback that
    /// records a line in chatLog for Update to show.
    /// </summary>
    public void Connect()
    {
        if (!chatService.IsConnected())
        {
            System.Action connectedCallback = delegate
            {
                Debug.Log("connected");
                lock (chatLog)
                {
                    chatLog.Add("connected");
                }
            };

            System.Action<object> errorCallback = delegate (object data)
            {
                lock (chatLog)
                {
                    chatLog.Add("error: " + data);
                }
                Debug.Log("error");
            };

            System.Action<string> disconnectCallback = delegate (string reason)
            {
                lock (chatLog)
                {
                    chatLog.Add("disconnected");
                }
                Debug.Log("disconnected");
            };

            System.Action<BackendService.ClientChatMessageData> recieveChatMessageCallback = delegate (BackendService.ClientChatMessageData message)
            {
                lock (chatLog)
                {
                    chatLog.Add(message.user.userName + ": " + message.message);
                }
            };

            System.Action<int> userCountChangedCallback = delegate (int userCount)
            {
                lock (chatLog)
                {
                    chatLog.Add(userCount + " user im chat");
                }
                Debug.Log(userCount);
            };

            // Connection failures are kept here and logged with their response body.
            System.Collections.Generic.List<RequestHandler.RequestError> errorList = new System.Collections.Generic.List<RequestHandler.RequestError>();
            System.Action<BackendService.RequestHandler.RequestError> notPossibleToConnect = delegate (BackendService.RequestHandler.RequestError response)
            {
                errorList.Add(response);
                foreach (var err in errorList)
                {
                    chatLog.Add("error:" + err + " body:" + err.body);
                }
            };
            chatService.Connect(connectedCallback, errorCallback, disconnectCallback, recieveChatMessageCallback, userCountChangedCallback, notPossibleToConnect);
        }

    }

    /// <summary>
    /// Does nothing when no connection is open.
    /// </summary>
    public void Disconnect()
    {
        if (chatService.IsConnected())
        {
            chatService.Disconnect();
        }
    }

    public void Send()
    {
        if (chatService.IsConnected())
        {
            // The input field is cleared only after its text has been handed to the service.
            chatService.Send(msgInput.text);
            msgInput.text = string.Empty;
        }
    }

    /// <summary>
    /// Posts all three fixed records in turn; each reply, success or error, adds a line to chatLog.
    /// </summary>
    public void Populate()
    {
        System.Collections.Generic.List<RequestHandler.RequestError> errorList = new System.Collections.Generic.List<RequestHandler.RequestError>();
        System.Action<BackendService.GetChatInfoResponse> populateCallback = delegate (BackendService.GetChatInfoResponse response)
        {
            // Each success line starts with the bool; a reply carrying INFO1 reads 'True
            // locale:de_de uri:localhost usage:0.5'. Any errors collected so far are then listed
            // after it.
            chatLog.Add(response.success + ChatInfoToString(response.chatInfo));
            foreach (var err in errorList)
            {
                chatLog.Add("error:" + err + " body:" + err.body);
            }
        };

        System.Action<BackendService.RequestHandler.RequestError> populateErrorCallback = delegate (BackendService.RequestHandler.RequestError response)
        {
            errorList.Add(response);
            foreach (var err in errorList)
            {
                chatLog.Add("error:" + err + " body:" + err.body);
            }
        };


        chatService.PostChatInfo(INFO1, populateCallback, populateErrorCallback);
        chatService.PostChatInfo(INFO2, populateCallback, populateErrorCallback);
        chatService.PostChatInfo(INFO3, populateCallback, populateErrorCallback);
    }

    /// <summary>
    /// Requests a single chat-info record and logs it, or logs the error message.
    /// </summary>
    public void GetLocale()
    {
        Debug.Log("Get Locale");
        System.Action<GetChatInfoResponse> getLocaleCallback = delegate (GetChatInfoResponse response)
        {
            chatLog.Add("success:" + response.success + ChatInfoToString(response.chatInfo));
        };

        System.Action<BackendService.RequestHandler.RequestError> getLocaleErrorCallback = delegate (BackendService.RequestHandler.RequestError response)
        {
            chatLog.Add(response.message);
        };
        chatService.GetChatInfo(getLocaleCallback, getLocaleErrorCallback);
    }

    /// <summary>
    /// Lists the chat-info records for the first entry of localeDe, one chatLog line per record.
    /// </summary>
    public void GetLocales()
    {
        Debug.Log("Get Locales");
        System.Action<GetChatInfosResponse> getLocaleCallback = delegate (GetChatInfosResponse response)
        {
            chatLog.Add("success:" + response.success + string.Empty);
            foreach (ChatInfoTo ci in response.chatInfos)
            {
                chatLog.Add(ChatInfoToString(ci));
            }

        };

        System.Action<BackendService.RequestHandler.RequestError> getLocalesErrorCallback = delegate (BackendService.RequestHandler.RequestError response)
        {
            chatLog.Add(response.message);
        };
        chatService.GetChatInfos(localeDe[0], getLocaleCallback, getLocalesErrorCallback);
    }

    /// <summary>
    /// Deletes the INFO1 record and logs the deleted count the server reports.
    /// </summary>
    public void DeleteChatInfo()
    {
        Debug.Log("Delete Chat Info");
        System.Action<DeleteChatInfoResponse> deleteChatInfo = delegate (DeleteChatInfoResponse response)
        {
            chatLog.Add("success:" + response.success + " deletes:" + response.deleted);
        };

        System.Action<BackendService.RequestHandler.RequestError> deleteChatInfoError = delegate (BackendService.RequestHandler.RequestError response)
        {
            chatLog.Add(response.message);
        };
        chatService.DeleteChatInfo(INFO1, deleteChatInfo, deleteChatInfoError);
    }

    public void SaveChatInfo()
    {
        Debug.Log("SaveChatInfo");
        System.Action<BackendService.GetChatInfoResponse> saveCallback = delegate (BackendService.GetChatInfoResponse response)
        {
            chatLog.Add("success:" + response.success + ChatInfoToString(response.chatInfo));
        };

        System.Action<BackendService.RequestHandler.RequestError> saveCallbackError = delegate (BackendService.RequestHandler.RequestError response)
        {
            chatLog.Add(response.message);
        };

        // Gives INFO2 a random workload between 0 and 1 before posting. The field keeps this
        // value, so a later Populate posts the changed INFO2.
        INFO2.workload = UnityEngine.Random.Range(0f, 1f);
        chatService.PostChatInfo(INFO2,saveCallback, saveCallbackError);
    }

    /// <summary>
    /// Formats a record for the log. A null record or null locales print as 'null', and locales are
    /// comma-joined, e.g. ' locale:de_de uri:localhost usage:0.75'.
    /// </summary>
    private string ChatInfoToString(ChatInfoTo ci)
    {
        if(ci == null)
        {
            return "null";
        }
        string locales = ci.locales == null ? "null" : string.Join(",", ci.locales);
        return " locale:" + locales + " uri:" + ci.uri + " usage:" + ci.workload;
    }
}
