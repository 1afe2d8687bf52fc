using System;
using System.Collections;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// One request to a server, started at once as a coroutine on its owner. onSuccess gets the
/// response text; a network or HTTP error calls onError with the error and the result instead, so
/// onSuccess never sees an error. After Stop neither callback runs.
/// </summary>
public class WebRequest
{
    private UnityWebRequest request;
    private Coroutine routine;

    /// <summary>
    /// data is the query string: the request goes to url?data, or to url as it is when data is null.
    /// </summary>
    public WebRequest(MonoBehaviour owner, string data, string url, RequestMethod method, EncodeMethod encode, Action<string> onSuccess, Action<string, UnityWebRequest.Result> onError)
    {
        request = new UnityWebRequest(data == null ? url : url + "?" + data, method.ToString()) { downloadHandler = new DownloadHandlerBuffer() };
        Begin(owner, () => onSuccess?.Invoke(request.downloadHandler.text), onError);
    }

    /// <summary>
    /// data is the body, sent as JSON for EncodeMethod.JSON. A null data sends no body.
    /// </summary>
    public WebRequest(MonoBehaviour owner, object data, string url, RequestMethod method, EncodeMethod encode, Action<string> onSuccess, Action<string, UnityWebRequest.Result> onError)
    {
        request = new UnityWebRequest(url, method.ToString()) { downloadHandler = new DownloadHandlerBuffer() };
        if (data != null && encode == EncodeMethod.JSON)
        {
            request.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(data)));
            request.SetRequestHeader("Content-Type", "application/json");
        }
        Begin(owner, () => onSuccess?.Invoke(request.downloadHandler.text), onError);
    }

    /// <summary>
    /// Downloads an image and hands over a sprite of the whole texture, pivot in the middle.
    /// </summary>
    public WebRequest(MonoBehaviour owner, string imageUrl, Action<Sprite> onSuccess, Action<string, UnityWebRequest.Result> onError = null)
    {
        request = UnityWebRequestTexture.GetTexture(imageUrl);
        Begin(owner, () =>
        {
            Texture2D texture = DownloadHandlerTexture.GetContent(request);
            onSuccess?.Invoke(Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f)));
        }, onError);
    }

    private void Begin(MonoBehaviour owner, Action onSuccess, Action<string, UnityWebRequest.Result> onError)
    {
        routine = owner.StartCoroutine(Send(onSuccess, onError));
    }

    private IEnumerator Send(Action onSuccess, Action<string, UnityWebRequest.Result> onError)
    {
        using (request)
        {
            yield return request.SendWebRequest();
            if (request.result == UnityWebRequest.Result.Success)
            {
                onSuccess();
            }
            else
            {
                onError?.Invoke(request.error, request.result);
            }
        }
    }

    /// <summary>
    /// Stops the coroutine on owner and aborts the request.
    /// </summary>
    public void Stop(MonoBehaviour owner)
    {
        if (routine != null)
        {
            owner.StopCoroutine(routine);
        }
        request.Abort();
    }
}
