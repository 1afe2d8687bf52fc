/*
 * Fills one popup entry with a title and a message, and downloads an optional image from its url.
 * The image is shown only once the download succeeds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class MessagePopupContent : MonoBehaviour
{
    [SerializeField] private Text titleText;
    [SerializeField] private Text messageText;
    [SerializeField] private Image image;
    private Sprite downloadedSprite;

    public void Initialize(string title, string message, string url)
    {
        titleText.text = title;
        messageText.text = message;
        // The image starts hidden, so an entry without a loaded picture takes no space. The popup
        // is rebuilt now and again when the image arrives.
        image.gameObject.SetActive(false);
        this.GetComponentInParent<MessagePopup>().ForceRebuildCanvas();
        StartCoroutine(DownloadImageFromUrlRoutine(url, (texture) => {
            // The sprite covers the whole texture with its pivot at the bottom-left corner, and is
            // kept so OnDestroy can free it.
            SetSprite(downloadedSprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero));
        }));
    }

    private void OnDestroy()
    {
        // The downloaded texture and its sprite belong to this entry alone, so they go with it.
        if (downloadedSprite != null)
        {
            Destroy(downloadedSprite.texture);
            Destroy(downloadedSprite);
        }
    }

    private void SetSprite(Sprite sprite)
    {
        image.gameObject.SetActive(sprite != null);
        image.sprite = sprite;
        this.GetComponentInParent<MessagePopup>().ForceRebuildCanvas();
    }

    private IEnumerator DownloadImageFromUrlRoutine(string url, System.Action<Texture2D> onImageDownloaded)
    {
        using (UnityWebRequest uwr = UnityWebRequestTexture.GetTexture(url))
        {
            yield return uwr.SendWebRequest();

            // On a network or HTTP error the error is logged and the image stays hidden.
            if (uwr.isNetworkError || uwr.isHttpError)
            {
                Debug.Log(uwr.error);
            }
            else
            {
                Texture2D texture = DownloadHandlerTexture.GetContent(uwr);
                onImageDownloaded(texture);
            }
        }
    }
}
