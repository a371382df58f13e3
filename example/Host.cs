// The host: does Unity's part for UI_Controller. It builds scene 0, assigns UI_Controller's public
// fields, calls Awake then Start on every component, and takes taps from standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using PixelCraft;
using TORVONO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Each Load replaces m_Root and UI with a new scene, so a reference kept from before a reload
/// points at discarded objects, and Global's static references stay on the old ones until the new
/// Awake calls set them again.
/// </summary>
public static class Host
{
	/// <summary>
	/// Labels for the premium block icons, read as m_PremiumNames[block - 7] in Build, so block 7
	/// is "Gold" and block 10 is "Crystal".
	/// </summary>
	private static readonly string[] m_PremiumNames = { "Gold", "Diamond", "Lava", "Crystal" };

	/// <summary>Where a field's object stands when not at "Canvas/" + its name.</summary>
	private static readonly Dictionary<string, string> m_Places = new Dictionary<string, string>
	{
		["btn_Toggle"] = "Canvas/mainPanel/Btn_Toggle",
		["txt_MainmenuBonusTimer"] = "Canvas/mainPanel/Btn_BonusLevel/Text",
		["m_MainmenuGiftTimer"] = "Canvas/mainPanel/Btn_Gift/Text",
		["m_GiftText"] = "Canvas/giftPanel/m_GiftText",
		["m_GiftMenuTimer"] = "Canvas/giftPanel/m_GiftMenuTimer",
		["inventory"] = "Player",
		["touchIndicator"] = "TouchIndicator",
		["m_DayNightCycle"] = "DayNightCycle",
		["sliderSensitivity"] = "Canvas/optionsPanel/sliderSensitivity",
		["sliderWorldSize"] = "Canvas/optionsPanel/sliderWorldSize",
		["sliderTime"] = "Canvas/optionsPanel/sliderTime",
		["hint_TerrainName"] = "Canvas/newTerrainPanel/hint_TerrainName",
		["inputField_TerrainName"] = "Canvas/newTerrainPanel/inputField_TerrainName",
		["dropDown_TerrainType"] = "Canvas/newTerrainPanel/dropDown_TerrainType",
		["hint_TerrainDelete"] = "Canvas/selectTerrainPanel/hint_TerrainDelete",
		["img_Heart"] = "Canvas/bonusLevelPanel/img_Heart",
		["txt_WaveInfo"] = "Canvas/bonusLevelPanel/txt_WaveInfo",
		["damageEffectAnim"] = "Canvas/bonusLevelPanel/damageEffectAnim",
		["txt_WavesCount"] = "Canvas/msgBox_BonusLevel/txt_WavesCount",
		["shopLoading"] = "Canvas/shopPanel/shopLoading",
	};

	/// <summary>
	/// Fields with these names go under Canvas/optionsPanel/ instead of Canvas/, and Build gives
	/// each of them Btn_On and Btn_Off button children.
	/// </summary>
	private static readonly string[] m_Toggles = { "toggleSound", "toggleFlying", "toggleNotifications", "toggleAutoSave", "toggleThirdPerson", "toggleInverseRotation" };

	/// <summary>
	/// Build deactivates these at its end; each must be a public GameObject field of UI_Controller,
	/// or the lookup or the cast there throws.
	/// </summary>
	private static readonly string[] m_Hidden = { "menuPanel", "quitPanel", "coinsInfo", "loadingScreen", "msgBox_VideoLoading", "msgBox_VideoFailed", "waterEffect", "optionsPanel", "newTerrainPanel", "hint_TerrainName", "selectTerrainPanel", "hint_TerrainDelete", "shopPanel", "shopLoading", "bonusLevelPanel", "msgBox_BonusLevel", "msgBox_BonusLevelResult", "msgBox_BuyPremiumBlocks", "msgBox_BuySkins", "msgBox_NoEnoughCoins", "msgBox_FreeCoins", "msgBox_BuyOrAdd" };

	/// <summary>
	/// The "Scene" object Build makes; Find, Show, Collect and Make all resolve paths under it.
	/// </summary>
	private static GameObject m_Root;

	public static UI_Controller UI { get; private set; }

	public static void Main(string[] args)
	{
		// The data folder comes from the first argument, else "save" under the working directory,
		// made absolute; it is set before Load because Engine.Awake and PlayerPrefs read it.
		Application.persistentDataPath = Path.GetFullPath(args.Length > 0 ? args[0] : "save");
		Load();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			// Errors outside invoked methods, such as an unparsable number in wait or set or a
			// path Find cannot resolve, print their message and the loop goes on to the next line.
			try
			{
				Tap(line);
			}
			catch (Exception e)
			{
				Console.WriteLine(e.Message);
			}
		}
	}

	/// <summary>Loads scene 0 anew, as Unity does: what the old scene had waiting goes with it.</summary>
	public static void Load()
	{
		// Must come before Build, so a pending Invoke or coroutine of the old components cannot
		// run on a later frame.
		MonoBehaviour.StopAll();
		// Cleared before Awake and Start run, so a LoadScene they call is still seen by the check
		// at the end of the next Tap.
		SceneManager.requestedScene = -1;
		Build();
		List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		// Collect walks depth first in creation order, so Canvas, made first in Build, has its
		// behaviours reached ahead of those on Engine, Player and BonusLevelController.
		Collect(m_Root.transform, behaviours);
		// Every Awake in the scene runs before any Start, so references set in Awake, such as
		// Global.playerController, are in place when Start runs.
		foreach (string step in new[] { "Awake", "Start" })
		{
			foreach (MonoBehaviour behaviour in behaviours)
			{
				// GetMethod gives null for a behaviour with no such method, and Call then does
				// nothing.
				Call(behaviour, behaviour.GetType().GetMethod(step, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public), new object[0]);
			}
		}
	}

	/// <summary>One line of standard input: NAME ARGS..., set PATH VALUE, wait SECONDS or show [PATH].</summary>
	public static void Tap(string line)
	{
		// Splits off the first word only: "set Canvas/x 5" gives "set" and "Canvas/x 5"; TrimStart
		// keeps leading spaces from making an empty first word.
		string[] words = line.TrimStart().Split(' ', 2);
		string rest = words.Length > 1 ? words[1] : string.Empty;
		if (words[0] == "set")
		{
			// The path ends at the first space, so it cannot contain one; the value is everything
			// after it, or empty.
			string[] target = rest.Split(' ', 2);
			Set(Find(target[0]).gameObject, target.Length > 1 ? target[1] : string.Empty);
		}
		else if (words[0] == "wait")
		{
			// Seconds become a whole number of frames: with deltaTime 0.02, "wait 1" runs 50
			// frames and "wait 0.005" rounds to 0 and runs none.
			for (int frames = (int)Math.Round(float.Parse(rest, CultureInfo.InvariantCulture) / Time.deltaTime); frames > 0; frames--)
			{
				MonoBehaviour.RunFrame();
			}
		}
		else if (words[0] == "show")
		{
			// With no path the whole scene prints from its root.
			Show(rest.Trim().Length > 0 ? Find(rest.Trim()) : m_Root.transform, string.Empty);
		}
		else if (words[0].Length > 0)
		{
			// Any other first word is taken as a UI_Controller method name; the trailing trim
			// keeps end spaces from becoming an extra empty argument.
			Calls(words[0], rest.TrimEnd());
		}
		// Checked after every command, a wait included, so a LoadScene(0) made during the line
		// reloads only once that line's work has finished; no other index is loaded.
		if (SceneManager.requestedScene == 0)
		{
			Load();
		}
	}

	/// <summary>The object at PATH under the scene, or at PATH under any object of it.</summary>
	public static Transform Find(string path)
	{
		// The exact path from the root wins; otherwise the first depth-first match under any
		// object, so "Btn_Gift" finds Canvas/mainPanel/Btn_Gift. Gives null when nothing matches,
		// and callers that read .gameObject then throw.
		return m_Root.transform.Find(path) ?? Search(m_Root.transform, path);
	}

	private static Transform Search(Transform parent, string path)
	{
		for (int i = 0; i < parent.childCount; i++)
		{
			// Each child is tried as the path's start before its own subtree is searched, children
			// in order, so the first match in that order is returned.
			Transform found = parent.GetChild(i).Find(path) ?? Search(parent.GetChild(i), path);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	private static void Calls(string name, string rest)
	{
		// Tries each method of that name, public or not, in reflection's order; the first whose
		// arguments all convert is called and no later one is tried.
		foreach (MethodInfo method in typeof(UI_Controller).GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Where(m => m.Name == name))
		{
			ParameterInfo[] parameters = method.GetParameters();
			// Split into at most as many pieces as parameters, so the last one takes the rest,
			// spaces and all: a single string parameter gets "My World 2" whole. A method with no
			// parameters gets an empty split and ignores any text; too few words make args[i]
			// throw, which skips that method.
			string[] args = rest.Length == 0 ? new string[0] : rest.Split(' ', parameters.Length);
			object[] values;
			try
			{
				// ToArray runs every conversion inside the try, so any failure moves on to the
				// next method of that name.
				values = parameters.Select((p, i) => Argument(args[i], p.ParameterType)).ToArray();
			}
			catch (Exception)
			{
				continue;
			}
			// An exception inside the method is printed by Call and does not lead to another
			// method being tried.
			Call(UI, method, values);
			return;
		}
		// Reached when no method has that name or none accepts the words given.
		Console.WriteLine("No tap " + name + " takes \"" + rest + "\"");
	}

	/// <summary>
	/// Strings pass as typed; GameObject and component parameters are paths resolved with Find, so
	/// a missing path or a missing component throws and that method is skipped.
	/// </summary>
	private static object Argument(string text, Type type)
	{
		if (type == typeof(string))
		{
			return text;
		}
		if (type == typeof(GameObject))
		{
			return Find(text).gameObject;
		}
		if (typeof(Component).IsAssignableFrom(type))
		{
			return Find(text).gameObject.GetComponent(type) ?? throw new ArgumentException(text);
		}
		// Everything else goes through Convert.ChangeType with the invariant culture, so "0.5"
		// reads the same on any machine; text that does not convert throws.
		return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
	}

	/// <summary>Calls as Unity does: what throws is printed, as the console shows it, and the host goes on.</summary>
	private static void Call(object target, MethodInfo method, object[] values)
	{
		try
		{
			// A null method is skipped; only exceptions thrown inside the method are caught here,
			// while a wrong argument count or type reaches the caller.
			method?.Invoke(target, values);
		}
		catch (TargetInvocationException e)
		{
			// Prints the thrown exception's own type and message, e.g. "NullReferenceException:
			// ...", and returns normally.
			Console.WriteLine(e.InnerException.GetType().Name + ": " + e.InnerException.Message);
		}
	}

	private static void Set(GameObject target, string value)
	{
		// The value goes to the first of InputField, Slider or Dropdown on the object; an object
		// with none of them throws at the Dropdown line. Slider values are clamped, so "set
		// sliderWorldSize 10" leaves 8.
		if (target.GetComponent<InputField>() != null)
		{
			target.GetComponent<InputField>().text = value;
		}
		else if (target.GetComponent<Slider>() != null)
		{
			target.GetComponent<Slider>().value = float.Parse(value, CultureInfo.InvariantCulture);
		}
		else
		{
			target.GetComponent<Dropdown>().value = int.Parse(value);
		}
	}

	private static void Show(Transform shown, string indent)
	{
		// Only activeSelf is checked, so an inactive object hides its whole subtree, whatever its
		// children's own flags.
		if (!shown.gameObject.activeSelf)
		{
			return;
		}
		// Scale shows only when x is not 1, e.g. "Btn (scale 1.2)".
		string line = indent + shown.name + (shown.localScale.x != 1f ? " (scale " + shown.localScale.x + ")" : string.Empty);
		foreach (Component component in shown.gameObject.GetComponents<Component>())
		{
			// Each component adds its tag in the order attached; a Text is marked red only when
			// its color equals Color.red in every field, and an Image shows its fill amount.
			line += component switch
			{
				Text text => " \"" + text.text + "\"" + (text.color.Equals(Color.red) ? " (red)" : string.Empty),
				Button button => button.interactable ? " [button]" : " [button off]",
				InputField field => " [input \"" + field.text + "\"]",
				Slider slider => " [slider " + slider.value + "]",
				Scrollbar scrollbar => " [scrollbar " + scrollbar.value + "]",
				Dropdown dropdown => " [dropdown " + dropdown.value + "]",
				Image image => " [image " + image.fillAmount + "]",
				_ => string.Empty,
			};
		}
		Console.WriteLine(line);
		for (int i = 0; i < shown.childCount; i++)
		{
			Show(shown.GetChild(i), indent + "  ");
		}
	}

	private static void Collect(Transform parent, List<MonoBehaviour> behaviours)
	{
		// An object's behaviours are added before its children's, in the order they were attached.
		behaviours.AddRange(parent.gameObject.GetComponents<MonoBehaviour>());
		for (int i = 0; i < parent.childCount; i++)
		{
			Collect(parent.GetChild(i), behaviours);
		}
	}

	/// <summary>Makes or finds the object at path, with the given components.</summary>
	private static GameObject Make(string path, params Type[] components)
	{
		// Walks the path one name at a time from the root, making each missing object; an existing
		// one is reused, so Make can be called again on a path to add components or just to fetch
		// it.
		Transform made = m_Root.transform;
		foreach (string part in path.Split('/'))
		{
			Transform child = made.Find(part);
			if (child == null)
			{
				child = new GameObject(part).transform;
				child.SetParent(made);
			}
			made = child;
		}
		// A component is added only when GetComponent finds none of that type or a subclass, so
		// repeat calls never add duplicates.
		foreach (Type type in components.Where(t => made.gameObject.GetComponent(t) == null))
		{
			made.gameObject.AddComponent(type);
		}
		return made.gameObject;
	}

	private static T Add<T>(string path) where T : Component
	{
		return (T)Make(path, typeof(T)).GetComponent(typeof(T));
	}

	private static void Build()
	{
		// A fresh root each time; nothing of the old scene is reused.
		m_Root = new GameObject("Scene");
		// UI_Controller is attached first, making Canvas the root's first child and UI the first
		// behaviour that Awake and Start reach.
		UI = Add<UI_Controller>("Canvas");
		Make("Canvas", typeof(AudioSource));
		// These names are what AudioSource prints when a clip plays, e.g. "Sound: Bought".
		Add<SoundController>("Canvas").sounds = new[] { new AudioClip { name = "Refused" }, new AudioClip { name = "Bought" } };
		Add<Engine>("Engine").lChunkSpawnDistance = 4;
		Make("Player", typeof(PlayerController));
		Make("BonusLevelController", typeof(BonusLevelController));
		// GetFields without flags gives public fields only; those of other types, such as arrays,
		// lists, strings and sprites, get their values further down.
		foreach (FieldInfo field in typeof(UI_Controller).GetFields())
		{
			// Place rule: an entry in m_Places, else Canvas/optionsPanel/ for toggles, else
			// Canvas/; e.g. toggleSound goes to Canvas/optionsPanel/toggleSound and txt_WavesCount
			// to Canvas/msgBox_BonusLevel/txt_WavesCount.
			string path = m_Places.TryGetValue(field.Name, out string place) ? place : (m_Toggles.Contains(field.Name) ? "Canvas/optionsPanel/" : "Canvas/") + field.Name;
			if (field.FieldType == typeof(GameObject))
			{
				field.SetValue(UI, Make(path));
			}
			else if (typeof(Component).IsAssignableFrom(field.FieldType))
			{
				// Make attaches the field's own type when missing, and GetComponent reads back the
				// one attached.
				field.SetValue(UI, Make(path, field.FieldType).GetComponent(field.FieldType));
			}
		}
		foreach (string toggle in m_Toggles)
		{
			Make("Canvas/optionsPanel/" + toggle + "/Btn_On", typeof(Button));
			Make("Canvas/optionsPanel/" + toggle + "/Btn_Off", typeof(Button));
		}
		// Ranges are set before anything assigns a value, since the slider clamps on each set and
		// would otherwise clamp to its default 0 to 1.
		UI.sliderSensitivity.minValue = 0.5f;
		UI.sliderSensitivity.maxValue = 2.5f;
		UI.sliderWorldSize.minValue = 2f;
		UI.sliderWorldSize.maxValue = 8f;
		UI.text_WorldNames = new[] { 0, 1, 2 }.Select(i => Add<Text>("Canvas/selectTerrainPanel/World_" + i)).ToArray();
		Make("Canvas/mainPanel/Btn_Toggle", typeof(Button));
		Make("Canvas/mainPanel/Btn_Toggle/Image", typeof(Image));
		Make("Canvas/mainPanel/Btn_BonusLevel", typeof(Button));
		Make("Canvas/mainPanel/Btn_Menu", typeof(Button));
		Make("Canvas/mainPanel/Btn_Gift", typeof(Button));
		Make("Canvas/giftPanel/Btn_Double", typeof(Button));
		Make("Canvas/menuPanel/Panel_Buttons/Btn_Shop", typeof(Button));
		Make("Canvas/menuPanel/Panel_Buttons/Btn_FreeCoin", typeof(Button));
		Make("Canvas/coinsInfo/Text_Count", typeof(Text));
		Make("Canvas/loadingScreen/Text", typeof(Text));
		Make("Canvas/bonusLevelPanel/damageEffectAnim/Arrow");
		foreach (string result in new[] { "Text_Title", "Text_Collected/Text_Count", "Text_Bonus/Text_Count" })
		{
			Make("Canvas/msgBox_BonusLevelResult/" + result, typeof(Text));
		}
		for (int i = 1; i <= 3; i++)
		{
			Make("Canvas/shopPanel/Btn_InApp_0" + i + "/Price/Text", typeof(Text));
			// The three in-app buttons start not interactable, so show lists them as "[button
			// off]".
			Make("Canvas/shopPanel/Btn_InApp_0" + i, typeof(Button)).GetComponent<Button>().interactable = false;
		}
		// Eight slots; only slot 1 starts with blockIndex 1 and its Block_1 child shown, the
		// others hold 0 with all ten block children hidden.
		UI.inventoryBlocks = new UI_Controller.InventoryBlock[8];
		for (int slot = 1; slot <= 8; slot++)
		{
			string path = "Canvas/inventoryButtons/Slot_" + slot;
			// Slots stand 100 apart on x: slot 1 at 100, slot 8 at 800.
			Make(path, typeof(Button)).transform.localPosition = new Vector3(slot * 100f, 0f, 0f);
			for (int block = 1; block <= 10; block++)
			{
				Make(path + "/Block_" + block).SetActive(slot == 1 && block == 1);
			}
			// Make(path) returns the slot made above; Delete is made here and hidden just after.
			UI.inventoryBlocks[slot - 1] = new UI_Controller.InventoryBlock { button = Make(path), deleteIcon = Make(path + "/Delete"), txt_Count = Add<Text>(path + "/Count"), blockIndex = slot == 1 ? 1 : 0 };
			Make(path + "/Count/NoCount");
			Make(path + "/Delete").SetActive(false);
		}
		UI.defaultInventoryBtn = Make("Canvas/inventoryButtons/Slot_1");
		// Index order is fixed here: 0 Blocks, 1 PremiumBlocks, 2 Characters, for scrollView,
		// m_BlocksScroll and m_BlockTypeButtons alike; only list 0 starts shown.
		string[] lists = { "Blocks", "PremiumBlocks", "Characters" };
		UI.scrollView = new ScrollRect[3];
		UI.m_BlocksScroll = new GameObject[3];
		UI.m_BlockTypeButtons = new Button[3];
		for (int i = 0; i < 3; i++)
		{
			string path = "Canvas/menuPanel/" + lists[i];
			UI.scrollView[i] = Add<ScrollRect>(path);
			// Each view is 300 high over a 1200-high list and has its own scrollbar.
			UI.scrollView[i].verticalScrollbar = Add<Scrollbar>(path + "/Scrollbar");
			((RectTransform)UI.scrollView[i].transform).sizeDelta = new Vector2(0f, 300f);
			((RectTransform)Make(path + "/ScrollableList").transform).sizeDelta = new Vector2(0f, 1200f);
			UI.m_BlocksScroll[i] = Make(path);
			UI.m_BlocksScroll[i].SetActive(i == 0);
			UI.m_BlockTypeButtons[i] = Add<Button>("Canvas/menuPanel/Tab_" + lists[i]);
			Add<Text>("Canvas/menuPanel/Tab_" + lists[i] + "/Text").text = lists[i];
		}
		for (int block = 1; block <= 6; block++)
		{
			Make("Canvas/menuPanel/Blocks/ScrollableList/Btn_Block_" + block, typeof(Button));
		}
		Make("Canvas/menuPanel/PremiumBlocks/ScrollableList/Header");
		// Counts typed into the buy box are cut to three characters, so "1234" becomes "123".
		Add<InputField>("Canvas/msgBox_BuyPremiumBlocks/Item_Count/InputField").characterLimit = 3;
		Make("Canvas/msgBox_BuyPremiumBlocks/Btn_Buy/Text", typeof(Text));
		Make("Canvas/msgBox_BuyPremiumBlocks/Btn_Buy", typeof(Button));
		Add<Text>("Canvas/msgBox_BuyOrAdd/Text_Count").text = "0";
		foreach (string box in new[] { "BuyOrAdd/Btn_Add", "BuyOrAdd/Btn_Next", "BuyOrAdd/Btn_Previous", "BuySkins/Btn_Selected", "BuySkins/Btn_Select", "BuySkins/Btn_Buy/Text", "BuySkins/Btn_Next", "BuySkins/Btn_Previous" })
		{
			Make("Canvas/msgBox_" + box, box.EndsWith("Text") ? typeof(Text) : typeof(Button));
		}
		UI.queuePremiumBlocks = new List<Transform>();
		// Premium blocks are 7 to 10, with Text_Price at (block - 5) * 10: 20 for block 7, 50 for
		// block 10; their icons in both message boxes start hidden.
		for (int block = 7; block <= 10; block++)
		{
			string path = "Canvas/menuPanel/PremiumBlocks/ScrollableList/Btn_Block_" + block;
			UI.queuePremiumBlocks.Add(Make(path, typeof(Button)).transform);
			Add<Text>(path + "/Info/Text_Count").text = "0";
			Add<Text>(path + "/Info/Text_Price").text = ((block - 5) * 10).ToString();
			Add<Text>("Canvas/msgBox_BuyOrAdd/Icons/Icon_" + block + "/Text").text = m_PremiumNames[block - 7];
			Make("Canvas/msgBox_BuyOrAdd/Icons/Icon_" + block).SetActive(false);
			Make("Canvas/msgBox_BuyPremiumBlocks/Icons/Icon_" + block).SetActive(false);
		}
		// 52 character buttons; Text_Price is character * 10, e.g. 520 for the last, and only
		// character 1 has NeedToBuy hidden.
		for (int character = 1; character <= 52; character++)
		{
			string path = "Canvas/menuPanel/Characters/ScrollableList/Btn_Character_" + character;
			Make(path, typeof(Button), typeof(Image));
			Add<Text>(path + "/NeedToBuy/Text_Price").text = (character * 10).ToString();
			Make(path + "/NeedToBuy").SetActive(character != 1);
			Add<Text>("Canvas/msgBox_BuySkins/Icons/Icon_" + character + "/Text").text = "Skin " + character;
			Make("Canvas/msgBox_BuySkins/Icons/Icon_" + character).SetActive(false);
		}
		UI.defaultBtn_Block = Make("Canvas/menuPanel/Blocks/ScrollableList/Btn_Block_1");
		UI.defaultBtn_Character = Make("Canvas/menuPanel/Characters/ScrollableList/Btn_Character_1");
		UI.iconToggleOn = new Sprite();
		UI.iconToggleOff = new Sprite();
		UI.scrollSpeed = 0.5f;
		UI.m_SurvivalLoadingText = "Loading the bonus level...";
		UI.m_NormalLoadingText = "Loading...";
		// Hidden last: Find and Make still reach inactive objects, but show skips them until
		// something activates them.
		foreach (string hidden in m_Hidden)
		{
			((GameObject)typeof(UI_Controller).GetField(hidden).GetValue(UI)).SetActive(false);
		}
	}
}
