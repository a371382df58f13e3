/*
 * Checks the shop and inventory bar by tapping scene handlers and reading slot contents, prices,
 * counts, icons and saved prefs. Several tests build state across taps: coins are added first, a
 * premium block or skin is chosen, then a buy or add step relies on that choice. Expected prices
 * follow from the counts and totals shown, such as 20 coins per block 7 and 40 per block 9.
 */
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopTests : HostTest
{
	private static bool On(string path) => Get<Button>(path).interactable;

	[Fact]
	public void InventoryBarSelectsAndHandsOnClearsInTheMenuAndIgnoresEmptySlots()
	{
		// The bar becomes 1, 3, 5, so Slot_3 holds block 5 and selecting it makes 5 the current
		// block.
		Tap("ChooseBlock Btn_Block_3", "ChooseBlock Btn_Block_5", "ChooseInventoryBlock Slot_3");
		Assert.Equal(5, Player.currentBlock);
		Assert.Equal(Host.Find("Slot_3").position.x, Host.Find("inventorySelectIcon").position.x);
		// Slot_4 is empty, so tapping it leaves block 5 selected.
		Tap("ChooseInventoryBlock Slot_4");
		Assert.Equal(5, Player.currentBlock);
		// With the menu open, tapping a slot clears it rather than selecting it, but Slot_1 keeps
		// block 1 and shows no delete mark.
		Tap("EnableMenu true", "ChooseInventoryBlock Slot_1", "ChooseInventoryBlock Slot_3");
		Assert.Equal(new[] { 1, 3, 0, 0, 0, 0, 0, 0 }, Bar);
		Assert.False(Active("Slot_3/Block_5"));
		Assert.False(Active("inventorySelectIcon"));
		Assert.True(Active("Slot_2/Delete"));
		Assert.False(Active("Slot_1/Delete"));
	}

	[Fact]
	public void ChooseBlockFillsTheFirstFreeSlotOnceAndNotWhenTheBarIsFull()
	{
		// Choosing block 4 a second time adds nothing, so it appears only once.
		Tap("ChooseBlock Btn_Block_4", "ChooseBlock Btn_Block_4", "ChooseBlock Btn_Block_2");
		Assert.Equal(new[] { 1, 4, 2, 0, 0, 0, 0, 0 }, Bar);
		Assert.True(Active("Slot_2/Block_4"));
		Assert.True(Active("Slot_2/Count/NoCount"));
		// Block 7 costs 20, so the 20 coins added buy exactly one, which then fills the eighth and
		// last slot.
		Tap("ChooseBlock Btn_Block_1", "ChooseBlock Btn_Block_3", "ChooseBlock Btn_Block_5", "ChooseBlock Btn_Block_6", "AddCoins 20 false", "ChoosePremiumBlock Btn_Block_7", "BuyMoreBlocks", "BuyPremiumBlocks msgBox_BuyPremiumBlocks", "AddBlockToInventory");
		// Clearing Slot_2 in the menu frees one slot that block 4 refills, and the repeat of block
		// 2 changes nothing.
		Tap("ChooseInventoryBlock Slot_8", "EnableMenu true", "ChooseInventoryBlock Slot_2", "ChooseBlock Btn_Block_4", "ChooseBlock Btn_Block_2");
		Assert.Equal(new[] { 1, 4, 2, 1, 3, 5, 6, 7 }, Bar);
	}

	[Fact]
	public void ChoosePremiumBlockShowsItsCountAndIconAndAddIsOffWithNone()
	{
		// With none of block 8 owned the count reads 0 and the add button is disabled.
		Tap("ChoosePremiumBlock Btn_Block_8");
		Assert.Equal("0", Get<Text>("msgBox_BuyOrAdd/Text_Count").text);
		Assert.True(Active("msgBox_BuyOrAdd/Icons/Icon_8"));
		Assert.False(On("msgBox_BuyOrAdd/Btn_Add"));
		Tap("NextPremiumBlock");
		Assert.False(Active("msgBox_BuyOrAdd/Icons/Icon_8"));
		Assert.True(Active("msgBox_BuyOrAdd/Icons/Icon_9"));
	}

	[Fact]
	public void NextAndPreviousStopAtTheEndsAndGreyOutThere()
	{
		// From block 8 the first Previous reaches block 7, the first premium block, and the second
		// stays there.
		Tap("ChoosePremiumBlock Btn_Block_8", "PreviousPremiumBlock", "PreviousPremiumBlock");
		Assert.True(Active("msgBox_BuyOrAdd/Icons/Icon_7"));
		Assert.False(On("msgBox_BuyOrAdd/Btn_Previous"));
		// Four Next taps from block 7 stop at block 10, which disables Next but enables Previous
		// again.
		Tap("NextPremiumBlock", "NextPremiumBlock", "NextPremiumBlock", "NextPremiumBlock");
		Assert.True(Active("msgBox_BuyOrAdd/Icons/Icon_10"));
		Assert.False(On("msgBox_BuyOrAdd/Btn_Next"));
		Assert.True(On("msgBox_BuyOrAdd/Btn_Previous"));
		Tap("ChooseCharacter Btn_Character_2", "PreviousCharacter", "PreviousCharacter");
		Assert.True(Active("msgBox_BuySkins/Icons/Icon_1"));
		Assert.False(On("msgBox_BuySkins/Btn_Previous"));
		// Two Next taps from character 51 stop at 52, the last one.
		Tap("ChooseCharacter Btn_Character_51", "NextCharacter", "NextCharacter");
		Assert.True(Active("msgBox_BuySkins/Icons/Icon_52"));
		Assert.False(On("msgBox_BuySkins/Btn_Next"));
	}

	[Fact]
	public void BuyPremiumBlocksTakesAndSavesTheCoinsOrOpensFreeCoins()
	{
		// Two increments take the amount from 1 to 3, and 3 × 40 = 120 is shown in red because
		// only 100 coins are held.
		Tap("AddCoins 100 false", "ChoosePremiumBlock Btn_Block_9", "BuyMoreBlocks", "ChangePremiumBlockCount true", "ChangePremiumBlockCount true");
		Assert.Equal("120", Get<Text>("msgBox_BuyPremiumBlocks/Btn_Buy/Text").text);
		Assert.Equal(Color.red, Get<Text>("msgBox_BuyPremiumBlocks/Btn_Buy/Text").color);
		// Buying beyond the coins held opens the free-coins box and leaves coins and block count
		// unchanged.
		Tap("BuyPremiumBlocks msgBox_BuyPremiumBlocks");
		Assert.True(Active("msgBox_FreeCoins"));
		Assert.Equal(100, Coins);
		Assert.Equal("0", Get<Text>("Btn_Block_9/Info/Text_Count").text);
		// Dropping to 2 blocks costs 80, leaving 100 − 80 = 20 coins, which are also saved under
		// "Coins".
		Tap("ChangePremiumBlockCount false", "BuyPremiumBlocks msgBox_BuyPremiumBlocks");
		Assert.Equal(20, Coins);
		Assert.Equal(20, ObscuredPrefs.GetInt("Coins"));
		Assert.Equal("2", Get<Text>("Btn_Block_9/Info/Text_Count").text);
		Assert.True(On("msgBox_BuyOrAdd/Btn_Add"));
	}

	[Fact]
	public void TheAmountStaysWithinOneTo999()
	{
		Tap("ChoosePremiumBlock Btn_Block_7", "BuyMoreBlocks", "ChangePremiumBlockCount false");
		Assert.Equal("1", Get<InputField>("Item_Count/InputField").text);
		// An amount of 0 is raised to 1, giving a price of 20.
		Tap("set Item_Count/InputField 0", "ChangePremiumBlockCount Item_Count/InputField");
		Assert.Equal("1", Get<InputField>("Item_Count/InputField").text);
		Assert.Equal("20", Get<Text>("msgBox_BuyPremiumBlocks/Btn_Buy/Text").text);
		// 9990 is capped at 999, a further increment keeps it at 999, and 999 × 20 = 19980.
		Tap("set Item_Count/InputField 9990", "ChangePremiumBlockCount Item_Count/InputField", "ChangePremiumBlockCount true");
		Assert.Equal("999", Get<InputField>("Item_Count/InputField").text);
		Assert.Equal("19980", Get<Text>("msgBox_BuyPremiumBlocks/Btn_Buy/Text").text);
	}

	[Fact]
	public void APremiumBlockInTheBarShowsItsCountAndIsEmptiedWhenUsedUp()
	{
		// "7_2" preloads two of block 7 before the scene starts.
		ObscuredPrefs.SetString("PremiumBlocks", "7_2");
		Restart();
		Tap("ChoosePremiumBlock Btn_Block_7", "AddBlockToInventory", "ChooseInventoryBlock Slot_2");
		Assert.Equal("2", Host.UI.inventoryBlocks[1].txt_Count.text);
		Assert.False(Active("Slot_2/Count/NoCount"));
		Assert.Equal(7, Player.currentBlock);
		Tap("AddPremiumBlockCount 7 -1");
		Assert.Equal("1", Host.UI.inventoryBlocks[1].txt_Count.text);
		// Taking 5 from a count of 1 stops at 0, empties the bar slot and leaves no current block,
		// shown as −1.
		Tap("AddPremiumBlockCount 7 -5");
		Assert.Equal("0", Get<Text>("Btn_Block_7/Info/Text_Count").text);
		Assert.Equal(0, Host.UI.inventoryBlocks[1].blockIndex);
		Assert.False(Active("Slot_2/Block_7"));
		Assert.Equal(-1, Player.currentBlock);
	}

	[Fact]
	public void PremiumCountsSavedWithTheWorldSurviveARestart()
	{
		// 60 coins buy two of block 7 for 40, and the remaining 20 buy one of block 8, which is
		// then used up.
		Tap("AddCoins 60 false", "ChoosePremiumBlock Btn_Block_7", "BuyMoreBlocks", "ChangePremiumBlockCount true", "BuyPremiumBlocks msgBox_BuyPremiumBlocks");
		Tap("ChoosePremiumBlock Btn_Block_8", "BuyMoreBlocks", "BuyPremiumBlocks msgBox_BuyPremiumBlocks", "AddPremiumBlockCount 8 -1");
		// Loading the world saves the premium counts, so they survive the restart; block 8 at 0 is
		// left out of the stored "7_2".
		Tap("EnableSelectTerrain true", "LoadSelectedWorld");
		Restart();
		Assert.Equal("2", Get<Text>("Btn_Block_7/Info/Text_Count").text);
		Assert.Equal("0", Get<Text>("Btn_Block_8/Info/Text_Count").text);
		Assert.Equal("7_2", ObscuredPrefs.GetString("PremiumBlocks"));
	}

	[Fact]
	public void SkinsAreBoughtWornAndSelected()
	{
		// Skin 5 costs 50, so buying it spends every coin, and it is worn at once.
		Tap("AddCoins 50 false", "ChooseCharacter Btn_Character_5");
		Assert.True(Active("msgBox_BuySkins/Btn_Buy"));
		Assert.False(Active("msgBox_BuySkins/Btn_Select"));
		Tap("BuySkin msgBox_BuySkins/Btn_Buy/Text");
		Assert.Equal(0, Coins);
		Assert.Equal(5, Player.characterID);
		Assert.False(Active("Btn_Character_5/NeedToBuy"));
		Assert.Equal("5,", ObscuredPrefs.GetString("Characters"));
		Assert.Contains("Sound: Bought", Output.ToString());
		// Skin 6 cannot be paid with 0 coins, so the free-coins box opens and the skin stays
		// locked.
		Tap("NextCharacter", "BuySkin msgBox_BuySkins/Btn_Buy/Text");
		Assert.True(Active("msgBox_FreeCoins"));
		Assert.True(Active("Btn_Character_6/NeedToBuy"));
		Tap("ChooseCharacter Btn_Character_1");
		Assert.True(Active("msgBox_BuySkins/Btn_Select"));
		// Reopening the owned, selected skin shows Selected in place of Select and Buy.
		Tap("SelectCharacter", "ChooseCharacter Btn_Character_1");
		Assert.Equal(1, Player.characterID);
		Assert.True(Active("msgBox_BuySkins/Btn_Selected"));
		Assert.False(Active("msgBox_BuySkins/Btn_Buy"));
	}

	[Fact]
	public void HoldingAScrollArrowMovesTheListUntilLetGo()
	{
		// Holding the up arrow for one second must move the characters list past 0.1.
		Tap("SelectBlockType 2", "MoveUp true", "wait 1");
		float up = Get<Scrollbar>("Characters/Scrollbar").value;
		Assert.True(up > 0.1f);
		Tap("MoveUp false", "wait 1");
		// After letting go, a further second of waiting must not move the list.
		Assert.Equal(up, Get<Scrollbar>("Characters/Scrollbar").value);
		Tap("MoveDown true", "wait 0.2", "MoveDown false");
		Assert.True(Get<Scrollbar>("Characters/Scrollbar").value < up);
		// The blocks list, not shown under tab 2, stays at 0.
		Assert.Equal(0f, Get<Scrollbar>("Blocks/Scrollbar").value);
	}

	[Fact]
	public void SelectBlockTypeShowsOneListAndEnlargesItsTab()
	{
		Tap("SelectBlockType 1");
		Assert.True(Active("menuPanel/PremiumBlocks"));
		Assert.False(Active("menuPanel/Blocks"));
		Assert.False(Active("menuPanel/Characters"));
		// Only the chosen tab is scaled to 1.2, and the others stay at 1.
		Assert.Equal(1.2f, Host.Find("Tab_PremiumBlocks").localScale.x);
		Assert.Equal(1f, Host.Find("Tab_Blocks").localScale.x);
	}
}
