/*
 * Public entry point for admin requests, built over an AdminBackend that it creates from the given
 * request handler and serializer. Each method forwards to the backend. Login and token refresh
 * wrap the caller's callback so that a successful response's token is stored through JWTUtil
 * before the caller sees it. The other wrappers pass responses through unchanged, and error
 * callbacks reach the backend untouched.
 */
using System;
using System.Linq;
using UnityEngine;

namespace BackendService
{
    public class AdminService
    {
        private AdminBackend backend;

        public AdminService(RequestHandler requestHandler, ISerializer serializer)
        {
            backend = new AdminBackend(requestHandler, serializer);
        }

        public void AdminLoginUser(LoginAdminRequest loginData, Action<LoginResponse> callback, Action<RequestHandler.RequestError> errorCallback)
        {
            // Saving first means the caller's callback already runs with the new token stored; a
            // failed response is passed on without touching the stored token.
            Action<LoginResponse> c = (response) => {
                if (response.success)
                {
                    SaveToken(response.token);
                }
                callback(response);
            };

            backend.AdminLogin(loginData, c, errorCallback);
        }

        public void CreateAccount(AdminLoginRequest userData, Action<LoginResponse> callback, Action<RequestHandler.RequestError> errorCallback)
        {
            Action<LoginResponse> a = (response) =>
            {
                callback(response);
            };

            backend.CreateAccount(userData, a, errorCallback);
        }

        public void RefreshToken(Action<RefreshTokenResponse> callback, Action<RequestHandler.RequestError> errorCallback)
        {
            // Same pattern as login: only a successful refresh replaces the stored token.
            Action<RefreshTokenResponse> a = (response) =>
            {
                if (response.success == true)
                {
                    SaveToken(response.token);
                }
                callback(response);
            };

            backend.RefreshToken(a, errorCallback);
        }

        public void DeleteUser(string userId, bool ban, Action<DeleteUserResponse> callback, Action<RequestHandler.RequestError> errorCallback)
        {
            Action<DeleteUserResponse> a = (response) =>
            {
                callback(response);
            };
            backend.DeleteUser(userId, ban, a, errorCallback);
        }

        public void CreateDefaultAccount(Action<BaseResponse> callback, Action<RequestHandler.RequestError> errorCallback)
        {
            backend.CreateDefaultAccount(callback, errorCallback);
        }

        public void DeleteBan(string userId, string socialProfileId, string email,
            Action<DeleteBanResponse> callback, Action<RequestHandler.RequestError> errorCallback)
        {
            Action<DeleteBanResponse> a = (response) => {
                callback(response);
            };

            backend.DeleteBan(userId, socialProfileId, email, a, errorCallback);
        }

        public void GetBannedUsers(int? from, int? limit,
            Action<GetBannedUsersResponse> callback, Action<RequestHandler.RequestError> errorCallback)
        {
            Action<GetBannedUsersResponse> a = (response) => {
                callback(response);
            };

            backend.GetBannedUsers(from, limit, a, errorCallback);
        }

        /// <summary>
        /// Packs the key and patch list into an UpdateSaveGameRequest; the userId is passed
        /// separately and ends up in the query string.
        /// </summary>
        public void UpdateValues(string key, PatchObject[] patchJson, string userId, Action<UpdateSaveGameResponse> callback, Action<RequestHandler.RequestError> errorCallback)
        {

            var req = new UpdateSaveGameRequest();
            req.key = key;
            req.patchJson = patchJson;

            backend.UpdateValues(userId, req, callback, errorCallback);
        }

        /// <summary>
        /// Single place where tokens are persisted, used by both login and refresh.
        /// </summary>
        private void SaveToken(string token)
        {
            JWTUtil.SaveUserToken(token);
        }
    }
}
