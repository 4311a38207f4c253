using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// Helpers shared by the game's scenes: CSV master data, user level and exp, common server codes,
/// rewards, item display, sprite and effect names, skills, elements and stage rank.
/// </summary>
public static class ProjectCUtil
{
	#region CSV

	/// <summary>
	/// Maps a CSV text onto new T rows. The first record is the header: each header cell names a
	/// public field of T, and the cells below it are read into that field (int, long, float,
	/// double, bool, string, enum, DateTime). Cells are separated by commas; a cell in double
	/// quotes may hold commas, line breaks and "" for a quote. Columns that name no public field
	/// of T are skipped, empty cells leave the field at its default (strings get the empty text),
	/// and blank lines are skipped. A row with a different cell count from the header, or a value
	/// that does not parse as its field's type, throws InvalidCsvFormatException.
	/// </summary>
	/// <param name="isMasterTable">Master tables pass true and quiz tables false; the callers show no
	/// other meaning for it, so it does not change how the text is read.</param>
	public static List<T> GetCSVToData<T>(string csv, bool isMasterTable = false) where T : new()
	{
		List<T> result = new List<T>();
		if (string.IsNullOrEmpty(csv))
		{
			return result;
		}

		string typeName = typeof(T).Name;
		// A UTF-8 byte order mark read as text would stick to the first header name.
		if (csv[0] == '\uFEFF')
		{
			csv = csv.Substring(1);
		}

		List<int> recordLines = new List<int>();
		List<List<string>> records = ParseCsvRecords(csv, recordLines, typeName);
		if (records.Count == 0)
		{
			return result;
		}

		List<string> header = records[0];
		FieldInfo[] columns = new FieldInfo[header.Count];
		for (int c = 0; c < header.Count; c++)
		{
			string fieldName = header[c].Trim();
			if (fieldName.Length == 0)
			{
				continue;
			}

			FieldInfo field = typeof(T).GetField(fieldName, BindingFlags.Public | BindingFlags.Instance);
			if (field == null || field.IsInitOnly || field.IsLiteral)
			{
				continue;
			}

			for (int prev = 0; prev < c; prev++)
			{
				if (columns[prev] == field)
				{
					throw new InvalidCsvFormatException(string.Format("{0}: line {1}: column \"{2}\" appears twice in the header", typeName, recordLines[0], fieldName));
				}
			}
			columns[c] = field;
		}

		for (int r = 1; r < records.Count; r++)
		{
			List<string> cells = records[r];
			if (cells.Count != header.Count)
			{
				throw new InvalidCsvFormatException(string.Format("{0}: line {1}: {2} cells where the header has {3}", typeName, recordLines[r], cells.Count, header.Count));
			}

			// Boxed once so the fields are set on the same object, whatever kind of type T is.
			object row = new T();
			for (int c = 0; c < cells.Count; c++)
			{
				FieldInfo field = columns[c];
				if (field == null)
				{
					continue;
				}

				object value;
				if (!TryConvertCell(cells[c], field.FieldType, out value))
				{
					throw new InvalidCsvFormatException(string.Format("{0}: line {1}: column \"{2}\": \"{3}\" is not a {4}", typeName, recordLines[r], field.Name, cells[c], field.FieldType.Name));
				}
				if (value != null)
				{
					field.SetValue(row, value);
				}
			}
			result.Add((T)row);
		}

		return result;
	}

	/// <summary>
	/// Splits the text into records of cells; recordLines gets the line each record starts on.
	/// Blank records (no cell holds any text) are left out.
	/// </summary>
	private static List<List<string>> ParseCsvRecords(string text, List<int> recordLines, string typeName)
	{
		List<List<string>> records = new List<List<string>>();
		List<string> record = new List<string>();
		StringBuilder cell = new StringBuilder();
		bool inQuotes = false;
		bool cellQuoted = false;
		int line = 1;
		int recordLine = 1;
		int i = 0;

		while (i < text.Length)
		{
			char c = text[i];

			if (inQuotes)
			{
				if (c == '"')
				{
					if (i + 1 < text.Length && text[i + 1] == '"')
					{
						cell.Append('"');
						i += 2;
						continue;
					}
					inQuotes = false;
					i++;
					continue;
				}
				if (c == '\n')
				{
					line++;
				}
				cell.Append(c);
				i++;
				continue;
			}

			if (c == '"' && cell.Length == 0 && !cellQuoted)
			{
				inQuotes = true;
				cellQuoted = true;
				i++;
			}
			else if (c == ',')
			{
				record.Add(cell.ToString());
				cell.Length = 0;
				cellQuoted = false;
				i++;
			}
			else if (c == '\r' || c == '\n')
			{
				// "\r\n", "\n" and a lone "\r" all end the record.
				if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
				{
					i++;
				}
				i++;

				record.Add(cell.ToString());
				AddRecord(records, recordLines, record, recordLine);
				record = new List<string>();
				cell.Length = 0;
				cellQuoted = false;
				line++;
				recordLine = line;
			}
			else
			{
				cell.Append(c);
				i++;
			}
		}

		if (inQuotes)
		{
			throw new InvalidCsvFormatException(string.Format("{0}: line {1}: a quoted cell is not closed", typeName, recordLine));
		}

		if (record.Count > 0 || cell.Length > 0 || cellQuoted)
		{
			record.Add(cell.ToString());
			AddRecord(records, recordLines, record, recordLine);
		}

		return records;
	}

	private static void AddRecord(List<List<string>> records, List<int> recordLines, List<string> record, int recordLine)
	{
		foreach (string value in record)
		{
			if (value.Trim().Length > 0)
			{
				records.Add(record);
				recordLines.Add(recordLine);
				return;
			}
		}
	}

	/// <summary>
	/// Reads one cell as the field type. An empty cell gives null (the field keeps its default)
	/// except for strings, which get the cell text as it is. False when the text does not parse.
	/// </summary>
	private static bool TryConvertCell(string text, Type type, out object value)
	{
		value = null;

		if (type == typeof(string))
		{
			value = text;
			return true;
		}

		string trimmed = text.Trim();
		if (trimmed.Length == 0)
		{
			return true;
		}

		if (type == typeof(int))
		{
			int v;
			if (!int.TryParse(trimmed, NumberStyles.Integer, CultureInfo.InvariantCulture, out v)) return false;
			value = v;
			return true;
		}
		if (type == typeof(long))
		{
			long v;
			if (!long.TryParse(trimmed, NumberStyles.Integer, CultureInfo.InvariantCulture, out v)) return false;
			value = v;
			return true;
		}
		if (type == typeof(float))
		{
			float v;
			if (!float.TryParse(trimmed, NumberStyles.Float, CultureInfo.InvariantCulture, out v)) return false;
			value = v;
			return true;
		}
		if (type == typeof(double))
		{
			double v;
			if (!double.TryParse(trimmed, NumberStyles.Float, CultureInfo.InvariantCulture, out v)) return false;
			value = v;
			return true;
		}
		if (type == typeof(bool))
		{
			// Spreadsheets write TRUE / FALSE, and flags are often kept as 1 / 0.
			if (string.Equals(trimmed, "true", StringComparison.OrdinalIgnoreCase) || trimmed == "1")
			{
				value = true;
				return true;
			}
			if (string.Equals(trimmed, "false", StringComparison.OrdinalIgnoreCase) || trimmed == "0")
			{
				value = false;
				return true;
			}
			return false;
		}
		if (type == typeof(DateTime))
		{
			DateTime v;
			if (!DateTime.TryParse(trimmed, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out v)) return false;
			value = v;
			return true;
		}
		if (type.IsEnum)
		{
			// An enum cell may hold the member's name or its number.
			try
			{
				value = Enum.Parse(type, trimmed, true);
				return true;
			}
			catch (ArgumentException)
			{
				return false;
			}
			catch (OverflowException)
			{
				return false;
			}
		}

		return false;
	}

	/// <summary>
	/// MD5 of the text's UTF-8 bytes as 32 lower-case hex digits; equal texts give equal sums.
	/// </summary>
	public static string GetStringCheckSum(string text)
	{
		if (text == null)
		{
			text = string.Empty;
		}

		byte[] hash;
		using (MD5 md5 = MD5.Create())
		{
			hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text));
		}

		StringBuilder sb = new StringBuilder(hash.Length * 2);
		foreach (byte b in hash)
		{
			sb.Append(b.ToString("x2"));
		}
		return sb.ToString();
	}

	/// <summary>
	/// The file name of a path or url without its folders, query and extension:
	/// "Assets/AB/EffectPrefab/Effect - Hit.prefab" gives "Effect - Hit".
	/// </summary>
	public static string GetNameByUrl(string path)
	{
		if (string.IsNullOrEmpty(path))
		{
			return string.Empty;
		}

		int query = path.IndexOf('?');
		if (query >= 0)
		{
			path = path.Substring(0, query);
		}

		int slash = Math.Max(path.LastIndexOf('/'), path.LastIndexOf('\\'));
		string name = path.Substring(slash + 1);

		int dot = name.LastIndexOf('.');
		if (dot > 0)
		{
			name = name.Substring(0, dot);
		}
		return name;
	}

	#endregion

	#region Quiz

	/// <summary>
	/// Prepares freshly read quiz rows: the rows whose OnVisible is 0 are removed, so they are
	/// never stored or asked. (OnVisible is read nowhere else.)
	/// </summary>
	public static void QuizSetting<T>(List<T> quizList) where T : ZZData_Quiz
	{
		if (quizList == null)
		{
			return;
		}

		quizList.RemoveAll(x => x == null || x.OnVisible == 0);
	}

	#endregion

	#region User level

	/// <summary>
	/// The exp within the current level; needExp gets the exp still missing to the next level
	/// (0 at the last level). Levels come from the user level table read as running totals, as
	/// the result screen's exp bar reads it: the total of NeedExp up to row k is where level k+1
	/// starts.
	/// </summary>
	public static int CalculateUserExp(int totalExp, out int needExp)
	{
		needExp = 0;

		List<int> table = GetUserLevelExpTable();
		if (table.Count == 0)
		{
			return 0;
		}

		int level = table.Count;
		for (int i = 0; i < table.Count; i++)
		{
			if (table[i] > totalExp)
			{
				level = i;
				break;
			}
		}

		// Below the start of the first level: nothing earned within a level yet.
		if (level == 0)
		{
			needExp = table[0] - totalExp;
			return 0;
		}

		if (level >= table.Count)
		{
			return totalExp - table[table.Count - 1];
		}

		needExp = table[level] - totalExp;
		return totalExp - table[level - 1];
	}

	/// <summary>
	/// Exp still missing to reach the next level from this total; 0 at the last level.
	/// </summary>
	public static int GetRemainExpForNextLevel(int totalExp)
	{
		int needExp;
		CalculateUserExp(totalExp, out needExp);
		return needExp;
	}

	private static List<int> GetUserLevelExpTable()
	{
		List<int> table = new List<int>();
		int total = 0;
		foreach (ZZData_UserLevel userLevel in ZZDataContainer.Instance.userLevelList)
		{
			total += userLevel.NeedExp;
			table.Add(total);
		}
		return table;
	}

	#endregion

	#region Server response

	/// <summary>
	/// Handles the result codes every request can get. A success is left to the caller, and true is
	/// returned. For an expired user token, an unknown device or maintenance, the message is
	/// shown over every other dialog and OK takes the player back to the title (where the login
	/// and the maintenance check run again); true is returned, so the caller offers no retry. For
	/// any other code false is returned: the caller handles it (NetworkProcesser offers a retry).
	/// </summary>
	public static bool CheckCommonServerResponseCode<T>(T res) where T : APIResponse
	{
		if (res == null)
		{
			return false;
		}

		switch ((ResponseCode)res.result)
		{
			case ResponseCode.SUCCESS:
				return true;

			case ResponseCode.USER_TOKEN_EXPIRED:
				ShowReturnToTitleDialog(ZZTextDefine.USER_TOKEN_EXPIRED);
				return true;

			case ResponseCode.NOT_REGIST_DEVICE:
				ShowReturnToTitleDialog(ZZTextDefine.NOT_REGIST_DEVICE_RETURN_TITLE);
				return true;

			case ResponseCode.MAINTENANCE:
				ShowReturnToTitleDialog(ZZTextDefine.MAINTENANCE);
				return true;
		}

		return false;
	}

	private static void ShowReturnToTitleDialog(string message)
	{
		CLog.Log("Common server response : " + message, CLog.LEVEL.WARNING);
		Singleton<DialogManager>.Instance.AddDialog("DefaultOk", message, OnReturnToTitle,
			Dialog.Option.CLOSE_ALL_DLG | Dialog.Option.BLACK_MASK | Dialog.Option.OUT_SIDE_TOUCH_NOT_CLOSE);
	}

	private static void OnReturnToTitle(string buttonName)
	{
		Singleton<DialogManager>.Instance.CloseAll(false);
		// A dialog or the battle may have stopped the time; the title runs at normal speed.
		TimeScaleController.ForceSetTimeScale(1.0f);
		Singleton<SceneManager>.Instance.LoadScene(Define.SceneIndex.ENTRANCE_SCENE, true, 0.15f, 0f);
	}

	#endregion

	#region Reward

	/// <summary>
	/// Credits one reward the server has granted to the locally held user: gold, moonstones and
	/// sunstones are added to the balances, items to the item counts, a new character or a new
	/// piece of equipment to the owned lists. Gacha tickets are counted by the server and read
	/// again by the gacha screen, so nothing is held here for them. With bDialogMsg the
	/// "received" message is shown too.
	/// </summary>
	public static void RewardItemApply(RewardItem item, bool bDialogMsg = false)
	{
		if (item == null)
		{
			return;
		}

		UserinfoManager user = Singleton<UserinfoManager>.Instance;
		string name = string.Empty;
		bool countable = true;

		switch ((ZZGameDefine.ItemCategory)item.rewardItemCategory)
		{
			case ZZGameDefine.ItemCategory.Gold:
				user.UpdateGold(user.Gold + item.rewardItemNum);
				name = ZZTextDefine.GOLD;
				countable = false;
				break;

			case ZZGameDefine.ItemCategory.MoonStone:
				user.UpdateMoonStone(user.MoonStone + item.rewardItemNum);
				name = ZZTextDefine.MOON_STONE;
				break;

			case ZZGameDefine.ItemCategory.SunStone:
				// The shown total (with the points refilled since the last server update) becomes
				// the balance, and the refill countdown goes on from where it was.
				user.UpdateSunStoneWithTimestamp(user.SunStone + item.rewardItemNum, user.GetSunstoneRemainTimeSec());
				name = ZZTextDefine.SUN_STONE;
				break;

			case ZZGameDefine.ItemCategory.Item:
			case ZZGameDefine.ItemCategory.BattleItem:
				{
					AddUserItem(user, item.rewardItemId, item.rewardItemNum);
					ZZData_Item dataItem = ZZDataContainer.Instance.itemList.Find(x => x.ItemId == item.rewardItemId);
					if (dataItem != null)
					{
						name = dataItem.Name;
					}
				}
				break;

			case ZZGameDefine.ItemCategory.GachaTicket:
				{
					ZZData_Item ticket = ZZDataContainer.Instance.itemList.Find(x => x.ItemId == item.rewardItemId);
					name = ticket != null ? ticket.Name : ZZTextDefine.GACHA_TICKET;
				}
				break;

			case ZZGameDefine.ItemCategory.Character:
				{
					AddUserCharacter(user, item);
					ZZData_Character character = ZZDataContainer.Instance.characterList.Find(x => x.CharacterId == item.rewardItemId);
					if (character != null)
					{
						name = character.Name;
					}
				}
				break;

			case ZZGameDefine.ItemCategory.Equip:
				{
					AddUserEquip(user, item);
					ZZData_Equip equip = ZZDataContainer.Instance.equipList.Find(x => x.EquipmentId == item.rewardItemId);
					if (equip != null)
					{
						name = equip.Name;
					}
				}
				break;

			default:
				CLog.Log("RewardItemApply : unknown item category " + item.rewardItemCategory, CLog.LEVEL.WARNING);
				return;
		}

		if (bDialogMsg && !string.IsNullOrEmpty(name))
		{
			string message = countable
				? string.Format(ZZTextDefine.MSG_GIFT_GET_CONFIRM, name, item.rewardItemNum)
				: string.Format(ZZTextDefine.MSG_GIFT_GET_CONFIRM_NONE_COUNT_FORMAT, name, item.rewardItemNum);
			Singleton<DialogManager>.Instance.AddDialog("DefaultOk", message, null, Dialog.Option.NONE);
		}
	}

	/// <summary>
	/// Adds to the count of an owned item, or adds the item. A new item's category is the item
	/// table's EffectType, the value the item lists filter on.
	/// </summary>
	private static void AddUserItem(UserinfoManager user, int itemId, int count)
	{
		if (user.HasItems == null)
		{
			return;
		}

		ZZDP_UserItem owned = user.HasItems.Find(x => x.ItemId == itemId);
		if (owned != null)
		{
			// The wrapper shares its row with user.Items, so both see the new count.
			owned.UpdateItem(owned.ItemCnt + count);
			return;
		}

		ZZData_Item dataItem = ZZDataContainer.Instance.itemList.Find(x => x.ItemId == itemId);
		ZZData_UserItem data = new ZZData_UserItem();
		data.itemId = itemId;
		data.itemCategory = dataItem != null ? dataItem.EffectType : (int)ZZGameDefine.ItemType.Others;
		data.itemCnt = count;

		if (user.Items != null)
		{
			user.Items.Add(data);
		}
		user.HasItems.Add(new ZZDP_UserItem(data));
	}

	/// <summary>
	/// Adds the character unless it is owned already (the gacha keeps one card per character the
	/// same way). The reward carries the new card's id and evolution count.
	/// </summary>
	private static void AddUserCharacter(UserinfoManager user, RewardItem item)
	{
		if (user.HasCards == null)
		{
			return;
		}
		if (user.HasCards.Find(x => x.Card != null && x.Card.Cha_Index == item.rewardItemId) != null)
		{
			return;
		}

		ZZData_UserDeck data = new ZZData_UserDeck(item.userInvenUniqueId);
		data.characterId = item.rewardItemId;
		data.evolutionCnt = item.evolutionRank;

		if (user.Characters != null)
		{
			user.Characters.Add(data);
		}
		user.HasCards.Add(new ZZDP_UserDeck(data));
	}

	/// <summary>
	/// Adds the piece of equipment the reward describes (its id, level and stats), once per
	/// unique id.
	/// </summary>
	private static void AddUserEquip(UserinfoManager user, RewardItem item)
	{
		if (user.HasEquips == null)
		{
			return;
		}
		if (user.HasEquips.Find(x => x.UserEquipIndex == item.userInvenUniqueId) != null)
		{
			return;
		}

		ZZData_UserEquip data = new ZZData_UserEquip();
		data.userEquipIndex = item.userInvenUniqueId;
		data.equipId = item.rewardItemId;
		data.equipLevel = item.equipLevel;
		data.equipAttackBase = item.equipAttackBase;
		data.equipHpBase = item.equipHpBase;
		data.equipCrtBase = item.equipCrtBase;
		data.equipAttackFull = item.equipAttackFull;
		data.equipHpFull = item.equipHpFull;
		data.equipCrtFull = item.equipCrtFull;
		data.isEquiped = false;

		if (user.Equipments != null)
		{
			user.Equipments.Add(data);
		}
		user.HasEquips.Add(new ZZDP_UserEquip(data));
	}

	#endregion

	#region Item display

	/// <summary>
	/// Shows an item of any category: the icon (atlas and sprite, at its own size), the frame, the
	/// name, the count and the grade. Any widget may be null and is then left alone. The count is
	/// written only above 1 ("x3"; gold as "1,200"), otherwise the label keeps its text. Gold,
	/// stones and tickets have no grade: they get the grade-1 item frame and no stars.
	/// </summary>
	public static void SetItemCategoryInfo(int category, int id, int num, UISprite icon, UISprite frame, UILabel nameLabel, UILabel countLabel, RareGradeObject rare = null)
	{
		AtlasManagerForNGUI atlasManager = Singleton<AtlasManagerForNGUI>.Instance;
		UIAtlas atlas = null;
		string spriteName = string.Empty;
		string frameName = GetMaterialItemFrameNameByRareGrade(1);
		string name = string.Empty;
		int grade = 0;

		switch ((ZZGameDefine.ItemCategory)category)
		{
			case ZZGameDefine.ItemCategory.Gold:
				atlas = atlasManager.GetDefaultUIAtlas();
				spriteName = "item_icon_gold";
				name = ZZTextDefine.GOLD;
				break;

			case ZZGameDefine.ItemCategory.MoonStone:
				atlas = atlasManager.GetDefaultUIAtlas();
				spriteName = "item_icon_moonstone";
				name = ZZTextDefine.MOON_STONE;
				break;

			case ZZGameDefine.ItemCategory.SunStone:
				atlas = atlasManager.GetDefaultUIAtlas();
				spriteName = "icon_sun";
				name = ZZTextDefine.SUN_STONE;
				break;

			case ZZGameDefine.ItemCategory.GachaTicket:
				{
					atlas = atlasManager.GetDefaultUIAtlas();
					spriteName = "item_icon_gacha_ticket";
					ZZData_Item ticket = ZZDataContainer.Instance.itemList.Find(x => x.ItemId == id);
					name = ticket != null ? ticket.Name : ZZTextDefine.GACHA_TICKET;
				}
				break;

			case ZZGameDefine.ItemCategory.Item:
			case ZZGameDefine.ItemCategory.BattleItem:
				{
					atlas = atlasManager.GetItemIcon(id.ToString());
					spriteName = id.ToString();
					ZZData_Item dataItem = ZZDataContainer.Instance.itemList.Find(x => x.ItemId == id);
					if (dataItem != null)
					{
						name = dataItem.Name;
						grade = dataItem.Grade;
						frameName = GetMaterialItemFrameNameByRareGrade(dataItem.Grade);
					}
				}
				break;

			case ZZGameDefine.ItemCategory.Character:
				{
					atlas = atlasManager.GetCharacterIcon(id.ToString());
					spriteName = id.ToString();
					ZZData_Character character = ZZDataContainer.Instance.characterList.Find(x => x.CharacterId == id);
					if (character != null)
					{
						name = character.Name;
						frameName = GetCharacterFrameNameByElement(character.ElementType);
						// A character's stars are its grade plus the evolutions it starts with.
						grade = character.Grade;
						ZZData_CharacterEvent characterEvent = ZZDataContainer.Instance.characterEventList.Find(x => x.CharacterId == id);
						if (characterEvent != null)
						{
							grade += characterEvent.BaseEvolutionCount;
						}
					}
				}
				break;

			case ZZGameDefine.ItemCategory.Equip:
				{
					atlas = atlasManager.GetEquipItemIcon(id.ToString());
					spriteName = id.ToString();
					ZZData_Equip equip = ZZDataContainer.Instance.equipList.Find(x => x.EquipmentId == id);
					if (equip != null)
					{
						name = equip.Name;
						grade = equip.Grade;
						frameName = GetEquipItemFrameNameByRareGrade(equip.Grade);
					}
				}
				break;

			default:
				CLog.Log("SetItemCategoryInfo : unknown item category " + category, CLog.LEVEL.WARNING);
				return;
		}

		if (icon != null)
		{
			icon.atlas = atlas;
			icon.spriteName = spriteName;
			icon.MakePixelPerfect();
		}

		if (frame != null)
		{
			frame.spriteName = frameName;
		}

		if (nameLabel != null)
		{
			nameLabel.text = name;
		}

		if (countLabel != null && num > 1)
		{
			if ((ZZGameDefine.ItemCategory)category == ZZGameDefine.ItemCategory.Gold)
			{
				countLabel.text = string.Format("{0:N0}", num);
			}
			else
			{
				countLabel.text = "x" + num;
			}
		}

		if (rare != null)
		{
			if (grade > 0)
			{
				rare.InitGrade(grade, true, 1f);
			}
			else
			{
				rare.ClearChildItem();
			}
		}
	}

	/// <summary>
	/// Sizes the sprite to its own pixels, then fixes its width to size with the height following
	/// the aspect ratio, so icons of any shape fit the same slot.
	/// </summary>
	public static void SetSpriteSizeByMakePixelPerfact(UISprite sprite, int size)
	{
		if (sprite == null)
		{
			return;
		}

		sprite.MakePixelPerfect();
		sprite.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
		sprite.width = size;
	}

	#endregion

	#region Sprite and effect names

	/// <summary>
	/// "fire", "water" or "wind" for an ElementType value, null for any other value.
	/// </summary>
	private static string GetElementKey(int elementType)
	{
		switch ((ZZGameDefine.ElementType)elementType)
		{
			case ZZGameDefine.ElementType.Fire:
				return "fire";
			case ZZGameDefine.ElementType.Water:
				return "water";
			case ZZGameDefine.ElementType.Wind:
				return "wind";
		}
		return null;
	}

	/// <summary>
	/// prefix + element key, e.g. "ui_element_fire"; empty for a value that is no element.
	/// </summary>
	private static string GetElementSpriteNameWithPrefix(string prefix, int elementType)
	{
		string key = GetElementKey(elementType);
		if (key == null)
		{
			return string.Empty;
		}
		return prefix + key;
	}

	/// <summary>Small element mark, e.g. "ui_element_fire" (same name in the NGUI and tk2d atlases).</summary>
	public static string GetElementSpriteName(int elementType)
	{
		return GetElementSpriteNameWithPrefix("ui_element_", elementType);
	}

	/// <summary>Large element mark, e.g. "ui_element_big_fire".</summary>
	public static string GetElementBigSpriteName(int elementType)
	{
		return GetElementSpriteNameWithPrefix("ui_element_big_", elementType);
	}

	/// <summary>Large card background of the element, e.g. "ui_element_bg_large_fire".</summary>
	public static string GetElementBgLargeSpriteName(int elementType)
	{
		return GetElementSpriteNameWithPrefix("ui_element_bg_large_", elementType);
	}

	/// <summary>Small card background of the element, e.g. "ui_element_bg_small_fire".</summary>
	public static string GetElementBgSmallSpriteName(int elementType)
	{
		return GetElementSpriteNameWithPrefix("ui_element_bg_small_", elementType);
	}

	/// <summary>Character card frame of the element, e.g. "ui_cha_frame_fire".</summary>
	public static string GetCharacterFrameNameByElement(int elementType)
	{
		return GetElementSpriteNameWithPrefix("ui_cha_frame_", elementType);
	}

	/// <summary>
	/// Equipment frame by grade, as ZZDP_Equip.ImgFrame names them: SS "frame_gold1", S
	/// "frame_silver2", A "frame_silver1", B "frame_bronze2", C and anything else "frame_bronze1".
	/// </summary>
	public static string GetEquipItemFrameNameByRareGrade(int grade)
	{
		switch ((ZZGameDefine.EquipGrade)grade)
		{
			case ZZGameDefine.EquipGrade.SS:
				return "frame_gold1";
			case ZZGameDefine.EquipGrade.S:
				return "frame_silver2";
			case ZZGameDefine.EquipGrade.A:
				return "frame_silver1";
			case ZZGameDefine.EquipGrade.B:
				return "frame_bronze2";
		}
		return "frame_bronze1";
	}

	/// <summary>
	/// Material item frame by grade, "frame_item_" + grade, e.g. "frame_item_3"; grades below 1
	/// get the grade-1 frame.
	/// </summary>
	public static string GetMaterialItemFrameNameByRareGrade(int grade)
	{
		return "frame_item_" + Mathf.Max(1, grade);
	}

	/// <summary>
	/// Empty equipment slot of the category, e.g. "ui_souchaku_slot_weapon"; a category that is
	/// no slot gets the plain item slot "ui_item_slot".
	/// </summary>
	public static string GetEquipItemEmptySlotName(ZZGameDefine.EquipCategory category)
	{
		switch (category)
		{
			case ZZGameDefine.EquipCategory.Weapon:
				return "ui_souchaku_slot_weapon";
			case ZZGameDefine.EquipCategory.Hat:
				return "ui_souchaku_slot_hat";
			case ZZGameDefine.EquipCategory.Shield:
				return "ui_souchaku_slot_shield";
			case ZZGameDefine.EquipCategory.Accessory:
				return "ui_souchaku_slot_accessory";
		}
		return "ui_item_slot";
	}

	/// <summary>Skill type icon by the SkillType number, e.g. "ui_skill_icon_101".</summary>
	public static string GetSkillTypeIconName(ZZGameDefine.SkillType skillType)
	{
		return "ui_skill_icon_" + (int)skillType;
	}

	/// <summary>tk2d sprite of a quiz category by its number, e.g. "quiz_category_3".</summary>
	public static string GetQuizCategoryTk2dSpriteName(ZZGameDefine.QUIZ_CATEGORY category)
	{
		return "quiz_category_" + (int)category;
	}

	/// <summary>Effect where a player bullet hits a monster, e.g. "Effect - MonsterHit_Fire".</summary>
	public static string GetMonsterHitElementEffectName(ZZGameDefine.ElementType elementType)
	{
		return "Effect - MonsterHit_" + elementType;
	}

	/// <summary>Effect where a player bullet hits an enemy bullet, e.g. "Effect - BulletHit_Water".</summary>
	public static string GetBulletHitElementEffectName(ZZGameDefine.ElementType elementType)
	{
		return "Effect - BulletHit_" + elementType;
	}

	/// <summary>
	/// Effect of a critical hit on a monster: "Effect - MonsterCriticalHit" for every element
	/// (the battle preloads it once, under Fire, and spawns it for any element).
	/// </summary>
	public static string GetMonsterCriticalHitElementEffectName(ZZGameDefine.ElementType elementType)
	{
		return "Effect - MonsterCriticalHit";
	}

	/// <summary>
	/// The label text of a character's balance type ("攻撃Type" and so on); empty for an unknown
	/// value.
	/// </summary>
	public static string ConvertBalanceTypeToString(ZZGameDefine.CharacterBalanceType balanceType)
	{
		switch (balanceType)
		{
			case ZZGameDefine.CharacterBalanceType.ATTACK:
				return ZZTextDefine.BALANCE_ATTACK;
			case ZZGameDefine.CharacterBalanceType.HP:
				return ZZTextDefine.BALANCE_HP;
			case ZZGameDefine.CharacterBalanceType.CRITICAL:
				return ZZTextDefine.BALANCE_CRITICAL;
			case ZZGameDefine.CharacterBalanceType.BALANCE:
				return ZZTextDefine.BALANCE_BALANCE;
		}
		return string.Empty;
	}

	#endregion

	#region UI

	/// <summary>
	/// The TweenAnimatorBasePanel on the transform or the nearest of its parents, or null.
	/// </summary>
	public static TweenAnimatorBasePanel FindTweenAnimatorBasePanel(Transform transform)
	{
		Transform current = transform;
		while (current != null)
		{
			TweenAnimatorBasePanel panel = current.GetComponent<TweenAnimatorBasePanel>();
			if (panel != null)
			{
				return panel;
			}
			current = current.parent;
		}
		return null;
	}

	/// <summary>
	/// Moves the scroll view back so its content sits at 0 on one axis: x when bHorizontal is true,
	/// y otherwise (both callers page horizontally and pass true). The clip region moves with it.
	/// </summary>
	public static void ForceUIScrollviewResetPositionForZeroCenter(UIScrollView scrollView, bool bHorizontal)
	{
		if (scrollView == null)
		{
			return;
		}

		Vector3 position = scrollView.transform.localPosition;
		if (bHorizontal)
		{
			scrollView.MoveRelative(Vector3.left * position.x);
		}
		else
		{
			scrollView.MoveRelative(Vector3.down * position.y);
		}
	}

	#endregion

	#region Battle

	/// <summary>
	/// The bullet rows of a character skill (a move or destroy sub skill included). Rows are found
	/// the way ZZDataContainer.DataSetting groups them: by the skill id without its last digit.
	/// An unknown skill gives an empty list.
	/// </summary>
	public static List<ZZData_BulletSkill> GetCharacterSkillDataList(int skillIndex)
	{
		return FindBulletSkillList(ZZDataContainer.Instance.dicCharacterBulletSkillList, skillIndex);
	}

	/// <summary>
	/// The bullet rows of a skill of that owner: monster skills from the monster rows, the normal
	/// and active character skills from the character rows.
	/// </summary>
	public static List<ZZData_BulletSkill> GetSkillDataList(ZZGameDefine.SkillOwner owner, int skillIndex)
	{
		if (owner == ZZGameDefine.SkillOwner.MONSTER)
		{
			return FindBulletSkillList(ZZDataContainer.Instance.dicMonsterBulletSkillList, skillIndex);
		}
		return FindBulletSkillList(ZZDataContainer.Instance.dicCharacterBulletSkillList, skillIndex);
	}

	private static List<ZZData_BulletSkill> FindBulletSkillList(Dictionary<int, List<ZZData_BulletSkill>> skills, int skillIndex)
	{
		int key = skillIndex - (skillIndex % 10);
		List<ZZData_BulletSkill> list;
		if (skills.TryGetValue(key, out list))
		{
			return new List<ZZData_BulletSkill>(list);
		}

		if (skillIndex != 0)
		{
			Debug.LogError("bullet skill not found : " + skillIndex);
		}
		return new List<ZZData_BulletSkill>();
	}

	/// <summary>
	/// Whether a SkillType number is a normal (1xx) skill rather than an active one.
	/// </summary>
	public static bool IsNormalSkillType(int skillType)
	{
		return skillType / 100 == (int)ZZGameDefine.SkillType.NORMAL_FOCUS / 100;
	}

	/// <summary>
	/// The element matchup of an attack: 1 when the attacker's element beats the attacked one,
	/// -1 when it loses to it, 0 otherwise. Each element is beaten by the next one in the enum's
	/// order: Water beats Fire, Wind beats Water, Fire beats Wind (no table fixes the matchups;
	/// this is the plain three-way cycle).
	/// </summary>
	public static int IsDefeatElement(ZZGameDefine.ElementType attacked, ZZGameDefine.ElementType attacker)
	{
		if (IsElementBeating(attacker, attacked))
		{
			return 1;
		}
		if (IsElementBeating(attacked, attacker))
		{
			return -1;
		}
		return 0;
	}

	private static bool IsElementBeating(ZZGameDefine.ElementType winner, ZZGameDefine.ElementType loser)
	{
		switch (loser)
		{
			case ZZGameDefine.ElementType.Fire:
				return winner == ZZGameDefine.ElementType.Water;
			case ZZGameDefine.ElementType.Water:
				return winner == ZZGameDefine.ElementType.Wind;
			case ZZGameDefine.ElementType.Wind:
				return winner == ZZGameDefine.ElementType.Fire;
		}
		return false;
	}

	/// <summary>
	/// The enemy nearest to the position (depth ignored), or null when there is none.
	/// </summary>
	public static Enemy GetNearestEnemyPosition(Vector3 position, ZZVRP_Enemies enemies)
	{
		if (enemies == null || enemies.EnemyList == null)
		{
			return null;
		}

		float minDistance = float.PositiveInfinity;
		Enemy nearest = null;
		foreach (Enemy enemy in enemies.EnemyList)
		{
			if (enemy == null)
			{
				continue;
			}

			Vector3 enemyPosition = enemy.transform.position;
			position.z = enemyPosition.z;
			float distance = Vector3.Distance(position, enemyPosition);
			if (distance < minDistance)
			{
				minDistance = distance;
				nearest = enemy;
			}
		}
		return nearest;
	}

	/// <summary>
	/// Seconds a volley takes to shoot: the skills of the list fire side by side, each waiting its
	/// startDelay and then "delay" after each of its perAttack bursts, so the longest one counts.
	/// </summary>
	public static float GetShootSkillTime(List<Hashtable> skillList)
	{
		float time = 0f;
		if (skillList == null)
		{
			return time;
		}

		foreach (Hashtable skill in skillList)
		{
			if (skill == null)
			{
				continue;
			}

			float startDelay = skill.ContainsKey("startDelay") ? Convert.ToSingle(skill["startDelay"]) : 0f;
			int perAttack = skill.ContainsKey("perAttack") ? Convert.ToInt32(skill["perAttack"]) : 0;
			float delay = skill.ContainsKey("delay") ? Convert.ToSingle(skill["delay"]) : 0f;

			float skillTime = Mathf.Max(0f, startDelay) + perAttack * delay;
			if (skillTime > time)
			{
				time = skillTime;
			}
		}
		return time;
	}

	/// <summary>
	/// Rank of a cleared stage, as the result screen shows it: 1 C, 2 B, 3 A, 4 S. A continued play
	/// gets C. Otherwise the average of the HP left and the correct answers (both 0-100) is split
	/// evenly over the four ranks. No table or common value gives rank thresholds or a target clear
	/// time, so these are the plainest split and the clear time does not change the rank.
	/// </summary>
	public static int GetStageRank(int remainHpPercent, int clearTime, int correctPercent, bool isContinue)
	{
		if (isContinue)
		{
			return 1;
		}

		int score = (Mathf.Clamp(remainHpPercent, 0, 100) + Mathf.Clamp(correctPercent, 0, 100)) / 2;
		return Mathf.Min(4, 1 + score / 25);
	}

	/// <summary>
	/// Whether the skeleton has an animation of that name.
	/// </summary>
	public static bool IsContainAnimation(SkeletonAnimation skeletonAnimation, string animationName)
	{
		if (skeletonAnimation == null || skeletonAnimation.skeleton == null || string.IsNullOrEmpty(animationName))
		{
			return false;
		}
		if (skeletonAnimation.skeleton.Data == null)
		{
			return false;
		}
		return skeletonAnimation.skeleton.Data.FindAnimation(animationName) != null;
	}

	#endregion
}
