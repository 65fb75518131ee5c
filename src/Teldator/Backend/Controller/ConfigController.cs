/*
 * Groups three config-related endpoints and builds the request object for each call. Results and
 * errors come back through the caller's callbacks once the endpoint's request handler finishes.
 */
using System;
using Teldator.Backend.Request;
using Teldator.Backend.Response;
using UnityEngine;

namespace Teldator.Backend.Controller
{
    public class ConfigController : Controller
    {
        [SerializeField] private EndPoint getPayments;
        [SerializeField] private EndPoint getConfig;
        [SerializeField] private EndPoint setConfig;

        public void GetPayments(Action<GetPaymentsResponse> result, Action<RequestHandler.Error> error)
        {
            // The user id sent is MD5Hash.GenerateInt of the device's unique identifier, written
            // as a decimal string.
            getPayments.Request<GetPaymentsResponse>(new GetPaymentsRequest(MD5Hash.GenerateInt(SystemInfo.deviceUniqueIdentifier).ToString()), result, error);
        }

        public void GetConfig(bool force, Action<GetConfigResponse> result, Action<RequestHandler.Error> error)
        {
            getConfig.Request<GetConfigResponse>(new GetConfigRequest(MD5Hash.GenerateInt(SystemInfo.deviceUniqueIdentifier).ToString(), force), result, error);
        }

        public void SetConfig(int version, string data, Action<SetConfigResponse> result, Action<RequestHandler.Error> error)
        {
            // Unlike the two calls above, setting the config sends no user id, only the version
            // and the data.
            setConfig.Request<SetConfigResponse>(new SetConfigRequest(version, data), result, error);
        }
    }
}
