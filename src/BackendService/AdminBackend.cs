/*
 * Turns admin operations into HTTP calls. Each method builds a path under /admin and an optional
 * query string, and for POST calls a body from the injected serializer. It then hands these, with
 * the caller's success and error callbacks, to the request handler, so results arrive only through
 * those callbacks. The boolean passed to the handler is true for every call except admin login and
 * default account creation. The constructor is internal, and AdminService creates the instance and
 * forwards to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BackendService
{
    public class AdminBackend
    {
        private RequestHandler requestHandler;
        private ISerializer serializer;

        /// <summary>
        /// Null dependencies are only logged as errors; the instance is still built and keeps them.
        /// </summary>
        internal AdminBackend(RequestHandler requestHandler, ISerializer serializer)
        {
            this.requestHandler = requestHandler;
            this.serializer = serializer;

            if(requestHandler == null)
            {
                Debug.LogError("requestHandler not set");
            }
            if(serializer == null)
            {
                Debug.LogError("serializer is null");
            }
        }

        internal void CreateAccount(AdminLoginRequest userData, Action<LoginResponse> callback, Action<RequestHandler.RequestError> errorCallback)
        {
            var serializedObj = serializer.SerializeObject(userData);

            requestHandler.ExecutePostCall<LoginResponse>("/admin/createAccount", string.Empty, serializedObj, true, callback, errorCallback);
        }

        internal void AdminLogin(LoginAdminRequest loginData, Action<LoginResponse> callback, Action<RequestHandler.RequestError> errorCallback)
        {
            var serializedObj = serializer.SerializeObject(loginData);
            requestHandler.ExecutePostCall<LoginResponse>("/admin/login", string.Empty, serializedObj, false, callback, errorCallback);
        }

        internal void RefreshToken(Action<RefreshTokenResponse> callback, Action<RequestHandler.RequestError> errorCallback)
        {
            requestHandler.ExecuteGetCall<RefreshTokenResponse>("/admin/refreshtoken", string.Empty, true, callback, errorCallback);
        }

        internal void DeleteUser(string userId, bool ban, Action<DeleteUserResponse> callback, Action<RequestHandler.RequestError> errorCallback)
        {
            // Example: userId "u1" with ban true gives "?userId=u1&ban=true", while ban false
            // gives only "?userId=u1".
            var param = "?userId=" + userId + (ban ? "&ban=true" : string.Empty);
            requestHandler.ExecuteDeleteCall<DeleteUserResponse>("/admin/deleteUser", param, true, callback, errorCallback);
        }

        /// <summary>
        /// Each null bound is left out of the query. Example: from 20 and limit 10 give
        /// "?from=20&amp;limit=10", and only limit 10 gives "?limit=10". Both null give an empty
        /// string, so no "?" is sent.
        /// </summary>
        internal void GetBannedUsers(int? from, int? limit, Action<GetBannedUsersResponse> callback, Action<RequestHandler.RequestError> errorCallback)
        {
            var param = new List<string>();
            if(from != null)
            {
                param.Add("from=" + from);
            }
            if(limit != null)
            {
                param.Add("limit=" + limit);
            }

            var paramString = param.Count > 0 ? "?" + string.Join("&", param.ToArray()) : string.Empty;

            requestHandler.ExecuteGetCall<GetBannedUsersResponse>("/admin/getBannedUsers", paramString, true, callback, errorCallback);
        }

        /// <summary>
        /// Sends exactly one identifier: the first non-null of userId, socialProfileId and email,
        /// in that order, escaped with Uri.EscapeDataString. Example: userId "a b" gives
        /// "?userId=a%20b" and the other two are ignored. If all three are null the query string is
        /// empty.
        /// </summary>
        internal void DeleteBan(string userId, string socialProfileId, string email,
            Action<DeleteBanResponse> callback, Action<RequestHandler.RequestError> errorCallback)
        {
            var param = "?";
            if(userId != null)
            {
                param += "userId=" + Uri.EscapeDataString(userId);
            }
            else if(socialProfileId != null)
            {
                param += "socialProfileId=" + Uri.EscapeDataString(socialProfileId);
            }
            else if(email != null)
            {
                param += "email=" + Uri.EscapeDataString(email);
            }
            else
            {
                param = string.Empty;
            }


            requestHandler.ExecuteDeleteCall<DeleteBanResponse>("/admin/deleteBan", param, true, callback, errorCallback);
        }

        internal void CreateDefaultAccount(Action<BaseResponse> callback, Action<RequestHandler.RequestError> errorCallback)
        {
            // Nothing is serialized here; null is passed as the POST body.
            requestHandler.ExecutePostCall<BaseResponse>("/admin/createDefaultAccount", string.Empty, null, false, callback, errorCallback);
        }

        internal void UpdateValues(string userId, UpdateSaveGameRequest request, Action<UpdateSaveGameResponse> callback, Action<RequestHandler.RequestError> errorCallback)
        {
            var serializedObj = serializer.SerializeObject(request);

            // The target user travels in the query string, while the patch request goes in the
            // body.
            requestHandler.ExecutePostCall<UpdateSaveGameResponse>("/admin/values", "?userId=" + userId, serializedObj, true, callback, errorCallback);
        }
    }
}
