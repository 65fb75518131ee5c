/*
 * Drives SaveGameService through public parameterless methods, one per save-game operation. Each
 * writes either response fields or the RequestError message into statusTxt. Start takes the
 * ISerializer and RequestHandler from the same GameObject, so both must be attached there and
 * Start must have run before any method is used. Three fixed keys separate the stored records:
 * KEY_LEVEL holds an integer, KEY1 a User, and KEY a string dictionary that UpdateKey patches and
 * that LoadValuesKey and LoadGameKey read back. Diff only displays a patch between two
 * LoginRequests and sends nothing.
 */
using System.Collections.Generic;
using BackendService;
using UnityEngine;
using UnityEngine.UI;

public class TestSaveGameAdapter : MonoBehaviour {
    public InputField statusTxt;

    /// <summary>
    /// Matching save, load and delete methods must share a key to reach the same record.
    /// </summary>
    private const string KEY_LEVEL = "level";
    private const string KEY = "123";
    private const string KEY1 = "321";

    private SaveGameService service;
    /// <summary>
    /// save2 changes one value of save1 and adds one entry, which is what UpdateKey turns into a
    /// patch.
    /// </summary>
    private Dictionary<string, string> save1 = new Dictionary<string, string> () {
        { "Iron Maiden", "Number of the Beast" },
        { "Grave Digger", "Heavy Metal Breakdown" },
        { "Slayer", "Show no mercy" },
    };

    private Dictionary<string, object> save2 = new Dictionary<string, object> () {
        { "Iron Maiden", "Number of the Beast" },
        { "Grave Digger", "Heavy Metal Breakdown" },
        { "Slayer", "Reign in Blood" },
        { "Running Wild", "Gates to Purgatory" }
    };

    private ISerializer serializer;

    /// <summary>
    /// The server address comes from RequestHandler.InitializeServer, which must have been called
    /// on that handler before any of these methods sends a request.
    /// </summary>
    void Start () {
        serializer = GetComponent<ISerializer> ();
        RequestHandler requestHandler = GetComponent<RequestHandler> ();
        service = new SaveGameService (requestHandler, serializer);
    }

    public void SaveGame () {
        Debug.Log ("Save Game");
        // The Random.Range values make each saved User differ from the previous one.
        User save = new User (KEY, null, "Google", UnityEngine.Random.Range (1f, 100000f).ToString(), "JaneD", "Jane", "Doe", "jane@mail.example", "male", "de_de", "www1", "www2",
            "adsfkljafer4posdijvapoij" + UnityEngine.Random.Range (1f, 100000f)
        );

        System.Action<SaveGameResponse> callback = (SaveGameResponse response) => {
            statusTxt.text = "success:" + response.success + " modified count:" + response.modifiedCount;
        };

        System.Action<RequestHandler.RequestError> errorCallback = (RequestHandler.RequestError response) => {
            statusTxt.text = response.message;
        };

        // Stored under KEY1, which LoadGame and DeleteGame also use.
        service.SaveGame (KEY1, save, callback, errorCallback);
    }

    public void SaveKingLevel () {
        Debug.Log ("Save King Level Game");

        System.Action<SaveGameResponse> callback = (SaveGameResponse response) => {
            statusTxt.text = "success:" + response.success + " modified count:" + response.modifiedCount;
        };

        System.Action<RequestHandler.RequestError> errorCallback = (RequestHandler.RequestError response) => {
            statusTxt.text = response.message;
        };

        // Saves a bare integer under KEY_LEVEL, with no wrapping object.
        service.SaveGame (KEY_LEVEL, 120, callback, errorCallback);
    }

    public void LoadKingLevel () {
        Debug.Log ("Load King Level Game");

        System.Action<GetSaveGameResponse<int?>> callback = (GetSaveGameResponse<int?> response) => {
            int? level = response.saveGame;
            statusTxt.text = "success:" + response.success + " savedGame:" + (level == null ? "null" : level.ToString ());
        };

        System.Action<RequestHandler.RequestError> errorCallback = (RequestHandler.RequestError response) => {
            statusTxt.text = response.message;
        };

        // Reads the value back as int?, so a null saveGame can be shown as "null".
        service.LoadGame<int?> (KEY_LEVEL, callback, errorCallback);
    }

    public void LoadGame () {
        Debug.Log ("Load Game");

        System.Action<GetSaveGameResponse<User>> callback = (GetSaveGameResponse<User> response) => {
            User loadedUser = response.saveGame;
            statusTxt.text = "success:" + response.success + " savedGame:" + (loadedUser == null ? "null" : loadedUser.ToString ());
        };

        System.Action<RequestHandler.RequestError> errorCallback = (RequestHandler.RequestError response) => {
            statusTxt.text = response.message;
        };

        // Loads the record written by SaveGame as a User.
        service.LoadGame<User> (KEY1, callback, errorCallback);
    }

    public void DeleteGame () {
        Debug.Log ("Delete Game");
        System.Action<DeleteSaveGameResponse> callback = (DeleteSaveGameResponse response) => {
            statusTxt.text = response.success + " id:" + response.id + " deletedEntries:" + response.deletedEntries;
        };

        System.Action<RequestHandler.RequestError> errorCallback = (RequestHandler.RequestError response) => {
            statusTxt.text = response.message;
        };

        service.DeleteGame (KEY1, callback, errorCallback);
    }

    public void SaveGameKey () {
        Debug.Log ("Save Game");

        System.Action<SaveGameResponse> callback = (SaveGameResponse response) => {
            statusTxt.text = "success:" + response.success + " modified count:" + response.modifiedCount + " key: " + response.key;
        };

        System.Action<RequestHandler.RequestError> errorCallback = (RequestHandler.RequestError response) => {
            statusTxt.text = response.message;
        };

        // Writes save1 under KEY, which is the starting point the UpdateKey patch describes.
        service.SaveGame (KEY, save1, callback, errorCallback);
    }

    public void UpdateKey () {
        Debug.Log ("Update");
        
        System.Action<UpdateSaveGameResponse> callback = (UpdateSaveGameResponse response) => {
            statusTxt.text = response.success + string.Empty;
        };

        System.Action<RequestHandler.RequestError> errorCallback = (RequestHandler.RequestError response) => {
            statusTxt.text = response.message;
        };

        // The patch is computed locally from save1 to save2 and sent for KEY. LoadGameKey
        // afterwards checks for the added entry through ContainsKey.
        service.UpdateValues (KEY, DiffUtil.GetPatchJson (save1, save2, serializer), callback, errorCallback);
    }

    public void LoadValuesKey () {
        Debug.Log ("Load Values");

        string[] keys = { "Slayer", "Iron Maiden" };

        System.Action<LoadValuesResponse> callback = (LoadValuesResponse response) => {
            Dictionary<string, object> entries = response.entries;
            // Both requested keys are indexed directly, so an entries dictionary missing either
            // one throws KeyNotFoundException inside the callback.
            statusTxt.text = "success:" + response.success + (entries == null ? " null" : (" Slayer:" + response.entries["Slayer"] + " Iron Maiden:" + response.entries["Iron Maiden"]));
        };

        System.Action<RequestHandler.RequestError> errorCallback = (RequestHandler.RequestError response) => {
            statusTxt.text = response.message;
        };

        service.LoadValues (KEY, keys, callback, errorCallback);
    }

    public void LoadGameKey () {
        Debug.Log ("Load Game");

        System.Action<GetSaveGameResponse<Dictionary<string, string>>> callback = (GetSaveGameResponse<Dictionary<string, string>> response) => {
            Dictionary<string, string> loadedGame = response.saveGame;
            // ContainsKey shows whether save2's added entry reached the stored record, which
            // happens after UpdateKey.
            statusTxt.text = "success:" + response.success + (loadedGame == null ? " null" : (" Slayer:" + loadedGame["Slayer"] + " Iron Maiden:" + loadedGame["Iron Maiden"] + " Contains(Running Wild):" + loadedGame.ContainsKey("Running Wild") + " key:" + response.key));
        };

        System.Action<RequestHandler.RequestError> errorCallback = (RequestHandler.RequestError response) => {
            statusTxt.text = response.message;
        };

        service.LoadGame<Dictionary<string, string>> (KEY, callback, errorCallback);
    }

    public void DeleteGameKey () {
        Debug.Log ("Delete Game");
        System.Action<DeleteSaveGameResponse> callback = (DeleteSaveGameResponse response) => {
            statusTxt.text = "success:" + response.success + " id:" + response.id + " deletedEntries:" + response.deletedEntries + " key:" + response.key;
        };

        System.Action<RequestHandler.RequestError> errorCallback = (RequestHandler.RequestError response) => {
            statusTxt.text = response.message;
        };

        // Deletes the KEY record, separate from the KEY1 record removed by DeleteGame.
        service.DeleteGame (KEY, callback, errorCallback);
    }

    public void Diff () {
        // The two requests differ only in pin and in data.token, which becomes null in the second.
        LoginRequest lr1 = new LoginRequest { pin = 123, socialContext = "de", data = new LoginRequest.Data { socialProfileId = "abc", token = "abc" } };
        LoginRequest lr2 = new LoginRequest { pin = 1234, socialContext = "de", data = new LoginRequest.Data { socialProfileId = "abc", token = null } };

        // string.Concat joins each PatchObject's ToString() result with no separator.
        statusTxt.text = string.Concat<PatchObject> (DiffUtil.GetPatchJson (lr1, lr2, serializer));
    }
}
