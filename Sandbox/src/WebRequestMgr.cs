using System;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Sends the server calls that HttpSender builds. Post returns at once; the callback gets the
/// finished request on the main thread, during a frame.
/// </summary>
public class WebRequestMgr
{
    private static WebRequestMgr instance;

    public static WebRequestMgr Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new WebRequestMgr();
            }
            return instance;
        }
    }

    public void Post(string url, WWWForm form, Action<UnityWebRequest> callback)
    {
        UnityWebRequest request = UnityWebRequest.Post(url, form);
        request.SendWebRequest().completed += delegate(AsyncOperation op)
        {
            try
            {
                callback(request);
            }
            finally
            {
                request.Dispose();
            }
        };
    }
}
