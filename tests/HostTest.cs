using System;
using System.Globalization;
using System.IO;
using System.Linq;
using TORVONO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The tests share the game's statics, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the host's scene 0 on a data folder of its own and drives it with taps.
/// </summary>
public abstract class HostTest : IDisposable
{
	private readonly TextWriter m_Console = Console.Out;

	private readonly CultureInfo m_Culture = CultureInfo.CurrentCulture;

	protected readonly StringWriter Output = new StringWriter();

	protected HostTest()
	{
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "ui-tests", Guid.NewGuid().ToString("N"));
		Console.SetOut(Output);
		Restart();
	}

	protected PlayerController Player => Global.playerController;

	protected static int[] Bar => Host.UI.inventoryBlocks.Select(b => b.blockIndex).ToArray();

	protected int Coins => int.Parse(Get<Text>("m_CoinsText").text);

	/// <summary>A new start of the game on the same data folder.</summary>
	protected static void Restart()
	{
		Global.loadType = Global.LoadType.New;
		Host.Load();
	}

	protected static void Tap(params string[] lines)
	{
		foreach (string line in lines)
		{
			Host.Tap(line);
		}
	}

	protected static T Get<T>(string path) where T : Component => Host.Find(path).GetComponent<T>();

	protected static bool Active(string path) => Host.Find(path).gameObject.activeSelf;

	public void Dispose()
	{
		Console.SetOut(m_Console);
		CultureInfo.CurrentCulture = m_Culture;
		Directory.Delete(Application.persistentDataPath, true);
	}
}
