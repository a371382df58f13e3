/*
 * Drives the gift, coin-saving, bonus-level and stored-value checks through the shared host,
 * reading results back from the scene's texts, buttons and animator and from the global load
 * state. A Restart inside a test loads scene 0 again on the same data folder, so whatever was
 * saved before it must reappear after it. Some taps change the device culture, which the base
 * class puts back when the test ends.
 */
using System.Globalization;
using CodeStage.AntiCheat.ObscuredTypes;
using TORVONO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RewardTests : HostTest
{
	private static string Text(string path) => Get<Text>(path).text;

	[Fact]
	public void TheGiftIsWonDoubledOnceCollectedAndWaitedFor()
	{
		Tap("GetGift true");
		// Splitting "You Won <color=yellow>N</color>" on '>' and '<' yields "You Won ",
		// "color=yellow", N, "/color" and "", so index 2 holds the amount won.
		int won = int.Parse(Text("m_GiftText").Split('>', '<')[2]);
		Assert.InRange(won, 10, 19);
		Assert.Matches("^Next Gift In [5-9] Min$", Text("m_GiftMenuTimer"));
		Assert.Matches("^[5-9] Min$", Text("Btn_Gift/Text"));
		Assert.False(Get<Button>("Btn_Gift").interactable);
		// Passing false doubles the gift just shown instead of drawing a new one, as the next
		// assertion expects twice the first amount.
		Tap("GetGift false");
		Assert.Equal("You Won <color=yellow>" + won * 2 + "</color>", Text("m_GiftText"));
		Assert.False(Get<Button>("Btn_Double").interactable);
		Tap("GetGiftRerawd");
		Assert.Equal(won * 2, Coins);
		Assert.Equal((won * 2).ToString(), Text("coinsInfo/Text_Count"));
		Assert.True(Get<Button>("Btn_Double").interactable);
		// The coin popup must still be open 1.9 s after collecting and gone by 2.1 s.
		Tap("wait 1.9");
		Assert.True(Active("coinsInfo"));
		Tap("wait 0.2");
		Assert.False(Active("coinsInfo"));
		// The gift time is stored under one device language and read back under another.
		CultureInfo.CurrentCulture = new CultureInfo("ar-SA");
		Tap("GetGift true");
		// The pattern accepts only even minutes from 10 to 18, twice the 5–9 range checked for the
		// first gift.
		Assert.Matches("^Next Gift In (10|12|14|16|18) Min$", Text("m_GiftMenuTimer"));
		CultureInfo.CurrentCulture = new CultureInfo("en-US");
		Restart();
		// Reading back under en-US after the restart must give the same kind of value that was
		// stored under ar-SA.
		Assert.Matches("^(10|12|14|16|18) Min$", Text("Btn_Gift/Text"));
	}

	[Fact]
	public void CoinsAreSavedOnPauseAndRestoredAtStart()
	{
		// Only the 35 coins added before the pause are saved, so the 5 added after it are lost on
		// restart.
		Tap("AddCoins 35 false", "OnApplicationPause true", "AddCoins 5 false");
		Restart();
		Assert.Equal(35, Coins);
	}

	[Fact]
	public void TheBonusLevelPlaysInBonusModeAndLeavesBackToTheSavedWorld()
	{
		// Block 3 is put in the bar before the bonus level, so the check after leaving shows that
		// the world's bar is kept.
		Tap("ChooseBlock Btn_Block_3", "ShowBonusLevelMessage");
		string waves = Text("txt_WavesCount");
		Assert.True(Active("msgBox_BonusLevel"));
		Assert.InRange(int.Parse(waves), 1, 99);
		Tap("PlayBonusLevel");
		Assert.Equal(Global.LoadType.Bonus, Global.loadType);
		Assert.True(Active("bonusLevelPanel"));
		foreach (string hidden in new[] { "mainPanel/Btn_Toggle", "mainPanel/Btn_BonusLevel", "mainPanel/Btn_Menu", "mainPanel/Btn_Gift", "inventoryButtons" })
		{
			Assert.False(Active(hidden));
		}
		// Health 0.4 fills the heart image to 0.4, and angle 90 turns the damage arrow to 90
		// degrees on z.
		Tap("ShowBonusLevelMessage", "SetHealthBar 0.4", "ShowDamageEffect 90", "ShowBonusLevelResult false 12");
		Assert.Equal(waves, Text("txt_WavesCount"));
		Assert.Equal(0.4f, Get<Image>("img_Heart").fillAmount);
		Assert.Equal("DamageEffect", Get<Animator>("damageEffectAnim").playedState);
		Assert.Equal(0f, Get<Animator>("damageEffectAnim").playedTime);
		Assert.Equal(90f, Host.Find("damageEffectAnim/Arrow").eulerAngles.z);
		Assert.Equal("Achievement Faild!", Text("Text_Title"));
		Assert.Equal(Color.red, Get<Text>("Text_Title").color);
		Assert.Equal("- 0", Text("Text_Collected/Text_Count"));
		Assert.Equal("- 12", Text("Text_Bonus/Text_Count"));
		Tap("ShowBonusLevelResult true 30");
		Assert.Equal("Achievement Completed!", Text("Text_Title"));
		Tap("LeaveBonusLevel");
		Assert.Equal(Global.LoadType.Existed, Global.loadType);
		Assert.False(Active("bonusLevelPanel"));
		Assert.Equal(3, Host.UI.inventoryBlocks[1].blockIndex);
		Assert.False(Get<Button>("Btn_BonusLevel").interactable);
		Assert.Matches("^(1[5-9]|2[0-9]) Min$", Text("Btn_BonusLevel/Text"));
	}

	[Fact]
	public void AnObscuredValueEditedOutsideIsReported()
	{
		Tap("AddCoins 10 false", "OnApplicationPause true");
		Restart();
		Assert.DoesNotContain("Cheater Detected!", Output.ToString());
		// Writing through plain PlayerPrefs sets the key without ObscuredPrefs' encoding, and the
		// restart that reads it must report the change.
		PlayerPrefs.SetString("Coins", "5000");
		ObscuredPrefs.onAlterationDetected = null;
		Restart();
		Assert.Contains("Cheater Detected!", Output.ToString());
	}
}
