using UnityEngine;

namespace TORVONO
{
	public class BonusLevelController : MonoBehaviour
	{
		/// <summary>
		/// Rolled once for the next bonus level; static, so it stays over the scene's reload.
		/// </summary>
		private static int m_WavesCount;

		public int m_CollectedCoinCount;

		private void Awake()
		{
			Global.bonusLevelController = this;
		}

		public void GenerateBonusLevelInfo()
		{
			if (m_WavesCount == 0)
			{
				m_WavesCount = Random.Range(3, 8);
			}
			Global.uiController.txt_WavesCount.text = m_WavesCount.ToString();
		}

		public void ResetGeneration()
		{
			m_WavesCount = 0;
		}
	}
}
