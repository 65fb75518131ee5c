/*
 * Defines the JSON request and response shapes for the save-game endpoints and the two layers that
 * send them. SaveGameService is the public entry point. It rejects a key or data that is null or
 * whose ToString() is "null", builds a SaveGameRequest or UpdateSaveGameRequest, and hands it to
 * SaveGameBackend. SaveGameBackend serializes the request, checks the serialized text for save
 * payloads, and calls RequestHandler with "/savegame" or "/savegame/values" plus a query built
 * from the key. Every call is flagged as authenticated.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace BackendService
{
    [Serializable]
    public class SaveGameRequest
    {
        [SerializeField]
        public string key;
        /// <summary>
        /// Holds any object; its JSON shape is whatever the injected serializer produces for it.
        /// </summary>
        public System.Object saveGame;
    }

    [Serializable]
    public class UpdateSaveGameRequest
    {
        [SerializeField]
        public PatchObject[] patchJson;
        public string key;
    }

    [Serializable]
    public class DeleteSaveGameResponse : BaseResponse
    {
        public string id;
        public int deletedEntries;
        public string key;
    }

    [Serializable]
    public class GetSaveGameResponse<T> : BaseResponse
    {
        public string id;
        /// <summary>
        /// Typed by the T chosen in LoadGame&lt;T&gt;; the serializer must be able to map the
        /// stored JSON onto it.
        /// </summary>
        public T saveGame;
        public string key;
    }

    [Serializable]
    public class LoadValuesResponse : BaseResponse
    {
        /// <summary>
        /// Values arrive as object, so their runtime types depend on how the serializer decodes
        /// them.
        /// </summary>
        public Dictionary<string, System.Object> entries;
    }

    [Serializable]
    public class SaveGameResponse : BaseResponse
    {
        public int modifiedCount;
        public string key;
    }

    [Serializable]
    public class UpdateSaveGameResponse : BaseResponse
    {
        public int updatedValues;
    }


    // Low level logic of the rest call.
    public class SaveGameBackend
    {
        /// <summary>
        /// Raised locally, before any request, when serializing the request yields an empty string
        /// or the text "null".
        /// </summary>
        public static readonly RequestHandler.RequestError ErrorSaveDataIsNull = new RequestHandler.RequestError { responsCode = 5000, message = "Serialized SaveData is null" };

        private RequestHandler requestHandler;
        private ISerializer serializer;

        internal SaveGameBackend(RequestHandler requestHandler, ISerializer serializer)
        {
            this.requestHandler = requestHandler;
            this.serializer = serializer;
            // Missing dependencies are only logged here; calls that use them later will fail when
            // they reach them.
            if (requestHandler == null)
            {
                Debug.LogError("requestHandler not set");
            }

            if (serializer == null) Debug.LogError("serializer is null");
        }

        /// <summary>
        /// An authenticated POST with no callbacks. An unusable payload is only logged, because no
        /// error callback exists.
        /// </summary>
        internal void SaveGameSync(SaveGameRequest saveGameRequest)
        {
            var dataSerialized = serializer.SerializeObject(saveGameRequest);
            if (!checkNullAndThrow(dataSerialized, ErrorSaveDataIsNull, null)) this.requestHandler.ExecuteSendAndForgetPostCall("/savegame", string.Empty, dataSerialized, true);

        }

        internal void SaveGame(SaveGameRequest saveGameRequest, Action<SaveGameResponse> callback, Action<RequestHandler.RequestError> errorCallback)
        {
            string dataSerialized = serializer.SerializeObject(saveGameRequest);
            // The request is sent only when the check returns false, meaning the payload is
            // usable.
            if (!checkNullAndThrow(dataSerialized, ErrorSaveDataIsNull, errorCallback)) this.requestHandler.ExecutePostCall<SaveGameResponse>("/savegame", string.Empty, dataSerialized, true, callback, errorCallback);
        }

        internal void LoadGame<T>(string key, Action<GetSaveGameResponse<T>> callback, Action<RequestHandler.RequestError> errorCallback)
        {
            this.requestHandler.ExecuteGetCall<GetSaveGameResponse<T>>("/savegame", CreateKeyQueryParam(key), true, callback, errorCallback);
        }

        internal void DeleteGame(string key, Action<DeleteSaveGameResponse> callback, Action<RequestHandler.RequestError> errorCallback)
        {
            this.requestHandler.ExecuteDeleteCall<DeleteSaveGameResponse>("/savegame", CreateKeyQueryParam(key), true, callback, errorCallback);
        }

        internal void UpdateValues(UpdateSaveGameRequest entries, Action<UpdateSaveGameResponse> callback, Action<RequestHandler.RequestError> errorCallback)
        {
            // Serialized with Json.NET's JsonConvert instead of the injected serializer, and not
            // passed through checkNullAndThrow.
            string dataSerialized = JsonConvert.SerializeObject(entries);
            this.requestHandler.ExecutePostCall<UpdateSaveGameResponse>("/savegame/values", string.Empty, dataSerialized, true, callback, errorCallback);
        }

        internal void LoadValues(string key, string[] values, Action<LoadValuesResponse> callback, Action<RequestHandler.RequestError> errorCallback)
        {
            // With key "123" and values {"a","b"}, the query becomes "?key=123&values=a,b".
            var valuesQuery = CreateValuesQuery(values);
            this.requestHandler.ExecuteGetCall<LoadValuesResponse>("/savegame/values", CreateKeyQueryParam(key) + valuesQuery, true, callback, errorCallback);
        }

        private string CreateValuesQuery(string[] values)
        {
            // Joins values with commas after "&values=", inserting each one as given. An empty
            // array yields just "&values=".
            string output = "&values=";
            for (int i = 0; i < values.Length; i++)
            {
                output += values[i];
                if (i != values.Length - 1)
                {
                    output += ",";
                }
            }

            return output;
        }

        private string CreateKeyQueryParam(string key)
        {
            // A null key yields no query, so the request targets the bare path. SaveGameService
            // rejects null keys before they get here.
            return key == null ? string.Empty : "?" + "key" + "=" + key;
        }

        /// <summary>
        /// Returns true when the payload is unusable. On that path it also passes error to
        /// errorCallback, if one is given, and logs. It does not throw.
        /// </summary>
        private bool checkNullAndThrow(string serializedData, RequestHandler.RequestError error, Action<RequestHandler.RequestError> errorCallback)
        {
            if (string.IsNullOrEmpty(serializedData) || serializedData == "null")
            {
                if (errorCallback != null)
                    errorCallback(error);
                Debug.LogError(this.GetType().ToString() + " SAVEGAME Error : " + serializedData);
            }

            return (string.IsNullOrEmpty(serializedData) || serializedData == "null");
        }
    }

    /// <summary>
    /// Access to Backend Savegame Service
    /// </summary>
    public class SaveGameService
    {
        /// <summary>
        /// Codes 5000 and 5001 are set locally and delivered straight to errorCallback, so they
        /// never pass through the 401 re-login wrapper.
        /// </summary>
        public static readonly RequestHandler.RequestError ErrorSaveDataIsNull = new RequestHandler.RequestError { responsCode = 5000, message = "SaveData is null" };
        public static readonly RequestHandler.RequestError ErrorSaveKeyIsNull = new RequestHandler.RequestError { responsCode = 5001, message = "Key is null" };

        private SaveGameBackend backend;

        public SaveGameService(RequestHandler requestHandler, ISerializer serializer)
        {
            backend = new SaveGameBackend(requestHandler, serializer);
        }

        /// <summary>
        /// Updates a saveGame with diff requests. Anyway there mustn't be a change.
        /// Creates a new save Game as well!
        /// Diffrent to LoadValues Method, as here we know the create the old saveGame and a diff og the new.
        /// </summary>
        public void UpdateValues(string key, PatchObject[] patchJson, Action<UpdateSaveGameResponse> callback, Action<RequestHandler.RequestError> errorCallback)
        {
            // Both checks get a null callback, so a bad key or patch is only logged and the
            // caller's errorCallback is never invoked.
            if (checkNullAndThrow(key, ErrorSaveKeyIsNull, null) || checkNullAndThrow(patchJson, ErrorSaveDataIsNull, null)) return;

            var update = new UpdateSaveGameRequest
            {
                key = key,
                patchJson = patchJson
            };
            backend.UpdateValues(update, callback, errorCallback);
        }

        /// <summary>
        /// Load values from game with specific key.
        /// Only be used if the loaded game has the same data structure
        /// of the object calling loadValues!
        /// Not `load the complete game beforehand
        /// </summary>
        public void LoadValues(string key, string[] values, Action<LoadValuesResponse> callback,
            Action<RequestHandler.RequestError> errorCallback)
        {
            if (checkNullAndThrow(key, ErrorSaveKeyIsNull, errorCallback)) return;

            backend.LoadValues(key, values, callback, errorCallback);
        }

        /// <summary>
        /// Returns the saveGame deserialized as given type dataType. If there is no save game an error callback is triggered
        /// </summary>
        public void LoadGame<T>(string key, Action<GetSaveGameResponse<T>> callback,
            Action<RequestHandler.RequestError> errorCallback)
        {
            if (checkNullAndThrow(key, ErrorSaveKeyIsNull, errorCallback)) return;

            backend.LoadGame<T>(key, callback, errorCallback);
        }

        /// <summary>
        /// Saves the given SaveGameData serialized as Json.
        /// Overwrites existing.
        /// </summary>
        public void SaveGameSync(string key, System.Object saveGameData)
        {
            // No callbacks exist on this path, so validation failures are only logged.
            if (checkNullAndThrow(key, ErrorSaveKeyIsNull, null) || checkNullAndThrow(saveGameData, ErrorSaveDataIsNull, null)) return;

            var request = new SaveGameRequest
            {
                key = key,
                saveGame = saveGameData
            };
            backend.SaveGameSync(request);
        }

        /// <summary>
        ///  Saves the given SaveGameData serialized as Json.
        /// Overwrites existing.
        /// </summary>
        public void SaveGame(string key, System.Object saveGameData, Action<SaveGameResponse> callback, Action<RequestHandler.RequestError> errorCallback)
        {
            // If the key fails, the data check is skipped, so at most one error reaches
            // errorCallback.
            if (checkNullAndThrow(key, ErrorSaveKeyIsNull, errorCallback) || checkNullAndThrow(saveGameData, ErrorSaveDataIsNull, errorCallback)) return;

            var request = new SaveGameRequest
            {
                key = key,
                saveGame = saveGameData
            };
            backend.SaveGame(request, callback, errorCallback);
        }

        /// <summary>
        /// Deletes saveGame data from user. If nothing exists, warning is sent to callback
        /// </summary>
        public void DeleteGame(string key, Action<DeleteSaveGameResponse> callback,
            Action<RequestHandler.RequestError> errorCallback)
        {
            if (checkNullAndThrow(key, ErrorSaveKeyIsNull, errorCallback)) return;

            backend.DeleteGame(key, callback, errorCallback);
        }


        /// <summary>
        /// Besides null, rejects any object whose ToString() returns "null", such as the string key
        /// "null". Returns true so callers stop before contacting the backend.
        /// </summary>
        private bool checkNullAndThrow(System.Object o, RequestHandler.RequestError error, Action<RequestHandler.RequestError> errorCallback)
        {
            if (o == null || o.ToString() == "null")
            {
                if (errorCallback != null)
                    errorCallback(error);
                Debug.LogError(this.GetType().ToString() + " SAVEGAME Error : " + o);
            }

            return (o == null || o.ToString() == "null");
        }
    }
}
