/*
 * Top-level backend router. Its config calls pass straight to the ConfigController set in the
 * Inspector, which builds the requests and sends them through its endpoints.
 */
using System;
using Teldator.Backend.Controller;
using Teldator.Backend.Response;
using Teldator.Backend.Request;
using UnityEngine;

namespace Teldator.Backend
{
    public class Backend : Router
    {
        [SerializeField] private ConfigController configController;

        public void GetConfig(bool force, Action<GetConfigResponse> result, Action<RequestHandler.Error> error)
        {
            configController.GetConfig(force, result, error);
        }

        public void SetConfig(int version, string data, Action<SetConfigResponse> result, Action<RequestHandler.Error> error)
        {
            configController.SetConfig(version, data, result, error);
        }
    }
}
