/*
 * Sends user-related requests. SetVersion reports this device's id together with the running
 * Application.version, and Load fetches the stored user record.
 */
using System;
using Teldator.Backend.Request;
using Teldator.Backend.Response;
using UnityEngine;
using UnityEngine.Networking;

namespace Teldator.Backend.Controller
{
	public class UserController : Controller
	{
        [SerializeField] private EndPoint setVersion;
        [SerializeField] private EndPoint load;
        [SerializeField] private EndPoint save;

        public void SetVersion(Action<SetVersionResponse> result, Action<RequestHandler.Error> error)
        {
            // The id is MD5Hash.GenerateInt of the device's unique identifier as a string, the
            // same derivation ConfigController uses.
            setVersion.Request<SetVersionResponse>(new SetVersionRequest(MD5Hash.GenerateInt(SystemInfo.deviceUniqueIdentifier).ToString(), Application.version), result, error);
        }

        public void Load(Action<LoadResponse> result, Action<RequestHandler.Error> error)
        {
            // The response is passed on to result unchanged.
            load.Request<LoadResponse>(new LoadRequest(MD5Hash.GenerateInt(SystemInfo.deviceUniqueIdentifier).ToString()), (r) =>
                {
                    result(r);
                },
                error
            );
        }
    }
}
