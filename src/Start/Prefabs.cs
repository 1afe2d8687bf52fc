/*
 * Builds in code the prefabs and scene objects the game loads, registering each root under a
 * Resources path so that later Resources.Load calls find it. Register must run before anything
 * loads those paths. It builds the shared panels here, then hands off to the deck manager,
 * selection, menu and run builders. Panel gives a panel its root, backdrop image and behaviour.
 * RarityMap looks up per-rarity prefabs that must already be registered. MessagePopup builds its
 * popup under a canvas the caller passes in.
 */
using System;
using System.Linq;
using InterTheDungeon;
using MS;
using MS.UI;
using MS.Utility;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Registers the prefabs that the code loads from Resources, each with the components, the child
/// layout its class reads and the listeners its scene file would wire.
/// </summary>
public static class Prefabs
{
    public static void Register()
    {
        LoginPanel();
        MainMenuPanel();
        MessagePanel();
        LoadingPanel();
        PromptPopup();
        // The deck manager goes before the run builders, because RunPrefabs' end panels build a
        // rarity map from the DeckBuilderCard- prefabs that DeckManagerPrefabs registers.
        DeckManagerPrefabs.Register();
        SelectionPrefabs.Register();
        MenuPrefabs.Register();
        RunPrefabs.Register();
    }

    /// <summary>A panel prefab at Prefabs/UI/Panels/&lt;class&gt;, which SingletonBehaviourUI.Show loads.</summary>
    public static T Panel<T>() where T : MonoBehaviour
    {
        GameObject root = Ui.Prefab("Prefabs/UI/Panels/" + typeof(T).Name);
        root.AddComponent<Image>().sprite = Ui.BlankSprite;
        return root.AddComponent<T>();
    }

    /// <summary>A card rarity map asset: one registered prefab per rarity, named prefix + rarity.</summary>
    public static CardRarityMap RarityMap(string prefix)
    {
        // Enum.GetValues yields every RarityType, so the array holds one entry per rarity in the
        // enum's order. Each template path is the prefix plus the lowercased rarity name, the same
        // spelling the registering loops use. The prefabs must be registered before this runs,
        // because the lookup happens here and not when the map is later read.
        CardRarityMap map = new CardRarityMap
        {
            cardRarities = Enum.GetValues<RarityType>().Select(rarity => new CardRarityMap.CardRarityData
            {
                cardRarity = rarity,
                cardTemplate = Resources.Load<GameObject>(prefix + rarity.ToString().ToLower())
            }).ToArray()
        };
        return Engine.Load(map);
    }

    static void LoginPanel()
    {
        LoginPanel panel = Panel<LoginPanel>();
        Ui.Text(panel, "Title", "Sign in to play");
        // Ui.Handlers binds each listed name to the panel method of that name, so a renamed or
        // missing method fails here when the delegate is created.
        Ui.Handlers(panel, panel, "Login");
    }

    static void MainMenuPanel()
    {
        MainMenuPanel panel = Panel<MainMenuPanel>();
        // Nine buttons, one per method. Words strips the OnClick prefix, so the first reads Enter
        // Dungeon, while Logout keeps its name.
        Ui.Handlers(panel, panel, "OnClickEnterDungeon", "OnClickEnterCharacterSelection", "OnClickOpenDeckManager", "OnClickGoQuesting",
            "OnClickCreateQuest", "OnClickEnterLeaderboard", "OnClickStartQuest", "OnClickStartWithQuestRoom", "Logout");
        // SoundMute lives on the panel's own object, but its button is bound to that component,
        // not to the panel.
        Ui.Handlers(panel, panel.gameObject.AddComponent<SoundMute>(), "MuteSound");
    }

    /// <summary>MessagePanel reads its Text from child 0.</summary>
    static void MessagePanel()
    {
        Ui.Text(Panel<MessagePanel>(), "Message");
    }

    /// <summary>LoadingPanel reads its Text from child 2.</summary>
    static void LoadingPanel()
    {
        LoadingPanel panel = Panel<LoadingPanel>();
        // Backdrop and Spinner are added first so that the Loading label lands at the index the
        // panel reads; reordering these calls moves it.
        Ui.Image(panel, "Backdrop");
        Ui.Image(panel, "Spinner");
        Ui.Text(panel, "Loading", "Loading");
    }

    /// <summary>The queued prompt: its own canvas, kept across scene loads; Confirm and Cancel close it.</summary>
    static void PromptPopup()
    {
        // The path has no folder, so the object is both named and registered as Prompt Popup.
        GameObject root = Ui.Prefab("Prompt Popup");
        root.AddComponent<Canvas>();
        root.AddComponent<AudioSource>();
        PromptPopup prompt = root.AddComponent<PromptPopup>();
        GameObject popup = Ui.Child(root.transform, "Popup", typeof(Image));
        popup.SetActive(false);
        Ui.Set(prompt, "popup", popup);
        Ui.Set(prompt, "messageText", Ui.Tmp(popup.transform, "Message"));
        Ui.Set(prompt, "image", Ui.Image(popup.transform, "Image"));
        foreach (string action in new[] { "Confirm", "Cancel" })
        {
            // No handler is passed here; the listeners are added below so that the action's own
            // method is added before PromptClosed.
            Button button = Ui.Button(popup.transform, action, null, "", true);
            button.onClick.AddPersistentListener(action == "Confirm" ? prompt.Confirm : prompt.Cancel);
            button.onClick.AddPersistentListener(prompt.PromptClosed);
            Ui.Set(prompt, action.ToLower() + "Button", button.gameObject);
            Ui.Set(prompt, action.ToLower() + "ButtonText", button.GetComponentInChildren<TMP_Text>());
            // The field, confirmFx or cancelFx, is read as a non-public instance field. The cast
            // and the next line need it to already hold an FxPlayer with an objectsActivator, or
            // they throw.
            FxPlayer fx = (FxPlayer)typeof(PromptPopup).GetField(action.ToLower() + "Fx", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(prompt);
            // Each effect's activation list is replaced with one entry that deactivates the popup
            // object.
            fx.objectsActivator.objectsActivation = new[] { new ObjectsContainer { objects = new[] { popup }, state = false } };
        }
    }

    /// <summary>The scene's message popup under the canvas, with its content prefab and button row.</summary>
    public static void MessagePopup(Transform canvas)
    {
        MessagePopup messagePopup = Ui.Add<MessagePopup>(canvas, "MessagePopup");
        GameObject popup = Ui.Child(messagePopup, "Popup", typeof(Image));
        Transform container = Ui.Child(popup.transform, "Container", typeof(VerticalLayoutGroup)).transform;
        Ui.Set(messagePopup, "popup", popup);
        Ui.Set(messagePopup, "container", container);
        Ui.Set(messagePopup, "raycastBlocker", Ui.Child(container, "RaycastBlocker", typeof(Image)));
        Ui.Set(messagePopup, "buttonsPoint", Ui.Child(container, "ButtonsPoint").transform);
        Transform origin = Ui.Child(popup.transform, "ButtonsOrigin").transform;
        Transform buttons = Ui.Child(origin, "Buttons", typeof(HorizontalLayoutGroup)).transform;
        Ui.Set(messagePopup, "buttonsoriginPoint", origin);
        Ui.Set(messagePopup, "buttonsContainer", buttons);
        Ui.Set(messagePopup, "submitButton", Ui.Button(buttons, "Submit"));
        Ui.Set(messagePopup, "leaveButton", Ui.Button(buttons, "Leave"));
        Ui.Set(messagePopup, "mainVerticalLayoutGroups", new[] { container.GetComponent<VerticalLayoutGroup>() });
        Ui.Set(messagePopup, "mainHorizontalLayoutGroups", new[] { buttons.GetComponent<HorizontalLayoutGroup>() });

        // The content is a separate registered prefab rather than a child of the popup; the popup
        // only holds a reference to it in popupContent.
        MessagePopupContent content = Ui.Prefab("Prefabs/UI/Items/MessagePopupContent").AddComponent<MessagePopupContent>();
        Ui.Set(content, "titleText", Ui.Text(content, "Title"));
        Ui.Set(content, "messageText", Ui.Text(content, "Message"));
        Ui.Set(content, "image", Ui.Image(content, "Image"));
        Ui.Set(messagePopup, "popupContent", content.gameObject);
        popup.SetActive(false);
    }
}
