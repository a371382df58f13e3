/*
 * Passes the held block on to the player controller that Awake registered in Global.
 */
using UnityEngine;

namespace TORVONO
{
	public class Inventory : MonoBehaviour
	{
		public void SetHeldBlock(ushort block)
		{
			Global.playerController.SetCurrentBlock(block);
		}
	}
}
