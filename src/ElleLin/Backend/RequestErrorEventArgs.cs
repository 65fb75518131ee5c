using System;
using BackendService;

namespace ElleLin.Backend
{
  /// <summary>
  /// Event arguments that carry a backend RequestError to subscribers through the read-only Data
  /// property.
  /// </summary>
  public class RequestErrorEventArgs : EventArgs
  {

    public RequestErrorEventArgs(RequestHandler.RequestError data)
    {
      Data = data;
    }

    public RequestHandler.RequestError Data { get; private set; }

  }
}
