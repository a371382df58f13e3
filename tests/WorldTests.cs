/*
 * Checks the options panel and the world list by tapping handlers and reading engine statics,
 * player state, the three world labels and files in the data folder. World_0, World_1 and World_2
 * show the previous, selected and next world names, with an empty string past either end.
 * CreateWorld names and creates a terrain in one step and switches the game to it.
 */
using System.IO;
using System.Linq;
using PixelCraft;
using TORVONO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WorldTests : HostTest
{
	private static string World(int index) => Get<Text>("World_" + index).text;

	private static void CreateWorld(string name) => Tap("EnableNewTerrain true", "set inputField_TerrainName " + name, "CreateNewTerrain");

	[Fact]
	public void TogglesApplyAtOnceAndSaveOptionsStoresAndAppliesAll()
	{
		// Each toggle takes effect as soon as it is tapped, before SaveOptions runs.
		Tap("EnableMenu true", "EnableOptions true", "TurnOffButton toggleSound", "TurnOffButton toggleNotifications", "TurnOnButton toggleFlying", "TurnOffButton toggleInverseRotation");
		Assert.False(Global.bAudioOn);
		Assert.False(Engine.m_CanSendPush);
		Assert.True(Player.bCanFly);
		Assert.False(Global.bInverseRotation);
		Assert.False(Get<Button>("toggleInverseRotation/Btn_On").interactable);
		Tap("ChooseCharacter Btn_Character_2", "BuySkin msgBox_BuySkins/Btn_Buy/Text");
		// With sound off, buying a skin writes no sound line.
		Assert.DoesNotContain("Sound:", Output.ToString());
		Tap("TurnOnButton toggleThirdPerson");
		Assert.Equal(PlayerController.CameraMode.ThirdPerson, Player.cameraMode);
		Assert.True(Get<Button>("toggleInverseRotation/Btn_On").interactable);
		Assert.True(Active("toggleThirdPerson/Btn_On"));
		Assert.False(Active("toggleThirdPerson/Btn_Off"));
		// A sensitivity slider of 2 becomes a player sensitivity of 4, while the stored preference
		// keeps the slider value 2.
		Tap("set sliderSensitivity 2", "set sliderWorldSize 6", "set sliderTime 0.25", "OnValChange", "SaveOptions");
		Assert.Equal(4f, Player.sensitivity);
		Assert.Equal(6, Engine.ChunkSpawnDistance);
		Assert.Equal(0.25f, Get<DayNightCycle>("DayNightCycle").currentTimeOfDay);
		Assert.False(Active("optionsPanel"));
		// Keys are read in the order given, so each number matches the key at the same position.
		Assert.Equal(new[] { 0, 1, 0, 1, 0, 6 }, new[] { "AudioOn", "Flying", "Notifications", "ThirdPerson", "InverseRotation", "WorldSize" }.Select(k => PlayerPrefs.GetInt(k)));
		Assert.Equal(2f, PlayerPrefs.GetFloat("Sensitivity", 0f));
	}

	[Fact]
	public void ABlankNameIsRefusedAndANamedTerrainRunsAfterTheReload()
	{
		// Creating with no name shows the name hint and keeps the current world.
		Tap("ChooseBlock Btn_Block_4", "EnableNewTerrain true", "CreateNewTerrain");
		Assert.True(Active("hint_TerrainName"));
		// A name of spaces only is refused too, so the world stays "My World".
		Tap("set inputField_TerrainName    ", "CreateNewTerrain");
		Assert.Equal("My World", Engine.WorldName);
		Tap("set inputField_TerrainName Hills", "set dropDown_TerrainType 2", "CreateNewTerrain");
		Assert.Equal("Hills", Engine.WorldName);
		Assert.Equal(2, Engine.TerrainType);
		// The new world starts with only block 1 in the bar, and switching to it writes the
		// previous world's inventory file.
		Assert.Equal(new[] { 1, 0, 0, 0, 0, 0, 0, 0 }, Bar);
		Assert.Equal("Hills", World(1));
		Assert.True(File.Exists(Engine.DataPath + "/My World/Inventory.pix"));
	}

	[Fact]
	public void WorldsAreListedLoadedWithTheirOwnBarAndDeleted()
	{
		Tap("ChooseBlock Btn_Block_4");
		// Block 4 goes into My World's bar and block 5 into B's, so each world saves a different
		// bar.
		CreateWorld("B");
		Tap("ChooseBlock Btn_Block_5");
		CreateWorld("C");
		// Three steps back reach the first world, with nothing before it.
		Tap("EnableSelectTerrain true", "SelectPreviousWorld", "SelectPreviousWorld", "SelectPreviousWorld");
		Assert.Equal(string.Empty, World(0));
		string first = World(1);
		Tap("SelectNextWorld", "SelectNextWorld", "SelectNextWorld");
		Assert.Equal(string.Empty, World(2));
		// Sorting makes the check independent of the order the list uses.
		Assert.Equal(new[] { "B", "C", "My World" }, new[] { first, World(0), World(1) }.OrderBy(n => n));
		while (World(1) != "B")
		{
			Tap("SelectPreviousWorld");
		}
		Tap("LoadSelectedWorld");
		Assert.Equal("B", Engine.WorldName);
		// Loading B restores its own bar with block 5 in the second slot.
		Assert.Equal(new[] { 1, 5, 0, 0, 0, 0, 0, 0 }, Bar);
		// The loaded world cannot be deleted: a hint shows and its folder remains.
		Tap("EnableSelectTerrain true", "DeleteSelectedWorld");
		Assert.True(Active("hint_TerrainDelete"));
		Assert.True(Directory.Exists(Engine.WorldPath));
		// Stepping towards whichever neighbour exists selects a world other than B to delete.
		Tap(World(0) == string.Empty ? "SelectNextWorld" : "SelectPreviousWorld");
		string deleted = World(1);
		Tap("DeleteSelectedWorld");
		Assert.False(Directory.Exists(Engine.DataPath + "/" + deleted));
		Assert.Equal("B", World(1));
		Assert.DoesNotContain(deleted, new[] { World(0), World(2) });
	}
}
