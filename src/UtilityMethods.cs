using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Small helpers shared by the game and the component library: the deck builder's search filter,
/// range mapping, toggles, image downloads, and the animator, layer and tag lookups behind the
/// inspector dropdowns.
/// </summary>
public static class UtilityMethods
{
    /// <summary>
    /// True when every character of search appears in text in the same order, ignoring case; an
    /// empty search passes every text.
    /// </summary>
    public static bool CompareStringChars(string search, string text)
    {
        int at = 0;
        string lowerText = (text ?? "").ToLowerInvariant();
        foreach (char c in (search ?? "").ToLowerInvariant())
        {
            at = lowerText.IndexOf(c, at) + 1;
            if (at == 0) return false;
        }
        return true;
    }

    /// <summary>Maps value linearly from [oldMin, oldMax] to [newMin, newMax].</summary>
    public static float ConvertRange(float oldMin, float oldMax, float newMin, float newMax, float value)
    {
        return oldMax == oldMin ? newMin : newMin + (value - oldMin) * (newMax - newMin) / (oldMax - oldMin);
    }

    public static void ToggleMonobehaviours(MonoBehaviour[] behaviours, bool state)
    {
        foreach (MonoBehaviour behaviour in behaviours) behaviour.enabled = state;
    }

    public static void ToggleGameObjects(this GameObject[] objects, bool state)
    {
        foreach (GameObject gameObject in objects) gameObject.SetActive(state);
    }

    /// <summary>Downloads a texture and hands it on; a failed download is logged and hands on nothing.</summary>
    public static IEnumerator DownloadImageFromUrlRoutine(string url, Action<Texture2D> onImageDownloaded)
    {
        using (UnityWebRequest uwr = UnityWebRequestTexture.GetTexture(url))
        {
            yield return uwr.SendWebRequest();
            if (uwr.isNetworkError || uwr.isHttpError)
            {
                Debug.Log(uwr.error);
            }
            else
            {
                onImageDownloaded?.Invoke(DownloadHandlerTexture.GetContent(uwr));
            }
        }
    }

    public static List<AnimatorControllerParameter> GetAnimatorParameters(Animator animator)
    {
        return animator.parameters.ToList();
    }

    public static List<string> GetAnimatorParametersNames(Animator animator)
    {
        return animator.parameters.Select(p => p.name).ToList();
    }

    public static List<string> GetAnimatorLayers(Animator animator)
    {
        return Enumerable.Range(0, animator.layerCount).Select(animator.GetLayerName).ToList();
    }

    public static int GetAnimatorLayerIndex(Animator animator, string layerName)
    {
        return animator.GetLayerIndex(layerName);
    }

    public static List<string> GetAnimatorStates(Animator animator)
    {
        return animator.runtimeAnimatorController.animationClips.Select(c => c.name).ToList();
    }

    /// <summary>The first layer that holds the state, or -1.</summary>
    public static int GetAnimatorStateLayerIndex(Animator animator, string stateName)
    {
        int hash = Animator.StringToHash(stateName);
        for (int layer = 0; layer < animator.layerCount; layer++)
        {
            if (animator.HasState(layer, hash)) return layer;
        }
        return -1;
    }

    public static string[] GetLayers()
    {
        return Enumerable.Range(0, 32).Select(LayerMask.LayerToName).Where(n => n != "").ToArray();
    }

    public static string[] GetTagsInProject()
    {
        return Engine.Tags.ToArray();
    }
}
