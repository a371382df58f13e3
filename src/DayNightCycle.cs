using UnityEngine;

namespace TORVONO
{
	public class DayNightCycle : MonoBehaviour
	{
		/// <summary>
		/// From 0 to 1 over one day.
		/// </summary>
		public float currentTimeOfDay;
	}
}
