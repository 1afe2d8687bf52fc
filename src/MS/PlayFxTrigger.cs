/*
 * Declares a component with a help link that adds no members of its own.
 */
using MS.Manager;
using UnityEngine;


namespace MS
{
    [HelpURL(RSE.ExternalLinks.unityDocumentation + "PlayFxTrigger")]
    public class PlayFxTrigger : MonoBehaviour{
}

}
