using System;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Signs the player in with the OpenID Connect authorization-code flow against the sign-in server
/// that GameConfig names: the browser opens the authorize page, the redirect comes back to a
/// loopback listener, and the code is exchanged for an id token whose subject is the player's.
/// </summary>
public class KeycloakOIDC
{
    const string clientId = "game";
    HttpListener listener;
    string redirectUri;

    public void Start()
    {
        if (listener == null)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            redirectUri = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/callback/";
            probe.Stop();
            listener = new HttpListener();
            listener.Prefixes.Add(redirectUri);
            listener.Start();
        }
        string state = Guid.NewGuid().ToString("N");
        // The browser waits for this answer, so it is written off the main thread.
        Task<string> code = listener.GetContextAsync().ContinueWith(t =>
        {
            var query = t.Result.Request.QueryString;
            byte[] page = Encoding.UTF8.GetBytes("Signed in. You can return to the game.");
            t.Result.Response.OutputStream.Write(page, 0, page.Length);
            t.Result.Response.Close();
            return query["state"] == state ? query["code"] : null;
        });
        MainMenuManager._instance.StartCoroutine(ExchangeCode(code));
        Application.OpenURL(GameConfig.getAuthEndPoint() + "/protocol/openid-connect/auth?client_id=" + clientId
            + "&redirect_uri=" + Uri.EscapeDataString(redirectUri) + "&response_type=code&scope=openid&state=" + state);
    }

    IEnumerator ExchangeCode(Task<string> code)
    {
        yield return new WaitUntil(() => code.IsCompleted);
        if (code.IsFaulted || code.Result == null)
        {
            Debug.LogError("Sign-in failed: no authorization code");
            yield break;
        }
        WWWForm form = new WWWForm();
        form.AddField("grant_type", "authorization_code");
        form.AddField("code", code.Result);
        form.AddField("redirect_uri", redirectUri);
        form.AddField("client_id", clientId);
        using (UnityWebRequest request = UnityWebRequest.Post(GameConfig.getAuthEndPoint() + "/protocol/openid-connect/token", form))
        {
            yield return request.SendWebRequest();
            if (request.result != UnityWebRequest.Result.Success)
            {
                Debug.LogError("Sign-in failed: " + request.error);
                yield break;
            }
            // The id token's middle part is the base64url-encoded JSON of its claims.
            string claims = ((string)JObject.Parse(request.downloadHandler.text)["id_token"]).Split('.')[1].Replace('-', '+').Replace('_', '/');
            JObject payload = JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(claims.PadRight(claims.Length + (4 - claims.Length % 4) % 4, '='))));
            KeycloakUser user = new KeycloakUser { sub = (string)payload["sub"] };
            MainMenuManager._instance.fetchUserProfileBySubject(user, initializePlayer);
        }
    }

    /// <summary>
    /// Keeps the profile, saves it first when the server does not have it yet, then loads the
    /// player, which fetchPlayerById creates when none exists.
    /// </summary>
    public static void initializePlayer(UserProfile userProfile)
    {
        PlayerStats.Instance.setUserProfile(userProfile);
        if (string.IsNullOrEmpty(userProfile.id))
        {
            MainMenuManager._instance.saveUserProfile(userProfile, saved => MainMenuManager._instance.fetchPlayerById(saved.keycloaksubject));
        }
        else
        {
            MainMenuManager._instance.fetchPlayerById(userProfile.keycloaksubject);
        }
    }
}
