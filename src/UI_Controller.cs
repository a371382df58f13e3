/*
 * Runs the game's on-screen interface. It handles the coin balance, the timed gift and bonus
 * rewards, the hotbar inventory slots, premium blocks and character skins bought with coins, the
 * options, creating and choosing worlds, and the survival bonus-level HUD. Awake registers the
 * instance in Global.uiController and restores coins, reward times and purchases from
 * ObscuredPrefs. Start then fills the inventory, options, character and world list. Many UI
 * elements are reached with Transform.Find, and block and character ids are parsed from object
 * names such as "Btn_Block_12", so renaming objects in the scene changes behaviour. Every world or
 * mode switch sets Global.loadType and reloads scene 0.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using CodeStage.AntiCheat.Detectors;
using CodeStage.AntiCheat.ObscuredTypes;
using TORVONO;
using PixelCraft;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UI_Controller : MonoBehaviour
{
	/// <summary>
	/// One hotbar slot. blockIndex 0 means the slot is empty. The count text doubles as data: empty
	/// text marks a normal block, and a number is the remaining count of a premium block.
	/// </summary>
	[Serializable]
	public class InventoryBlock
	{
		public GameObject button;

		public GameObject deleteIcon;

		public Text txt_Count;

		public int blockIndex;

		/// <summary>
		/// Returns -1 when the count text is empty, as it is for normal blocks. Otherwise int.Parse
		/// is used, which throws on any non-numeric text.
		/// </summary>
		public int Count
		{
			get
			{
				if (txt_Count.text == string.Empty)
				{
					return -1;
				}
				return int.Parse(txt_Count.text);
			}
		}

		/// <summary>
		/// "0" turns the text red. Any other value, including the empty string used for normal
		/// blocks, turns it green.
		/// </summary>
		public void SetTextCount(string value)
		{
			if (value == "0")
			{
				txt_Count.color = Color.red;
			}
			else
			{
				txt_Count.color = Color.green;
			}
			txt_Count.text = value;
		}
	}

	[Header("Shop")]
	public Button[] m_BlockTypeButtons;

	public GameObject[] m_BlocksScroll;

	[Header("Coins")]
	public Text m_CoinsText;

	public Text m_GiftText;

	public Text m_GiftMenuTimer;

	public Text m_MainmenuGiftTimer;

	[Header("Gameplay")]
	public GameObject mainPanel;

	public GameObject quitPanel;

	public GameObject coinsInfo;

	public GameObject loadingScreen;

	public string m_SurvivalLoadingText;

	public string m_NormalLoadingText;

	public GameObject msgBox_VideoLoading;

	public GameObject msgBox_VideoFailed;

	public GameObject waterEffect;

	public GameObject btn_Toggle;

	public Sprite iconToggleOn;

	public Sprite iconToggleOff;

	/// <summary>
	/// Remembers which sprite the toggle button shows, so TurnOnToggle only swaps the sprite when
	/// the state really changes.
	/// </summary>
	private bool bToggleTurnedOn;

	public TouchIndicator touchIndicator;

	public GameObject inventoryButtons;

	public GameObject inventorySelectIcon;

	/// <summary>
	/// Slot 0 is treated apart: the slot loops in this class start at 1, save and load skip it, and
	/// menu mode refuses to clear it.
	/// </summary>
	public InventoryBlock[] inventoryBlocks;

	/// <summary>
	/// -1 means no slot is selected, and GetCurrentInventoryBlock then returns null.
	/// </summary>
	private int currentInventoryBlockIndex = -1;

	[Header("Menu")]
	public GameObject menuPanel;

	public GameObject defaultBtn_Block;

	public GameObject defaultBtn_Character;

	public GameObject defaultInventoryBtn;

	public Transform skinSelector;

	private Image lastBtnCharacterImage;

	public Inventory inventory;

	/// <summary>
	/// The lookups in this class use index 0 for the normal block list, 1 for the premium block
	/// list and 2 for the character list. The scroll buttons index it by the current block-type
	/// tab.
	/// </summary>
	public ScrollRect[] scrollView;

	public float scrollSpeed;

	private GameObject currentPremiumBlockInfo;

	private GameObject currentCharacterLock;

	private SoundController soundController;

	/// <summary>
	/// Ordered list of premium block buttons that Next/Previous walk through. ChoosePremiumBlock
	/// finds a button's position here by Transform reference.
	/// </summary>
	public List<Transform> queuePremiumBlocks = new List<Transform>();

	public GameObject msgBox_BuyPremiumBlocks;

	public GameObject msgBox_BuySkins;

	public GameObject msgBox_NoEnoughCoins;

	public GameObject msgBox_FreeCoins;

	public GameObject msgBox_BuyOrAdd;

	[Header("Options")]
	public GameObject optionsPanel;

	public Slider sliderSensitivity;

	public Slider sliderWorldSize;

	public Slider sliderTime;

	public Transform toggleSound;

	public Transform toggleFlying;

	public Transform toggleNotifications;

	public Transform toggleAutoSave;

	public Transform toggleThirdPerson;

	public Transform toggleInverseRotation;

	public DayNightCycle m_DayNightCycle;

	[Header("New Terrain")]
	public GameObject newTerrainPanel;

	public GameObject hint_TerrainName;

	public InputField inputField_TerrainName;

	public Dropdown dropDown_TerrainType;

	[Header("Select Terrain")]
	public GameObject selectTerrainPanel;

	public GameObject hint_TerrainDelete;

	public Text[] text_WorldNames = new Text[3];

	private string[] worldNames;

	private bool bReinitMouse;

	private int currentWorldIndex;

	/// <summary>
	/// Held as an ObscuredInt and written to ObscuredPrefs under "Coins" after purchases, on pause
	/// and before scene changes.
	/// </summary>
	private ObscuredInt m_Coins = 0;

	/// <summary>
	/// Multiplies the random wait before the next gift. It is incremented each time a gift is
	/// claimed and starts at 1 whenever this component is created.
	/// </summary>
	private int m_GiftCounter = 1;

	private int m_GiftedCoins;

	[Header("Shop")]
	public GameObject shopPanel;

	public GameObject shopLoading;

	internal DateTime m_GiftAvailableTime;

	[Header("Bonus Level")]
	public GameObject bonusLevelPanel;

	public Image img_Heart;

	public Text txt_WavesCount;

	public Text txt_WaveInfo;

	public Text txt_MainmenuBonusTimer;

	public GameObject msgBox_BonusLevel;

	public GameObject msgBox_BonusLevelResult;

	public Animator damageEffectAnim;

	/// <summary>
	/// Multiplies the random wait before the next bonus level in PlayBonusLevel.
	/// </summary>
	private int m_BonusCounter = 1;

	internal DateTime m_BonusAvailableTime;

	/// <summary>
	/// The block-type tab now shown. SelectBlockType uses it to reset the previous tab, and the
	/// scroll methods use it as the scrollView index.
	/// </summary>
	private int m_OldBlockType;

	/// <summary>
	/// Shared by the premium-block and skin message boxes: HideActiveIcon hides the icon with this
	/// id before the next icon is shown and the field is updated.
	/// </summary>
	private int activeIconIndex;

	private int currentBlockIndex;

	private int currentCharacterIndex;

	private int currentQueuePBIndex;

	/// <summary>
	/// Stored as "id_count" pairs joined by commas, for example "12_5,14_2".
	/// </summary>
	private readonly string m_PremiumBlocksSaveKey = "PremiumBlocks";

	/// <summary>
	/// Stored as ids each followed by a comma, for example "3,7,".
	/// </summary>
	private readonly string m_CharactersSaveKey = "Characters";

	private List<int> m_BoughtCharacters;

	private string[] m_CoinPrices;

	private void Awake()
	{
		// The screen stays on while the game runs.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		// Set in Awake so that other components can reach this controller from their own Start.
		Global.uiController = this;
		m_Coins = ObscuredPrefs.GetInt("Coins", 0);
		// A zero increment only refreshes the coin label with the loaded balance.
		AddCoins(0, false);
		// On the first run the stored time is now, so the gift is available at once.
		if (!ObscuredPrefs.HasKey("GiftTakeTime"))
		{
			m_GiftAvailableTime = DateTime.Now;
			ObscuredPrefs.SetString("GiftTakeTime", m_GiftAvailableTime.ToString(CultureInfo.InvariantCulture));
		}
		else
		{
			// The time is written with DateTime.ToString and read with Convert.ToDateTime. Both
			// use the invariant culture, so a change of device language keeps it readable.
			m_GiftAvailableTime = Convert.ToDateTime(ObscuredPrefs.GetString("GiftTakeTime"), CultureInfo.InvariantCulture);
		}
		if (!ObscuredPrefs.HasKey("BonusTakeTime"))
		{
			m_BonusAvailableTime = DateTime.Now;
			ObscuredPrefs.SetString("BonusTakeTime", m_BonusAvailableTime.ToString(CultureInfo.InvariantCulture));
		}
		else
		{
			m_BonusAvailableTime = Convert.ToDateTime(ObscuredPrefs.GetString("BonusTakeTime"), CultureInfo.InvariantCulture);
		}
		// Each timer coroutine updates its label and button and restarts itself every minute until
		// its time has passed.
		StartCoroutine(UpdateGiftTimer());
		StartCoroutine(UpdateBonusTimer());
		// Restores the premium counts onto the block buttons first, because LoadInventory in Start
		// copies those counts into the slots.
		GetBoughtPremiumBlocks();
		GetBoughtCharacters();
	}

	private void Start()
	{
		StartApp.StartAppWrapper.init();
		// A bonus-level load skips the saved inventory and hides the normal gameplay buttons
		// further below.
		if (Global.loadType != Global.LoadType.Bonus)
		{
			LoadInventory();
		}
		Initialize();
		menuPanel.transform.Find("Panel_Buttons").Find("Btn_Shop").gameObject.SetActive(false);
		menuPanel.transform.Find("Panel_Buttons").Find("Btn_FreeCoin").gameObject.SetActive(true);
		if (Global.loadType == Global.LoadType.Bonus)
		{
			bonusLevelPanel.SetActive(true);
			mainPanel.transform.Find("Btn_Toggle").gameObject.SetActive(false);
			mainPanel.transform.Find("Btn_BonusLevel").gameObject.SetActive(false);
			mainPanel.transform.Find("Btn_Menu").gameObject.SetActive(false);
			mainPanel.transform.Find("Btn_Gift").gameObject.SetActive(false);
			inventoryButtons.SetActive(false);
		}
		// Fetched here, so the purchase methods, which play sounds, rely on Start having run.
		soundController = GetComponent<SoundController>();
		if (defaultInventoryBtn != null)
		{
			ChooseInventoryBlock(defaultInventoryBtn);
		}
		InitializeSelectableTerrains();
		// Both anti-cheat hooks report to OnCheaterDetected, which only writes a log line.
		ObscuredCheatingDetector.StartDetection(OnCheaterDetected);
		ObscuredPrefs.onAlterationDetected = OnCheaterDetected;
		// The integer Random.Range excludes its maximum, so the rating prompt is checked after 8
		// to 14 seconds.
		Invoke("RateUs", UnityEngine.Random.Range(8, 15));
	}

	/// <summary>
	/// Applies the saved options through TurnOnButton/TurnOffButton, which also push each value
	/// into the player, engine or Global. The defaults are audio on, flying off, notifications on,
	/// third person off and inverse rotation on.
	/// </summary>
	private void Initialize()
	{
		if (PlayerPrefs.GetInt("AudioOn", 1) == 1)
		{
			TurnOnButton(toggleSound);
		}
		else
		{
			TurnOffButton(toggleSound);
		}
		if (PlayerPrefs.GetInt("Flying", 0) == 1)
		{
			TurnOnButton(toggleFlying);
		}
		else
		{
			TurnOffButton(toggleFlying);
		}
		if (PlayerPrefs.GetInt("Notifications", 1) == 1)
		{
			TurnOnButton(toggleNotifications);
		}
		else
		{
			TurnOffButton(toggleNotifications);
		}
		if (PlayerPrefs.GetInt("ThirdPerson", 0) == 1)
		{
			TurnOnButton(toggleThirdPerson);
		}
		else
		{
			TurnOffButton(toggleThirdPerson);
		}
		if (PlayerPrefs.GetInt("InverseRotation", 1) == 1)
		{
			TurnOnButton(toggleInverseRotation);
		}
		else
		{
			TurnOffButton(toggleInverseRotation);
		}
		// With no saved value the slider starts at its midpoint, for example min 1 and max 5 give
		// 3.
		sliderSensitivity.value = PlayerPrefs.GetFloat("Sensitivity", (sliderSensitivity.minValue + sliderSensitivity.maxValue) / 2f);
		// On the first run the engine's spawn distance is clamped into the slider range and saved.
		// For example an engine value of 12 with a slider range of 2 to 8 is stored as 8.
		if (!PlayerPrefs.HasKey("WorldSize"))
		{
			if (Engine.EngineInstance.lChunkSpawnDistance < sliderWorldSize.minValue)
			{
				Engine.EngineInstance.lChunkSpawnDistance = (int)sliderWorldSize.minValue;
			}
			else if (Engine.EngineInstance.lChunkSpawnDistance > sliderWorldSize.maxValue)
			{
				Engine.EngineInstance.lChunkSpawnDistance = (int)sliderWorldSize.maxValue;
			}
			PlayerPrefs.SetInt("WorldSize", Engine.EngineInstance.lChunkSpawnDistance);
		}
		Engine.ChunkSpawnDistance = PlayerPrefs.GetInt("WorldSize");
		sliderWorldSize.value = PlayerPrefs.GetInt("WorldSize");
		if (!ObscuredPrefs.HasKey("SelectedCharacterID"))
		{
			// The default character id is the third part of the button name, for example
			// "Btn_Character_3" gives 3. A failed parse leaves 0.
			string[] nameParts = defaultBtn_Character.name.Split('_');
			int characterId = 0;
			int.TryParse(nameParts[2], out characterId);
			SetCharacter(defaultBtn_Character, (ushort)characterId);
		}
		else
		{
			int characterId = ObscuredPrefs.GetInt("SelectedCharacterID");
			GameObject btn_Character = scrollView[2].transform.Find("ScrollableList").Find("Btn_Character_" + characterId).gameObject;
			SetCharacter(btn_Character, (ushort)characterId);
		}
		// bToggleTurnedOn starts false, so TurnOnToggle(true) here always sets the "on" sprite.
		EnableToggle(false);
		TurnOnToggle(true);
		// m_OldBlockType starts at 0, so this resets tab 0 and then enlarges it and shows its
		// scroll list.
		SelectBlockType(0);
	}

	private void RateUs()
	{
		if (UniRate.Instance.ShouldPromptForRating())
		{
			UniRate.Instance.PromptIfNetworkAvailable();
		}
	}

	private void OnCheaterDetected()
	{
		Debug.Log("Cheater Detected!");
	}

	/// <summary>
	/// Delete icons on the slots show only while the menu is open, which is the mode where tapping
	/// a slot clears it.
	/// </summary>
	public void EnableMenu(bool enable)
	{
		mainPanel.SetActive(!enable);
		menuPanel.SetActive(enable);
		EnableInventoryButtons(true, enable);
	}

	/// <summary>
	/// Slot 0's delete icon is never touched, matching the rule that slot 0 cannot be cleared.
	/// </summary>
	private void EnableInventoryButtons(bool enable, bool enableDeleteIcon)
	{
		inventoryButtons.SetActive(enable);
		for (int i = 1; i < inventoryBlocks.Length; i++)
		{
			inventoryBlocks[i].deleteIcon.SetActive(enableDeleteIcon);
		}
	}

	/// <summary>
	/// The slot number is the second part of the button name and is 1-based, so "Slot_3" gives slot
	/// 2. A failed parse gives 0, and 0 - 1 wraps to 65535 as a ushort, which the length check
	/// rejects. Empty slots are ignored. In menu mode the slot is cleared and deselected if it was
	/// selected. In gameplay it becomes the held block and the highlight moves onto it.
	/// </summary>
	public void ChooseInventoryBlock(GameObject btn)
	{
		string[] nameParts = btn.name.Split('_');
		ushort slot = 0;
		ushort.TryParse(nameParts[1], out slot);
		slot = (ushort)(slot - 1);
		if (slot < 0 || slot >= inventoryBlocks.Length || inventoryBlocks[slot].blockIndex == 0)
		{
			return;
		}
		if (menuPanel.activeSelf)
		{
			if (slot == 0)
			{
				return;
			}
			if (slot == currentInventoryBlockIndex)
			{
				inventorySelectIcon.SetActive(false);
				currentInventoryBlockIndex = -1;
			}
			inventoryBlocks[slot].button.transform.Find("Block_" + inventoryBlocks[slot].blockIndex).gameObject.SetActive(false);
			inventoryBlocks[slot].blockIndex = 0;
			// An empty count plus a visible first child of the count text is the state for an
			// empty or normal slot. AddBlockToInventory hides that child for premium slots.
			inventoryBlocks[slot].SetTextCount(string.Empty);
			inventoryBlocks[slot].txt_Count.transform.GetChild(0).gameObject.SetActive(true);
		}
		else
		{
			currentInventoryBlockIndex = slot;
			inventorySelectIcon.SetActive(true);
			inventorySelectIcon.transform.position = inventoryBlocks[currentInventoryBlockIndex].button.transform.position;
			inventory.SetHeldBlock((ushort)inventoryBlocks[currentInventoryBlockIndex].blockIndex);
		}
	}

	public InventoryBlock GetCurrentInventoryBlock()
	{
		if (currentInventoryBlockIndex == -1)
		{
			return null;
		}
		return inventoryBlocks[currentInventoryBlockIndex];
	}

	/// <summary>
	/// A missing icon with the current id is ignored.
	/// </summary>
	public void HideActiveIcon(Transform icons)
	{
		Transform icon = icons.Find("Icon_" + activeIconIndex);
		if (icon != null)
		{
			icon.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// The block id is the third part of the name, for example "Btn_Block_12" gives 12.
	/// GetInventoryBlock returns null when the block is already in a slot or no slot is free, so in
	/// both cases nothing happens.
	/// </summary>
	public void ChooseBlock(GameObject btn_Block)
	{
		string[] nameParts = btn_Block.name.Split('_');
		ushort blockId = 0;
		ushort.TryParse(nameParts[2], out blockId);
		InventoryBlock inventoryBlock = GetInventoryBlock(blockId);
		if (inventoryBlock != null)
		{
			inventoryBlock.button.transform.Find("Block_" + blockId).gameObject.SetActive(true);
			inventoryBlock.blockIndex = blockId;
			inventoryBlock.SetTextCount(string.Empty);
			inventoryBlock.txt_Count.transform.GetChild(0).gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Records the block id, its position in the queue and its "Info" object, which holds the price
	/// and owned count. It then opens the buy-or-add box. A button not in the queue keeps the
	/// previous queue position.
	/// </summary>
	public void ChoosePremiumBlock(GameObject btn_Block)
	{
		string[] nameParts = btn_Block.name.Split('_');
		currentBlockIndex = 0;
		int.TryParse(nameParts[2], out currentBlockIndex);
		for (int i = 0; i < queuePremiumBlocks.Count; i++)
		{
			if (queuePremiumBlocks[i] == btn_Block.transform)
			{
				currentQueuePBIndex = i;
				break;
			}
		}
		currentPremiumBlockInfo = btn_Block.transform.Find("Info").gameObject;
		ShowPremiumBlock();
	}

	/// <summary>
	/// The plus and minus buttons keep the amount between 1 and 999. The total is the unit price
	/// from the Info object times the amount.
	/// </summary>
	public void ChangePremiumBlockCount(bool increase)
	{
		InputField inputField = msgBox_BuyPremiumBlocks.transform.Find("Item_Count").Find("InputField").GetComponent<InputField>();
		Text txt_Total = msgBox_BuyPremiumBlocks.transform.Find("Btn_Buy").Find("Text").GetComponent<Text>();
		int amount = int.Parse(inputField.text);
		int price = int.Parse(currentPremiumBlockInfo.transform.Find("Text_Price").GetComponent<Text>().text);
		if (increase)
		{
			if (amount < 999)
			{
				amount++;
			}
		}
		else if (amount > 1)
		{
			amount--;
		}
		inputField.characterLimit++;
		inputField.text = amount.ToString();
		inputField.characterLimit--;
		// For example a price of 15 and an amount of 4 give 60, shown in red if it exceeds the
		// current coins.
		txt_Total.text = (price * amount).ToString();
		if (price * amount > m_Coins)
		{
			txt_Total.color = Color.red;
		}
		else
		{
			txt_Total.color = Color.white;
		}
	}

	/// <summary>
	/// Handles a typed amount: values below 1 become 1. int.Parse throws if the field text is not a
	/// number.
	/// </summary>
	public void ChangePremiumBlockCount(InputField inpField)
	{
		Text txt_Total = msgBox_BuyPremiumBlocks.transform.Find("Btn_Buy").Find("Text").GetComponent<Text>();
		int price = int.Parse(currentPremiumBlockInfo.transform.Find("Text_Price").GetComponent<Text>().text);
		int amount = int.Parse(inpField.text);
		if (amount < 1)
		{
			amount = 1;
		}
		inpField.text = amount.ToString();
		txt_Total.text = (price * amount).ToString();
		if (price * amount > m_Coins)
		{
			txt_Total.color = Color.red;
		}
		else
		{
			txt_Total.color = Color.white;
		}
	}

	/// <summary>
	/// Opens the purchase box with an amount of 1, so the total starts at the unit price, and shows
	/// the block's icon.
	/// </summary>
	public void BuyMoreBlocks()
	{
		msgBox_BuyPremiumBlocks.SetActive(true);
		msgBox_BuyPremiumBlocks.transform.Find("Btn_Buy").Find("Text").GetComponent<Text>().text = currentPremiumBlockInfo.transform.Find("Text_Price").GetComponent<Text>().text;
		msgBox_BuyPremiumBlocks.transform.Find("Icons").Find("Icon_" + currentBlockIndex).gameObject.SetActive(true);
		activeIconIndex = currentBlockIndex;
		InputField inputField = msgBox_BuyPremiumBlocks.transform.Find("Item_Count").Find("InputField").GetComponent<InputField>();
		inputField.text = "1";
		ChangePremiumBlockCount(inputField);
	}

	/// <summary>
	/// Puts the current premium block into the first free slot with the owned count copied from its
	/// Info object. Hiding the count text's first child marks the slot as counted. The Add button
	/// is then refreshed and turns off, because the block now sits in a slot.
	/// </summary>
	public void AddBlockToInventory()
	{
		InventoryBlock inventoryBlock = GetInventoryBlock(currentBlockIndex);
		if (inventoryBlock != null)
		{
			inventoryBlock.button.transform.Find("Block_" + currentBlockIndex).gameObject.SetActive(true);
			inventoryBlock.blockIndex = currentBlockIndex;
			Text txt_Count = currentPremiumBlockInfo.transform.Find("Text_Count").GetComponent<Text>();
			inventoryBlock.SetTextCount(txt_Count.text);
			inventoryBlock.txt_Count.transform.GetChild(0).gameObject.SetActive(false);
		}
		UpdateBuyOrAddButtonInteractable();
	}

	/// <summary>
	/// Changes the stored count of a premium block in the shop list, floored at 0, and mirrors it
	/// into the slot holding that block. For example a count of 3 with value -3 gives 0. The slot
	/// is then emptied, the selection cleared and the player's current block set to -1.
	/// </summary>
	public void AddPremiumBlockCount(int blockIndex, int value)
	{
		Transform btn_Block = scrollView[1].transform.GetChild(1).Find("Btn_Block_" + blockIndex);
		Text txt_Count = btn_Block.Find("Info").Find("Text_Count").GetComponent<Text>();
		int count = int.Parse(txt_Count.text) + value;
		if (count < 0)
		{
			count = 0;
		}
		txt_Count.text = count.ToString();
		for (int i = 1; i < inventoryBlocks.Length; i++)
		{
			if (inventoryBlocks[i].blockIndex == blockIndex)
			{
				inventoryBlocks[i].SetTextCount(txt_Count.text);
				if (int.Parse(txt_Count.text) == 0)
				{
					inventorySelectIcon.SetActive(false);
					currentInventoryBlockIndex = -1;
					inventoryBlocks[i].button.transform.Find("Block_" + inventoryBlocks[i].blockIndex).gameObject.SetActive(false);
					inventoryBlocks[i].blockIndex = 0;
					inventoryBlocks[i].SetTextCount(string.Empty);
					inventoryBlocks[i].txt_Count.transform.GetChild(0).gameObject.SetActive(true);
					Global.playerController.SetCurrentBlock(-1);
				}
				break;
			}
		}
	}

	/// <summary>
	/// The total is read back from the buy button text written by ChangePremiumBlockCount, and a
	/// failed parse gives 0. On success, coins are deducted and saved, the amount is added, the box
	/// count is refreshed and an analytics event records the icon label and amount. Otherwise the
	/// free-coins box opens.
	/// </summary>
	public void BuyPremiumBlocks(Transform tr_MsgBox)
	{
		int price = 0;
		int.TryParse(tr_MsgBox.Find("Btn_Buy").Find("Text").GetComponent<Text>().text, out price);
		if (price <= m_Coins)
		{
			m_Coins -= price;
			ObscuredPrefs.SetInt("Coins", m_Coins);
			AddCoins(0, false);
			soundController.PlaySound(1);
			// The block id comes from the name of the Info object's parent button.
			string[] nameParts = currentPremiumBlockInfo.transform.parent.gameObject.name.Split('_');
			int blockId = int.Parse(nameParts[2]);
			int amount = int.Parse(tr_MsgBox.Find("Item_Count").Find("InputField").GetComponent<InputField>().text);
			AddPremiumBlockCount(blockId, amount);
			msgBox_BuyOrAdd.transform.Find("Text_Count").GetComponent<Text>().text = currentPremiumBlockInfo.transform.Find("Text_Count").GetComponent<Text>().text;
			msgBox_BuyOrAdd.SetActive(true);
			UpdateBuyOrAddButtonInteractable();
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			dictionary.Add("Name", msgBox_BuyOrAdd.transform.Find("Icons").Find("Icon_" + activeIconIndex).GetChild(0).GetComponent<Text>().text);
			dictionary.Add("Count", amount.ToString());
			FlurryAnalyticsHelper.m_Instance.LogEvent("Block Purchased", dictionary);
		}
		else
		{
			HideActiveIcon(msgBox_BuyOrAdd.transform.Find("Icons"));
			soundController.PlaySound(0);
			msgBox_FreeCoins.SetActive(true);
		}
	}

	/// <summary>
	/// Stays on the last entry at the end of the queue and shows it again.
	/// </summary>
	public void NextPremiumBlock()
	{
		if (currentQueuePBIndex < queuePremiumBlocks.Count - 1)
		{
			currentQueuePBIndex++;
		}
		string[] nameParts = queuePremiumBlocks[currentQueuePBIndex].name.Split('_');
		currentBlockIndex = 0;
		int.TryParse(nameParts[2], out currentBlockIndex);
		currentPremiumBlockInfo = queuePremiumBlocks[currentQueuePBIndex].Find("Info").gameObject;
		ShowPremiumBlock();
	}

	public void PreviousPremiumBlock()
	{
		if (currentQueuePBIndex > 0)
		{
			currentQueuePBIndex--;
		}
		string[] nameParts = queuePremiumBlocks[currentQueuePBIndex].name.Split('_');
		currentBlockIndex = 0;
		int.TryParse(nameParts[2], out currentBlockIndex);
		currentPremiumBlockInfo = queuePremiumBlocks[currentQueuePBIndex].Find("Info").gameObject;
		ShowPremiumBlock();
	}

	/// <summary>
	/// Add is enabled only when the owned count is above 0 and GetInventoryBlock finds a free slot,
	/// which also requires the block not to be in a slot already.
	/// </summary>
	private void UpdateBuyOrAddButtonInteractable()
	{
		InventoryBlock inventoryBlock = GetInventoryBlock(currentBlockIndex);
		if (int.Parse(msgBox_BuyOrAdd.transform.Find("Text_Count").GetComponent<Text>().text) > 0 && inventoryBlock != null)
		{
			msgBox_BuyOrAdd.transform.Find("Btn_Add").GetComponent<Button>().interactable = true;
		}
		else
		{
			msgBox_BuyOrAdd.transform.Find("Btn_Add").GetComponent<Button>().interactable = false;
		}
	}

	private void ShowPremiumBlock()
	{
		if (!msgBox_BuyOrAdd.activeSelf)
		{
			msgBox_BuyOrAdd.SetActive(true);
		}
		HideActiveIcon(msgBox_BuyOrAdd.transform.Find("Icons"));
		msgBox_BuyOrAdd.transform.Find("Text_Count").GetComponent<Text>().text = currentPremiumBlockInfo.transform.Find("Text_Count").GetComponent<Text>().text;
		msgBox_BuyOrAdd.transform.Find("Icons").Find("Icon_" + currentBlockIndex).gameObject.SetActive(true);
		activeIconIndex = currentBlockIndex;
		UpdateBuyOrAddButtonInteractable();
		msgBox_BuyOrAdd.transform.Find("Btn_Next").GetComponent<Button>().interactable = true;
		msgBox_BuyOrAdd.transform.Find("Btn_Previous").GetComponent<Button>().interactable = true;
		// With a single queued block only Next is disabled, because the first branch wins and
		// Previous stays enabled.
		if (currentQueuePBIndex == queuePremiumBlocks.Count - 1)
		{
			msgBox_BuyOrAdd.transform.Find("Btn_Next").GetComponent<Button>().interactable = false;
		}
		else if (currentQueuePBIndex == 0)
		{
			msgBox_BuyOrAdd.transform.Find("Btn_Previous").GetComponent<Button>().interactable = false;
		}
	}

	/// <summary>
	/// Character id from the third part of the button name. The "NeedToBuy" child marks a locked
	/// character.
	/// </summary>
	public void ChooseCharacter(GameObject btn_Character)
	{
		string[] nameParts = btn_Character.name.Split('_');
		currentCharacterIndex = 0;
		int.TryParse(nameParts[2], out currentCharacterIndex);
		currentCharacterLock = btn_Character.transform.Find("NeedToBuy").gameObject;
		ShowCharacter();
	}

	/// <summary>
	/// Shows one of three buttons: Buy with the price while locked, Selected for the saved
	/// character, otherwise Select.
	/// </summary>
	private void ShowCharacter()
	{
		if (!msgBox_BuySkins.activeSelf)
		{
			msgBox_BuySkins.SetActive(true);
		}
		HideActiveIcon(msgBox_BuySkins.transform.Find("Icons"));
		msgBox_BuySkins.transform.Find("Icons").Find("Icon_" + currentCharacterIndex).gameObject.SetActive(true);
		activeIconIndex = currentCharacterIndex;
		if (currentCharacterLock.activeSelf)
		{
			msgBox_BuySkins.transform.Find("Btn_Selected").gameObject.SetActive(false);
			msgBox_BuySkins.transform.Find("Btn_Select").gameObject.SetActive(false);
			msgBox_BuySkins.transform.Find("Btn_Buy").gameObject.SetActive(true);
			msgBox_BuySkins.transform.Find("Btn_Buy").Find("Text").GetComponent<Text>().text = currentCharacterLock.transform.Find("Text_Price").GetComponent<Text>().text;
		}
		else if (ObscuredPrefs.GetInt("SelectedCharacterID") == currentCharacterIndex)
		{
			msgBox_BuySkins.transform.Find("Btn_Selected").gameObject.SetActive(true);
			msgBox_BuySkins.transform.Find("Btn_Select").gameObject.SetActive(false);
			msgBox_BuySkins.transform.Find("Btn_Buy").gameObject.SetActive(false);
		}
		else
		{
			msgBox_BuySkins.transform.Find("Btn_Selected").gameObject.SetActive(false);
			msgBox_BuySkins.transform.Find("Btn_Select").gameObject.SetActive(true);
			msgBox_BuySkins.transform.Find("Btn_Buy").gameObject.SetActive(false);
		}
		msgBox_BuySkins.transform.Find("Btn_Next").GetComponent<Button>().interactable = true;
		msgBox_BuySkins.transform.Find("Btn_Previous").GetComponent<Button>().interactable = true;
		// Character ids run from 1 to 52, the same bounds NextCharacter and PreviousCharacter use.
		if (currentCharacterIndex == 52)
		{
			msgBox_BuySkins.transform.Find("Btn_Next").GetComponent<Button>().interactable = false;
		}
		else if (currentCharacterIndex == 1)
		{
			msgBox_BuySkins.transform.Find("Btn_Previous").GetComponent<Button>().interactable = false;
		}
	}

	public void NextCharacter()
	{
		if (currentCharacterIndex < 52)
		{
			currentCharacterIndex++;
		}
		currentCharacterLock = scrollView[2].transform.Find("ScrollableList").Find("Btn_Character_" + currentCharacterIndex).Find("NeedToBuy").gameObject;
		ShowCharacter();
	}

	public void PreviousCharacter()
	{
		if (currentCharacterIndex > 1)
		{
			currentCharacterIndex--;
		}
		currentCharacterLock = scrollView[2].transform.Find("ScrollableList").Find("Btn_Character_" + currentCharacterIndex).Find("NeedToBuy").gameObject;
		ShowCharacter();
	}

	public void SelectCharacter()
	{
		GameObject btn_Character = scrollView[2].transform.Find("ScrollableList").Find("Btn_Character_" + currentCharacterIndex).gameObject;
		if (btn_Character != null)
		{
			SetCharacter(btn_Character, (ushort)currentCharacterIndex);
		}
	}

	/// <summary>
	/// On success coins are deducted and saved, the id is added to the bought list and persisted,
	/// the lock is hidden and the character applied through the lock's parent button. Otherwise the
	/// free-coins box opens.
	/// </summary>
	public void BuySkin(Text txt_Price)
	{
		int price = 0;
		int.TryParse(txt_Price.text, out price);
		if (price <= m_Coins)
		{
			m_Coins -= price;
			ObscuredPrefs.SetInt("Coins", m_Coins);
			AddCoins(0, false);
			soundController.PlaySound(1);
			m_BoughtCharacters.Add(currentCharacterIndex);
			SetBoughtCharacters();
			currentCharacterLock.SetActive(false);
			SetCharacter(currentCharacterLock.transform.parent.gameObject, (ushort)currentCharacterIndex);
			Debug.Log("Buy Skin. Skin ID: " + currentCharacterIndex);
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			dictionary.Add("Name", msgBox_BuySkins.transform.Find("Icons").Find("Icon_" + activeIconIndex).GetChild(0).GetComponent<Text>().text);
			dictionary.Add("Count", "1");
			FlurryAnalyticsHelper.m_Instance.LogEvent("Block Purchased", dictionary);
		}
		else
		{
			soundController.PlaySound(0);
			msgBox_FreeCoins.SetActive(true);
		}
	}

	/// <summary>
	/// Scans slots from 1. It returns null as soon as a slot already holds the index, otherwise the
	/// first slot with blockIndex 0, or null if there is none. For example slot blocks 5, 0, 7, 0
	/// and index 9 give the first empty slot, while index 7 gives null.
	/// </summary>
	private InventoryBlock GetInventoryBlock(int index)
	{
		InventoryBlock inventoryBlock = null;
		for (int i = 1; i < inventoryBlocks.Length; i++)
		{
			if (inventoryBlocks[i].blockIndex == index)
			{
				return null;
			}
			if (inventoryBlock == null && inventoryBlocks[i].blockIndex == 0)
			{
				inventoryBlock = inventoryBlocks[i];
			}
		}
		return inventoryBlock;
	}

	/// <summary>
	/// Applies the skin to the player, moves the selection marker onto the button at local zero and
	/// saves the id as the selected character.
	/// </summary>
	private void SetCharacter(GameObject btn_Character, ushort index)
	{
		Global.playerController.SetThirdPersonCharacter(index);
		lastBtnCharacterImage = btn_Character.GetComponent<Image>();
		skinSelector.SetParent(lastBtnCharacterImage.transform);
		skinSelector.localPosition = Vector3.zero;
		ObscuredPrefs.SetInt("SelectedCharacterID", index);
	}

	/// <summary>
	/// Shows or hides an image by setting its alpha to 1 or 0. A null image is ignored.
	/// </summary>
	private void EnableImage(bool enable, Image img)
	{
		if (img != null)
		{
			Color color = img.color;
			color.a = enable ? 1f : 0f;
			img.color = color;
		}
	}

	/// <summary>
	/// Pressing starts a self-repeating scroll and cancels the opposite direction. Releasing
	/// cancels the pending repeat.
	/// </summary>
	public void MoveUp(bool move)
	{
		if (move)
		{
			TopBlocks();
			CancelInvoke("BottomBlocks");
		}
		else
		{
			CancelInvoke("TopBlocks");
		}
	}

	public void MoveDown(bool move)
	{
		if (move)
		{
			BottomBlocks();
			CancelInvoke("TopBlocks");
		}
		else
		{
			CancelInvoke("BottomBlocks");
		}
	}

	private void TopBlocks()
	{
		// Each step is scaled by the viewport to content height ratio. For example 400 over 1600
		// gives 0.25 times scrollSpeed times the frame time. Invoke with Time.deltaTime
		// reschedules about once per frame.
		float heightRatio = scrollView[m_OldBlockType].GetComponent<RectTransform>().sizeDelta.y / scrollView[m_OldBlockType].transform.Find("ScrollableList").GetComponent<RectTransform>().sizeDelta.y;
		scrollView[m_OldBlockType].verticalScrollbar.value += heightRatio * scrollSpeed * Time.deltaTime;
		Invoke("TopBlocks", Time.deltaTime);
	}

	private void BottomBlocks()
	{
		float heightRatio = scrollView[m_OldBlockType].GetComponent<RectTransform>().sizeDelta.y / scrollView[m_OldBlockType].transform.Find("ScrollableList").GetComponent<RectTransform>().sizeDelta.y;
		scrollView[m_OldBlockType].verticalScrollbar.value -= heightRatio * scrollSpeed * Time.deltaTime;
		Invoke("BottomBlocks", Time.deltaTime);
	}

	/// <summary>
	/// Each slot from 1 is written as one character whose code is its blockIndex. For example
	/// blocks 5, 0 and 12 give three characters, the middle one with code 0.
	/// </summary>
	public void SaveInventory()
	{
		if (!Directory.Exists(Engine.WorldPath))
		{
			Directory.CreateDirectory(Engine.WorldPath);
		}
		string value = string.Empty;
		using (StringWriter stringWriter = new StringWriter())
		{
			for (int i = 1; i < inventoryBlocks.Length; i++)
			{
				stringWriter.Write((char)inventoryBlocks[i].blockIndex);
			}
			value = stringWriter.ToString();
			stringWriter.Flush();
		}
		Global.WriteFile(Engine.WorldPath + "Inventory.pix", value);
	}

	/// <summary>
	/// Reads one character per slot. Codes 0 and -1 (end of text) are skipped. An id found in the
	/// normal list goes through ChooseBlock, and an id in the premium list goes through
	/// AddBlockToInventory with its stored count. Both fill the first free slot, so skipped empties
	/// close up: saved 5, 0, 12 loads as 5, 12.
	/// </summary>
	public void LoadInventory()
	{
		if (!File.Exists(Engine.WorldPath + "Inventory.pix"))
		{
			return;
		}
		string value = Global.ReadFile(Engine.WorldPath + "Inventory.pix");
		using (StringReader stringReader = new StringReader(value))
		{
			for (int i = 1; i < inventoryBlocks.Length; i++)
			{
				int blockId = stringReader.Read();
				if (blockId <= 0)
				{
					continue;
				}
				Transform btn_Block = scrollView[0].transform.GetChild(1).Find("Btn_Block_" + blockId);
				if (btn_Block != null)
				{
					ChooseBlock(btn_Block.gameObject);
					continue;
				}
				btn_Block = scrollView[1].transform.GetChild(1).Find("Btn_Block_" + blockId);
				if (btn_Block != null)
				{
					currentBlockIndex = blockId;
					currentPremiumBlockInfo = btn_Block.Find("Info").gameObject;
					AddBlockToInventory();
				}
			}
		}
	}

	/// <summary>
	/// Shows the On graphic and applies the setting at once. Nothing is persisted until
	/// SaveOptions. Third person also makes the inverse-rotation buttons clickable.
	/// </summary>
	public void TurnOnButton(Transform parent)
	{
		parent.Find("Btn_On").gameObject.SetActive(true);
		parent.Find("Btn_Off").gameObject.SetActive(false);
		if (parent == toggleSound)
		{
			Global.bAudioOn = true;
		}
		else if (parent == toggleFlying)
		{
			Global.playerController.bCanFly = true;
		}
		else if (parent == toggleNotifications)
		{
			Engine.m_CanSendPush = true;
		}
		else if (parent == toggleThirdPerson)
		{
			Global.playerController.SetCameraMode(PlayerController.CameraMode.ThirdPerson);
			toggleInverseRotation.Find("Btn_On").GetComponent<Button>().interactable = true;
			toggleInverseRotation.Find("Btn_Off").GetComponent<Button>().interactable = true;
		}
		else if (parent == toggleInverseRotation)
		{
			Global.bInverseRotation = true;
		}
	}

	public void OpenWebLink(string _Link)
	{
		Application.OpenURL(_Link);
	}

	/// <summary>
	/// Mirror of TurnOnButton. First person makes the inverse-rotation buttons unclickable.
	/// </summary>
	public void TurnOffButton(Transform parent)
	{
		parent.Find("Btn_On").gameObject.SetActive(false);
		parent.Find("Btn_Off").gameObject.SetActive(true);
		if (parent == toggleSound)
		{
			Global.bAudioOn = false;
		}
		else if (parent == toggleFlying)
		{
			Global.playerController.bCanFly = false;
		}
		else if (parent == toggleNotifications)
		{
			Engine.m_CanSendPush = false;
		}
		else if (parent == toggleThirdPerson)
		{
			Global.playerController.SetCameraMode(PlayerController.CameraMode.FirstPerson);
			toggleInverseRotation.Find("Btn_On").GetComponent<Button>().interactable = false;
			toggleInverseRotation.Find("Btn_Off").GetComponent<Button>().interactable = false;
		}
		else if (parent == toggleInverseRotation)
		{
			Global.bInverseRotation = false;
		}
	}

	/// <summary>
	/// Persists the toggles from their live values, applies the sensitivity and world size, then
	/// closes the options.
	/// </summary>
	public void SaveOptions()
	{
		PlayerPrefs.SetInt("AudioOn", Global.bAudioOn ? 1 : 0);
		PlayerPrefs.SetInt("Flying", Global.playerController.bCanFly ? 1 : 0);
		PlayerPrefs.SetInt("Notifications", Engine.m_CanSendPush ? 1 : 0);
		PlayerPrefs.SetInt("ThirdPerson", (Global.playerController.cameraMode == PlayerController.CameraMode.ThirdPerson) ? 1 : 0);
		PlayerPrefs.SetInt("InverseRotation", Global.bInverseRotation ? 1 : 0);
		PlayerPrefs.SetFloat("Sensitivity", sliderSensitivity.value);
		Global.playerController.MultiplySensitivity(sliderSensitivity.value);
		PlayerPrefs.SetInt("WorldSize", (int)sliderWorldSize.value);
		Engine.ChunkSpawnDistance = (int)sliderWorldSize.value;
		EnableOptions(false);
	}

	public void EnableToggle(bool enable)
	{
		if (btn_Toggle != null && enable != btn_Toggle.GetComponent<Button>().interactable)
		{
			btn_Toggle.GetComponent<Button>().interactable = enable;
		}
	}

	public void TurnOnToggle(bool value)
	{
		if (bToggleTurnedOn != value)
		{
			bToggleTurnedOn = value;
			if (value)
			{
				btn_Toggle.transform.Find("Image").GetComponent<Image>().sprite = iconToggleOn;
			}
			else
			{
				btn_Toggle.transform.Find("Image").GetComponent<Image>().sprite = iconToggleOff;
			}
		}
	}

	/// <summary>
	/// The time slider is synced to the current time of day before the panel is shown.
	/// </summary>
	public void EnableOptions(bool enable)
	{
		sliderTime.value = m_DayNightCycle.currentTimeOfDay;
		optionsPanel.SetActive(enable);
		menuPanel.SetActive(!enable);
		EnableInventoryButtons(!enable, !enable);
	}

	public void OnValChange()
	{
		m_DayNightCycle.currentTimeOfDay = sliderTime.value;
	}

	public void EnableNewTerrain(bool enable)
	{
		menuPanel.SetActive(!enable);
		newTerrainPanel.SetActive(enable);
		EnableInventoryButtons(!enable, !enable);
		inputField_TerrainName.text = string.Empty;
	}

	/// <summary>
	/// A blank name hides and re-shows the hint so it is enabled again. Otherwise the current world
	/// is saved and the type and name are stored before scene 0 reloads in New mode.
	/// </summary>
	public void CreateNewTerrain()
	{
		if (IsEmptyString(inputField_TerrainName.text))
		{
			hint_TerrainName.SetActive(false);
			hint_TerrainName.SetActive(true);
			return;
		}
		Engine.SaveWorldInstant();
		Engine.TerrainType = dropDown_TerrainType.value;
		PlayerPrefs.SetString("WorldName", inputField_TerrainName.text);
		Global.loadType = Global.LoadType.New;
		SceneManager.LoadScene(0);
	}

	/// <summary>
	/// Only spaces count as blank. Any other character, including a tab, makes the string
	/// non-empty.
	/// </summary>
	private bool IsEmptyString(string s)
	{
		if (string.IsNullOrEmpty(s))
		{
			return true;
		}
		for (int i = 0; i < s.Length; i++)
		{
			if (s[i] != ' ')
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// World names are the subdirectories of DataPath minus the path and one separator, for example
	/// "/d/MyWorld" gives "MyWorld". If no name matches the current world, the index and labels are
	/// left unchanged.
	/// </summary>
	private void InitializeSelectableTerrains()
	{
		if (!Directory.Exists(Engine.DataPath))
		{
			Directory.CreateDirectory(Engine.DataPath);
		}
		string[] directories = Directory.GetDirectories(Engine.DataPath);
		worldNames = new string[directories.Length];
		for (int i = 0; i < worldNames.Length; i++)
		{
			worldNames[i] = directories[i].Substring(Engine.DataPath.Length + 1);
		}
		for (int j = 0; j < worldNames.Length; j++)
		{
			if (worldNames[j] == Engine.WorldName)
			{
				currentWorldIndex = j;
				SelectCurrentWorld();
			}
		}
	}

	/// <summary>
	/// Fills three labels with the previous, current and next world names, left empty past either
	/// end.
	/// </summary>
	private void SelectCurrentWorld()
	{
		if (currentWorldIndex > 0)
		{
			text_WorldNames[0].text = worldNames[currentWorldIndex - 1];
		}
		else
		{
			text_WorldNames[0].text = string.Empty;
		}
		text_WorldNames[1].text = worldNames[currentWorldIndex];
		if (currentWorldIndex < worldNames.Length - 1)
		{
			text_WorldNames[2].text = worldNames[currentWorldIndex + 1];
		}
		else
		{
			text_WorldNames[2].text = string.Empty;
		}
	}

	public void SelectPreviousWorld()
	{
		currentWorldIndex--;
		if (currentWorldIndex < 0)
		{
			currentWorldIndex = 0;
		}
		SelectCurrentWorld();
	}

	public void SelectNextWorld()
	{
		currentWorldIndex++;
		if (currentWorldIndex > worldNames.Length - 1)
		{
			currentWorldIndex = worldNames.Length - 1;
		}
		SelectCurrentWorld();
	}

	public void EnableSelectTerrain(bool enable)
	{
		menuPanel.SetActive(!enable);
		selectTerrainPanel.SetActive(enable);
		EnableInventoryButtons(!enable, !enable);
		if (enable)
		{
			InitializeSelectableTerrains();
		}
	}

	/// <summary>
	/// Loads the world whose name is in the middle label, after saving the current one.
	/// </summary>
	public void LoadSelectedWorld()
	{
		Engine.SaveWorldInstant();
		PlayerPrefs.SetString("WorldName", text_WorldNames[1].text);
		Global.loadType = Global.LoadType.Existed;
		SceneManager.LoadScene(0);
	}

	/// <summary>
	/// Deleting the world in use only shows the hint. Otherwise its folder is removed recursively
	/// and the list rebuilt.
	/// </summary>
	public void DeleteSelectedWorld()
	{
		if (text_WorldNames[1].text == Engine.WorldName)
		{
			hint_TerrainDelete.SetActive(false);
			hint_TerrainDelete.SetActive(true);
		}
		else
		{
			Directory.Delete(Engine.DataPath + "/" + text_WorldNames[1].text, true);
			InitializeSelectableTerrains();
		}
	}

	/// <summary>
	/// A first claim rolls 10 to 19 coins and sets the next gift 5 to 9 minutes times m_GiftCounter
	/// ahead, for example 7 × 3 = 21 minutes. The other path doubles the amount already rolled and
	/// disables Double. Coins are only credited in GetGiftRerawd.
	/// </summary>
	public void GetGift(bool canDouble)
	{
		if (canDouble)
		{
			FlurryAnalyticsHelper.m_Instance.SendEvent("Gift Clicked");
			m_GiftedCoins = UnityEngine.Random.Range(10, 20);
			int waitMinutes = UnityEngine.Random.Range(5, 10) * m_GiftCounter;
			m_GiftMenuTimer.text = "Next Gift In " + waitMinutes + " Min";
			m_GiftAvailableTime = DateTime.Now.AddMinutes(waitMinutes);
			ObscuredPrefs.SetString("GiftTakeTime", m_GiftAvailableTime.ToString(CultureInfo.InvariantCulture));
			StartCoroutine(UpdateGiftTimer());
			Debug.Log("Gift. Coin count: ");
		}
		else
		{
			m_GiftMenuTimer.transform.parent.Find("Btn_Double").GetComponent<Button>().interactable = false;
			m_GiftedCoins *= 2;
			Debug.Log("Double Gift. Coin count: " + m_GiftedCoins);
		}
		m_GiftText.text = "You Won <color=yellow>" + m_GiftedCoins + "</color>";
	}

	public void ShowVideoAds(int _ID)
	{
		AdsManager.instance.ShowRewardVideo(_ID);
		if (_ID == 1)
		{
			Debug.Log("Clicked On Free Gift");
		}
	}

	/// <summary>
	/// Changes only the in-memory balance and label. Storage happens in SaveCoins or the purchase
	/// methods.
	/// </summary>
	public void AddCoins(int count, bool showReward)
	{
		m_Coins += count;
		m_CoinsText.text = m_Coins.ToString();
		if (showReward)
		{
			ShowCoinsInfo(count);
		}
	}

	public void SaveCoins()
	{
		ObscuredPrefs.SetInt("Coins", m_Coins);
		ObscuredPrefs.Save();
	}

	/// <summary>
	/// Minutes are rounded up, so 4 minutes 10 seconds shows "5 Min". Once the time has passed the
	/// button is enabled and the coroutine stops.
	/// </summary>
	private IEnumerator UpdateGiftTimer()
	{
		TimeSpan dif = m_GiftAvailableTime.Subtract(DateTime.Now);
		if (dif.TotalSeconds <= 0.0)
		{
			m_MainmenuGiftTimer.transform.parent.GetComponent<Button>().interactable = true;
			m_MainmenuGiftTimer.text = string.Empty;
			yield break;
		}
		m_MainmenuGiftTimer.transform.parent.GetComponent<Button>().interactable = false;
		m_MainmenuGiftTimer.text = Math.Ceiling(dif.TotalMinutes) + " Min";
		yield return new WaitForSeconds(60f);
		StartCoroutine(UpdateGiftTimer());
	}

	/// <summary>
	/// Raising the counter lengthens the next gift wait. The gift is credited with the reward
	/// popup.
	/// </summary>
	public void GetGiftRerawd()
	{
		m_GiftCounter++;
		m_GiftMenuTimer.transform.parent.Find("Btn_Double").GetComponent<Button>().interactable = true;
		AddCoins(m_GiftedCoins, true);
	}

	/// <summary>
	/// Shows the received coin count in a popup that hides itself after 2 seconds.
	/// </summary>
	public void ShowCoinsInfo(int count)
	{
		// The popup is hidden, and its pending hide cancelled, before being shown again, so a new
		// reward restarts its display. It hides itself after 2 seconds.
		if (coinsInfo.activeSelf)
		{
			CancelInvoke("HideCoinsInfo");
			HideCoinsInfo();
		}
		coinsInfo.SetActive(true);
		coinsInfo.transform.Find("Text_Count").GetComponent<Text>().text = count.ToString();
		Invoke("HideCoinsInfo", 2f);
	}

	private void HideCoinsInfo()
	{
		coinsInfo.SetActive(false);
	}

	/// <summary>
	/// Coins are saved when the app pauses. On resume the timers restart so their labels reflect
	/// the time spent away.
	/// </summary>
	private void OnApplicationPause(bool pauseStatus)
	{
		if (pauseStatus)
		{
			SaveCoins();
			StopCoroutine(UpdateGiftTimer());
			StopCoroutine(UpdateBonusTimer());
		}
		else
		{
			StartCoroutine(UpdateGiftTimer());
			StartCoroutine(UpdateBonusTimer());
		}
	}

	public void EnableShop(bool enable)
	{
		menuPanel.SetActive(!enable);
		shopPanel.SetActive(enable);
		EnableInventoryButtons(!enable, !enable);
	}

	/// <summary>
	/// Each non-empty price enables the matching button, named with a 1-based suffix, so index 0
	/// gives "Btn_InApp_01".
	/// </summary>
	public void InitShop()
	{
		for (int i = 0; i < m_CoinPrices.Length; i++)
		{
			if (m_CoinPrices[i].Length > 0)
			{
				Button btn_InApp = shopPanel.transform.Find("Btn_InApp_0" + (i + 1)).GetComponent<Button>();
				if (btn_InApp != null)
				{
					btn_InApp.interactable = true;
					btn_InApp.transform.Find("Price").GetChild(0).GetComponent<Text>().text = m_CoinPrices[i];
				}
			}
		}
	}

	public void BuyInApp(int id)
	{
		StartCoroutine(IE_BuyInApp(id));
	}

	private IEnumerator IE_BuyInApp(int id)
	{
		yield return new WaitForSeconds(0.15f);
	}

	public void EnableShopLoading(bool enable)
	{
		if (shopLoading != null)
		{
			shopLoading.SetActive(enable);
		}
	}

	/// <summary>
	/// Resets the previous tab's scale and hides its list, then enlarges the chosen tab by 1.2 and
	/// shows its list.
	/// </summary>
	public void SelectBlockType(int _ID)
	{
		m_BlockTypeButtons[m_OldBlockType].transform.localScale = Vector3.one;
		m_BlockTypeButtons[m_OldBlockType].transform.GetChild(0).GetComponent<Text>().color = Color.white;
		m_BlocksScroll[m_OldBlockType].SetActive(false);
		m_BlockTypeButtons[_ID].transform.localScale = Vector3.one * 1.2f;
		m_BlockTypeButtons[_ID].transform.GetChild(0).GetComponent<Text>().color = Color.white;
		m_BlocksScroll[_ID].SetActive(true);
		m_OldBlockType = _ID;
	}

	/// <summary>
	/// Parses "id_count" pairs, so "12_5" writes "5" into block 12's count text.
	/// </summary>
	private void GetBoughtPremiumBlocks()
	{
		if (!ObscuredPrefs.HasKey(m_PremiumBlocksSaveKey))
		{
			ObscuredPrefs.SetString(m_PremiumBlocksSaveKey, string.Empty);
		}
		string savedBlocks = ObscuredPrefs.GetString(m_PremiumBlocksSaveKey);
		if (savedBlocks.Length != 0)
		{
			Transform blockList = scrollView[1].transform.GetChild(1);
			string[] entries = savedBlocks.Split(',');
			for (int i = 0; i < entries.Length; i++)
			{
				string[] idAndCount = entries[i].Split('_');
				blockList.Find("Btn_Block_" + idAndCount[0]).Find("Info").Find("Text_Count").GetComponent<Text>()
					.text = idAndCount[1];
			}
		}
	}

	/// <summary>
	/// Starts from child 1 and saves only counts that are neither empty nor "0", for example
	/// "12_5,14_2".
	/// </summary>
	public void SaveBoughtPremiumBlocks()
	{
		Transform blockList = scrollView[1].transform.GetChild(1);
		string text = string.Empty;
		for (int i = 1; i < blockList.childCount; i++)
		{
			Transform child = blockList.GetChild(i);
			Text txt_Count = child.Find("Info").Find("Text_Count").GetComponent<Text>();
			if (txt_Count.text != string.Empty && txt_Count.text != "0")
			{
				if (text.Length > 0)
				{
					text += ",";
				}
				string[] nameParts = child.gameObject.name.Split('_');
				text = text + nameParts[2] + "_" + txt_Count.text;
			}
		}
		ObscuredPrefs.SetString(m_PremiumBlocksSaveKey, text);
	}

	/// <summary>
	/// The trailing comma leaves an empty last entry, which fails to parse and stays -1, so only
	/// positive ids are unlocked.
	/// </summary>
	private void GetBoughtCharacters()
	{
		if (!ObscuredPrefs.HasKey(m_CharactersSaveKey))
		{
			ObscuredPrefs.SetString(m_CharactersSaveKey, string.Empty);
		}
		string savedCharacters = ObscuredPrefs.GetString(m_CharactersSaveKey);
		m_BoughtCharacters = new List<int>();
		if (savedCharacters.Length != 0)
		{
			string[] ids = savedCharacters.Split(',');
			Transform characterList = scrollView[2].transform.Find("ScrollableList");
			foreach (string text in ids)
			{
				int characterId = -1;
				int.TryParse(text, out characterId);
				if (characterId > 0)
				{
					m_BoughtCharacters.Add(characterId);
					Transform btn_Character = characterList.Find("Btn_Character_" + text);
					if (btn_Character != null)
					{
						btn_Character.Find("NeedToBuy").gameObject.SetActive(false);
					}
				}
			}
		}
	}

	/// <summary>
	/// Each id is followed by a comma, so [3, 7] gives "3,7,".
	/// </summary>
	private void SetBoughtCharacters()
	{
		string text = string.Empty;
		foreach (int boughtCharacter in m_BoughtCharacters)
		{
			text = text + boughtCharacter + ",";
		}
		ObscuredPrefs.SetString(m_CharactersSaveKey, text);
	}

	/// <summary>
	/// Same countdown as UpdateGiftTimer, driving the bonus-level button.
	/// </summary>
	private IEnumerator UpdateBonusTimer()
	{
		TimeSpan dif = m_BonusAvailableTime.Subtract(DateTime.Now);
		if (dif.TotalSeconds <= 0.0)
		{
			txt_MainmenuBonusTimer.transform.parent.GetComponent<Button>().interactable = true;
			txt_MainmenuBonusTimer.text = string.Empty;
			yield break;
		}
		txt_MainmenuBonusTimer.transform.parent.GetComponent<Button>().interactable = false;
		txt_MainmenuBonusTimer.text = Math.Ceiling(dif.TotalMinutes) + " Min";
		yield return new WaitForSeconds(60f);
		StartCoroutine(UpdateBonusTimer());
	}

	/// <summary>
	/// The next bonus comes 15 to 29 minutes times m_BonusCounter later. The world and coins are
	/// saved before scene 0 reloads in Bonus mode with terrain type 0.
	/// </summary>
	public void PlayBonusLevel()
	{
		FlurryAnalyticsHelper.m_Instance.SendEvent("Survival Clicked");
		loadingScreen.transform.GetChild(0).GetComponent<Text>().text = m_SurvivalLoadingText;
		int waitMinutes = UnityEngine.Random.Range(15, 30) * m_BonusCounter;
		m_BonusAvailableTime = DateTime.Now.AddMinutes(waitMinutes);
		ObscuredPrefs.SetString("BonusTakeTime", m_BonusAvailableTime.ToString(CultureInfo.InvariantCulture));
		StartCoroutine(UpdateBonusTimer());
		Engine.SaveWorldInstant();
		Engine.TerrainType = 0;
		Global.loadType = Global.LoadType.Bonus;
		SaveCoins();
		SceneManager.LoadScene(0);
	}

	/// <summary>
	/// Returns to the saved world in Existed mode after saving coins and resetting the bonus
	/// generation.
	/// </summary>
	public void LeaveBonusLevel()
	{
		Global.loadType = Global.LoadType.Existed;
		SaveCoins();
		Global.bonusLevelController.ResetGeneration();
		SceneManager.LoadScene(0);
	}

	public void SetHealthBar(float value)
	{
		img_Heart.fillAmount = value;
	}

	public void ShowWaveInfo(string info)
	{
		txt_WaveInfo.text = info;
	}

	public void ShowBonusLevelMessage()
	{
		Global.bonusLevelController.GenerateBonusLevelInfo();
		msgBox_BonusLevel.SetActive(true);
	}

	/// <summary>
	/// Shows success in green or failure in red, followed by the collected and bonus coin counts.
	/// </summary>
	public void ShowBonusLevelResult(bool completed, float bonusCoins)
	{
		msgBox_BonusLevelResult.SetActive(true);
		Text txt_Title = msgBox_BonusLevelResult.transform.Find("Text_Title").GetComponent<Text>();
		if (completed)
		{
			txt_Title.text = "Achievement Completed!";
			txt_Title.color = Color.green;
		}
		else
		{
			txt_Title.text = "Achievement Faild!";
			txt_Title.color = Color.red;
		}
		msgBox_BonusLevelResult.transform.Find("Text_Collected").Find("Text_Count").GetComponent<Text>()
			.text = "- " + Global.bonusLevelController.m_CollectedCoinCount;
		msgBox_BonusLevelResult.transform.Find("Text_Bonus").Find("Text_Count").GetComponent<Text>()
			.text = "- " + bonusCoins;
	}

	/// <summary>
	/// Restarts the damage animation from time 0 on every hit and turns its first child around the
	/// z axis to point toward the damage.
	/// </summary>
	public void ShowDamageEffect(float indicatorAngle)
	{
		damageEffectAnim.Play("DamageEffect", 0, 0f);
		damageEffectAnim.transform.GetChild(0).eulerAngles = Vector3.forward * indicatorAngle;
	}
}
