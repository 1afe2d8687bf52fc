/*
 * Posts text to a webhook URL as a form whose single "content" field holds the subject, a blank
 * line and then the message. Both SendMessage overloads end in SendMessageRoutine. The explicit
 * overload first stores its arguments in the fields, so a later parameterless call resends those
 * same values.
 */
using MS.Manager;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

namespace MS.Discord
{
    [Serializable]
    public class DiscordWebhook
    {
        public string webhookUrl;
        public string subject;
        [TextArea] public string message;

        public void SendMessage(Action onSuccess = null, Action onFailure = null)
        {
            SendMessage(webhookUrl, subject, message, onSuccess, onFailure);
        }

        public void SendMessage(string webhook, string subject, string message, Action onSuccess = null, Action onFailure = null)
        {
            webhookUrl = webhook;
            this.subject = subject;
            this.message = message;

            // The coroutine runs on the UpdateManager singleton, which stops all its coroutines
            // when a scene loads. A send still pending at that moment calls neither callback.
            UpdateManager.Instance.StartCoroutine(SendMessageRoutine(onSuccess, onFailure));
        }

        public IEnumerator SendMessageRoutine(Action onSuccess = null, Action onFailure = null)
        {
            WWWForm form = new WWWForm();
            form.AddField("content", subject + "\n" + "\n" + message);

            using (UnityWebRequest www = UnityWebRequest.Post(webhookUrl, form))
            {
                yield return www.SendWebRequest();

                if (www.isNetworkError || www.isHttpError)
                {
                    onFailure?.Invoke();
                }

                else
                {
                    onSuccess?.Invoke();
                }
            }
        }
    }
}
