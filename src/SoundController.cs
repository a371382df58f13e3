using UnityEngine;

namespace TORVONO
{
	/// <summary>
	/// Clip 0 sounds a refusal, clip 1 a purchase.
	/// </summary>
	public class SoundController : MonoBehaviour
	{
		public AudioClip[] sounds;

		public void PlaySound(int index)
		{
			if (Global.bAudioOn)
			{
				GetComponent<AudioSource>().PlayOneShot(sounds[index]);
			}
		}
	}
}
