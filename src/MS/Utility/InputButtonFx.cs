/*
 * Declares a ManagedUpdateBehaviour subclass with no members of its own.
 */
using MS.Manager;
using MS.UI;
using UnityEngine;

namespace MS.Utility
{
	[HelpURL( "https://docs.google.com/document/d/1UALsSByNUtpiJwzflX_D0fKEBmrYd7BoYZkFsHNiaF8/edit#heading=h.4uzh73k1uq9x" )]
	public class InputButtonFx : ManagedUpdateBehaviour
	{
	}
}
