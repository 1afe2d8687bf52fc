/*
 * Inspector data for moving to another level: LevelLoader names a target, an optional delay and a
 * level link, and Load registers the link before handing the level name to ScreenFader.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using UnityEngine.SceneManagement;
using MS;
using MS.Utility;
using MS.Effects;
using MS.Manager;

[System.Serializable]
public class LevelLoader
{
	public LevelPicker level;
	public float loadDelay;
	public bool active = true;
	public Transform levelLink;

	//Level Link
	public string from;
	public string to;

	public void GenerateLevelLink()
	{
		if (levelLink == null)
			levelLink = LevelLinkManager.GenerateLevelLink(SceneManager.GetActiveScene().name + " " + from, level.levelName + " " + to);
		else Debug.Log("There is already a level link!");
	}
    public void Load()
    {
        if (!active) return;

        // A positive delay defers LoadLevel through UpdateManager; zero or negative loads at once.
        if (loadDelay > 0)
            UpdateManager.Instance.DelayMethodCall(loadDelay, LoadLevel);
        else
            LoadLevel();
    }

    void LoadLevel()
    {
        LevelLinkManager.Instance.Link(this.levelLink);
        ScreenFader.Instance.LoadLevel(level.levelName);
    }
}

[System.Serializable]
public class LevelPicker
{
	public string levelName;

	private string[] GetLevels()
	{
		return new string[0];
	}
}
