/*
 * Plays the assigned FxPlayer whenever the base button class reports a click.
 */
namespace MS.UI
{
	using UnityEngine;
	using MS.Utility;

	[HelpURL("")]
	public class PlayFxButton : Base_ButtonUi
	{
		[SerializeField]
		FxPlayer fx;
		protected override void OnClick()
		{
			fx.Play();
		}
	}
}
