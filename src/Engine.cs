using System.IO;
using TORVONO;
using UnityEngine;

namespace PixelCraft
{
	/// <summary>
	/// The world engine's part that the UI uses: which world runs and where worlds are kept. The
	/// voxel terrain itself (chunks, generation, drawing) is not here.
	/// </summary>
	public class Engine : MonoBehaviour
	{
		public static string WorldName;

		public static string WorldPath;

		public static string DataPath;

		public static int ChunkSpawnDistance;

		public static int TerrainType;

		public static bool m_CanSendPush;

		public static Engine EngineInstance;

		public int lChunkSpawnDistance;

		private void Awake()
		{
			EngineInstance = this;
			DataPath = Application.persistentDataPath + "/Worlds";
			// CreateNewTerrain and LoadSelectedWorld store the world's name before the scene reloads.
			WorldName = PlayerPrefs.GetString("WorldName", "My World");
			WorldPath = DataPath + "/" + WorldName + "/";
			Directory.CreateDirectory(WorldPath);
		}

		public static void SaveWorldInstant()
		{
			Global.uiController.SaveInventory();
			Global.uiController.SaveBoughtPremiumBlocks();
		}
	}
}
