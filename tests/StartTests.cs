/*
 * Checks a fresh start's defaults, then buys a skin, changes options and restarts to prove those
 * choices come back.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests : HostTest
{
	[Fact]
	public void FreshStartSetsUpAndRestartRestoresWhatWasSaved()
	{
		Assert.Equal(0, Coins);
		Assert.True(Active("inventorySelectIcon"));
		Assert.Equal(Host.Find("Slot_1").position.x, Host.Find("inventorySelectIcon").position.x);
		Assert.Equal(1, Player.currentBlock);
		Assert.False(Active("Panel_Buttons/Btn_Shop"));
		Assert.True(Active("Panel_Buttons/Btn_FreeCoin"));
		Assert.Equal(1, Player.characterID);
		Assert.Equal(1, ObscuredPrefs.GetInt("SelectedCharacterID"));
		Assert.Equal("My World", Get<Text>("World_1").text);

		// Skin 3 costs 30, which the 470 coins after restart confirm.
		Tap("AddCoins 500 false", "ChooseCharacter Btn_Character_3", "BuySkin msgBox_BuySkins/Btn_Buy/Text");
		// Sound off, flying on and sensitivity 2 are stored by SaveOptions before the restart
		// reads them.
		Tap("TurnOffButton toggleSound", "TurnOnButton toggleFlying", "set sliderSensitivity 2", "SaveOptions");
		Restart();
		Assert.Equal(500 - 30, Coins);
		Assert.Equal(3, Player.characterID);
		Assert.False(Active("Btn_Character_3/NeedToBuy"));
		Assert.True(Active("Btn_Character_4/NeedToBuy"));
		Assert.True(Active("toggleSound/Btn_Off"));
		Assert.True(Player.bCanFly);
		Assert.Equal(2f, Get<Slider>("sliderSensitivity").value);
	}
}
