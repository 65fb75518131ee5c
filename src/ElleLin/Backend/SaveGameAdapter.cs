/*
 * Acts as a scene-side front for SaveGameService. Zenject injects a serializer and a request
 * handler, and the Service property builds the service from both the first time it is used. Each
 * public method wraps the caller's optional callbacks and forwards the call to the service.
 * UpdateGame differs from SaveGame: it sends a patch computed from an old and a current snapshot
 * instead of the whole data.
 */
using UnityEngine;
using System;
using BackendService;
using Zenject;

namespace ElleLin.Backend
{

    public class SaveGameAdapter : MonoBehaviour
    {

        #region Data Members

        private ISerializer _serializer;
        private BackendService.RequestHandler
            _requestHandler;

        private SaveGameService _service;

        #endregion

        /// <summary>
        /// Zenject calls this inject method; both values must be present before any public method
        /// runs, because Service needs them.
        /// </summary>
        [Inject]
        private void Contstruct(ISerializer serializer, BackendService.RequestHandler requestHandler)
        {
            _serializer = serializer;
            _requestHandler = requestHandler;
        }

        #region Properties

        /// <summary>
        /// Built lazily. When a dependency is missing, this logs an error and returns null without
        /// caching anything, so the next access tries again.
        /// </summary>
        private SaveGameService Service
        {
            get
            {
                if (_service == null)
                {
                    if (_serializer == null)
                    {
                        Debug.LogError("Couldn't find serializer.");
                        return null;
                    }

                    if (_requestHandler == null)
                    {
                        Debug.LogError("Couldn't find requesthandler.");
                        return null;
                    }

                    // Created once and reused for every later call.
                    _service =
                        new SaveGameService(_requestHandler, _serializer);
                }

                return _service;
            }
        }

        #endregion

        #region Methods

        public void UpdateGame<T>(
            string key,
            T oldLocalData,
            T currentlocalData,
            Action<UpdateSaveGameResponse> callback = null,
            Action<BackendService.RequestHandler.RequestError>
                errorCallback = null)
        {
            // The patch is computed from both snapshots by DiffUtil using the injected serializer,
            // and only that patch goes to UpdateValues, not currentlocalData itself.
            var patchJsons = DiffUtil.GetPatchJson(
                oldLocalData,
                currentlocalData,
                _serializer);

            // Each wrapper forwards the response only when the caller supplied a callback, so the
            // service always receives non-null delegates and a null callback just drops the
            // response.
            var _callback = new Action<UpdateSaveGameResponse>(response =>
            {
                if (callback != null)
                {
                    callback(response);
                }
            });

            var _errorCallback = new Action<BackendService.RequestHandler.RequestError>(
                response =>
                {
                    if (errorCallback != null)
                    {
                        errorCallback(response);
                    }
                });

            Service.UpdateValues(
                key,
                patchJsons,
                _callback,
                _errorCallback
            );
        }

        /// <summary>
        /// Forwards the key and data with no callbacks and no wrappers.
        /// </summary>
        public void SaveGameSync<T>(
            string key,
            T data)
        {
            Service.SaveGameSync(
                key,
                data
            );
        }

        public void SaveGame<T>(
            string key,
            T data,
            Action<SaveGameResponse> callback = null,
            Action<BackendService.RequestHandler.RequestError>
                errorCallback = null)
        {
            var _callback = new Action<SaveGameResponse>(response =>
            {
                if (callback != null)
                {
                    callback(response);
                }
            });

            var _errorCallback = new Action<BackendService.RequestHandler.RequestError>(
                response =>
                {
                    if (errorCallback != null)
                    {
                        errorCallback(response);
                    }
                });

            Service.SaveGame(
                key,
                data,
                _callback,
                _errorCallback
            );
        }

        public void LoadGame<T>(
            string key,
            Action<GetSaveGameResponse<T>>
                callback = null,
            Action<BackendService.RequestHandler.RequestError>
                errorCallback = null)
        {
            var _callback = new Action<GetSaveGameResponse<T>>(response =>
            {
                if (callback != null)
                {
                    callback(response);
                }
            });

            var _errorCallback = new Action<BackendService.RequestHandler.RequestError>(
                response =>
                {
                    if (errorCallback != null)
                    {
                        errorCallback(response);
                    }
                });

            // The explicit type argument fixes the response type, GetSaveGameResponse<T>, that
            // reaches the caller's callback.
            Service.LoadGame<T>(
                key,
                _callback,
                _errorCallback
            );
        }

        /// <summary>
        /// These callbacks have no default values but may still be null, because the wrappers below
        /// check them before forwarding.
        /// </summary>
        public void LoadValues(
            string key,
            string[] values,
            Action<LoadValuesResponse>
                callback,
            Action<BackendService.RequestHandler.RequestError>
                errorCallback)
        {
            var _callback = new Action<LoadValuesResponse>(response =>
            {
                if (callback != null)
                {
                    callback(response);
                }
            });

            var _errorCallback = new Action<BackendService.RequestHandler.RequestError>(
                response =>
                {
                    if (errorCallback != null)
                    {
                        errorCallback(response);
                    }
                });

            Service.LoadValues(
                key,
                values,
                _callback,
                _errorCallback
            );
        }

        /// <summary>
        /// Follows the same wrapping pattern as the other methods; only the key identifies what is
        /// deleted.
        /// </summary>
        public void DeleteGame(
            string key,
            Action<DeleteSaveGameResponse> callback = null,
            Action<BackendService.RequestHandler.RequestError>
                errorCallback = null)
        {
            var _callback = new Action<DeleteSaveGameResponse>(response =>
            {
                if (callback != null)
                {
                    callback(response);
                }
            });

            var _errorCallback = new Action<BackendService.RequestHandler.RequestError>(
                response =>
                {
                    if (errorCallback != null)
                    {
                        errorCallback(response);
                    }
                });

            Service.DeleteGame(
                key,
                _callback,
                _errorCallback);
        }

        #endregion

    }

}
