/*
 * Process-wide state shared across components: controller references, which the player and
 * bonus-level controllers set in their Awake, the load type, two settings flags and whole-file
 * text helpers.
 */
using System.IO;

namespace TORVONO
{
	public static class Global
	{
		public enum LoadType
		{
			New,
			Existed,
			Bonus
		}

		public static UI_Controller uiController;

		public static PlayerController playerController;

		public static BonusLevelController bonusLevelController;

		public static LoadType loadType;

		public static bool bAudioOn;

		public static bool bInverseRotation;

		public static void WriteFile(string path, string text)
		{
			File.WriteAllText(path, text);
		}

		public static string ReadFile(string path)
		{
			return File.ReadAllText(path);
		}
	}
}
