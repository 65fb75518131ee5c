/*
 * Final node of a route chain. Request sends the request to its full Route through the
 * Inspector-assigned RequestHandler and expects a response of type T.
 */
using Teldator.Backend.Controller;
using Teldator.Backend.Request;
using Teldator.Backend.Response;
using System;
using UnityEngine;

namespace Teldator.Backend
{
    public class EndPoint : Controller.Controller
    {
        [SerializeField] private RequestHandler requestHandler;

        public void Request<T>(Request.Request req, System.Action<T> result, Action<RequestHandler.Error> error) where T : Response.Response
        {
            requestHandler.DoRequest(Route, req, result, error);
        }
    }
}
