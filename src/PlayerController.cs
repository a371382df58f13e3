/*
 * Player settings that other code changes: flying, camera mode, sensitivity, skin and placed
 * block; Awake registers the instance in Global. Sensitivity is baseSensitivity times the factor
 * given, so 1.5 gives 3.
 */
using UnityEngine;

namespace TORVONO
{
	public class PlayerController : MonoBehaviour
	{
		public enum CameraMode
		{
			FirstPerson,
			ThirdPerson
		}

		public bool bCanFly;

		public CameraMode cameraMode;

		public float baseSensitivity = 2f;

		public float sensitivity = 2f;

		public int characterID;

		public int currentBlock = -1;

		private void Awake()
		{
			Global.playerController = this;
		}

		public void SetCameraMode(CameraMode mode)
		{
			cameraMode = mode;
		}

		public void MultiplySensitivity(float value)
		{
			sensitivity = baseSensitivity * value;
		}

		public void SetThirdPersonCharacter(int id)
		{
			characterID = id;
		}

		/// <summary>
		/// The block the player places; -1 for none.
		/// </summary>
		public void SetCurrentBlock(int block)
		{
			currentBlock = block;
		}
	}
}
