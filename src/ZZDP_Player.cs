/*
 * Holds the signed-in player's state: currencies and inventory size copied from a player data row,
 * battle HP tied to the equipped characters, and card, equip and item lists fetched from the
 * server. Each list getter returns its cached field or, when that field is null, runs a fetch that
 * stores the new list in the field before filling it. Cards depend on equips: building a card
 * looks up its four equip indices through HasEquips, so a card fetch may also start an equip
 * fetch. Each Clear method resets one cache, so the next getter call fetches again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;

[Serializable]
public class ZZDP_Player
{
    /// <summary>
    /// Cap for CurrentSunStone, applied by UpdateSunStone.
    /// </summary>
    private const int MAX_SUNSTONE = 6;
   
    //현재 체력. 값설정은 배틀에서만
    private int currentHP;

    private ZZDP_Supporter supporter;

    private List<ZZDP_Character> equipCharacters = new List<ZZDP_Character>();

    private List<ZZDP_UserDeck> hasCards;

    private List<ZZDP_UserEquip> hasEquips;

    private List<ZZDP_UserItem> hasItems;

    public ZZDP_Player()
    {
    }

    public string UserNickname { get; private set; }

    public int MaxSunStone
    {
    	get
    	{
    		return MAX_SUNSTONE;
    	}
    }

    public int EquipInvenMaxCount { get; private set; }

	public int CurrentSunStone { get; private set; }

	public DateTime SunStoneHealTime { get; private set; }

	public int HasGold { get; private set; }

	public int HasMoonStone { get; private set; }

    public int NewGiftCount { get; private set; }

    public int NewNoticeCount { get; private set; }

    public int NewMissionRewardCount { get; private set; }
	
	public int NewRequestFriendCount { get; private set; }


    /// <summary>
    /// Negative values are raised to 0; for example, setting -12 leaves 0.
    /// </summary>
    public int CurrentHP
    {
        get { return currentHP; }
        set { 
                currentHP = value;
                currentHP = Mathf.Max(0, currentHP);
            }
    }

    /// <summary>
    /// Recomputed on every read as the sum of Cha_Hp over the equipped characters, so it follows
    /// changes to the EquipCharacters list.
    /// </summary>
    public int MaxHP
    {
        get
        {
            int sum = 0;
            EquipCharacters.ForEach(item => { sum += item.Cha_Hp; });
            return sum;
        }
    }

    /// <summary>
    /// With no equipped characters MaxHP is 0, so this float division gives NaN or infinity instead
    /// of throwing.
    /// </summary>
    public float CurrentHPRatio
    {
        get { return (float)CurrentHP / (float)MaxHP; }
    }

    public List<ZZDP_Character> EquipCharacters
    {
        get { return equipCharacters; }
        set { equipCharacters = value; }
    }

    /// <summary>
    /// Holds whatever supporter was last assigned; nothing here loads or checks it.
    /// </summary>
    public ZZDP_Supporter SelectedSupporter
    {
        get { return supporter; }
        set {
                supporter = value;
            }
    }

    public int OrderByDeck { get; set; }

    public int OrderByEquip { get; set; }

    public List<ZZDP_UserDeck> HasCards
    {
        get
        {
            return this.hasCards ?? GetUserCardListFromServer();
        }
    }

    public List<ZZDP_UserEquip> HasEquips
    {
        get
        {
            return this.hasEquips ?? GetUserEquipListFromServer();
        }
    }

    public List<ZZDP_UserItem> HasItems
    {
        get
        {
            return this.hasItems ?? GetUserItemListFromServer();
        }
    }

    #region methods

    //장착하고잇는 캐릭터 스킬 턴을 증가 시킨다.
    public void IncreaseSkillTurn()
    {
        EquipCharacters.ForEach(item =>
        {
            item.Cha_CurrentActSkillReq = item.Cha_CurrentActSkillReq + 1;
        });
    }


    public void RefreshData()
    {
        var conn = Conn.Instance;
        string resultMessage = conn.SendGet(conn.playerInfoUrl);
    }



    /// <summary>
    /// Copies currencies, inventory size, sun-stone heal time and nickname from a row that is
    /// already parsed.
    /// </summary>
    public void LoadPlayerData(ZZData_Player player)
    {
        this.CurrentSunStone = player.sunstone;
        this.HasGold = player.gold;
        this.HasMoonStone = player.moonstone;
        this.EquipInvenMaxCount = player.inventory;
        this.SunStoneHealTime = player.sunstoneHealTime;
        this.UserNickname = player.nickName;
    }

    /// <summary>
    /// Fetches and parses the row itself from the user-load URL, then copies the same fields as the
    /// other overload except UserNickname, which keeps its old value.
    /// </summary>
    public void LoadPlayerData()
    {
        var conn = Conn.Instance;
        string resultMessage = conn.SendGet(conn.UserLoadDataUrl);
        var player = JsonMapper.ToObject<ZZData_Player>(resultMessage);

        this.CurrentSunStone = player.sunstone;
        this.HasGold = player.gold;
        this.HasMoonStone = player.moonstone;
        this.EquipInvenMaxCount = player.inventory;
        this.SunStoneHealTime = player.sunstoneHealTime;
    }


    #region ZZData_UserDeck

    public void ClearUserCardListCache()
    {
        this.hasCards = null;
    }

    private List<ZZDP_UserDeck> GetUserCardListFromServer()
    {
        hasCards = new List<ZZDP_UserDeck>();
        var conn = Conn.Instance;
        string resultMessage = conn.SendGet(conn.CardListUrl);
        var inforStrategies = JsonMapper.ToObject<ZZData_UserDeck[]>(resultMessage).ToList();
        // Each user deck is paired with four equip slots found by index; an index with no matching
        // equip passes the default value for that slot.
        inforStrategies.ForEach(x => hasCards.Add(
            new ZZDP_UserDeck(x,
            GetUserEquip(x.userEquipIndex1),
            GetUserEquip(x.userEquipIndex2),
            GetUserEquip(x.userEquipIndex3),
            GetUserEquip(x.userEquipIndex4))));
       
        return hasCards;
    }

    #endregion

    #region ZZData_UserEquip
    
    /// <summary>
    /// Clearing equips leaves the card cache alone, so cached cards keep the equip objects they
    /// were built with until ClearUserCardListCache runs too.
    /// </summary>
    public void ClearUserEquipListCache()
    {
        this.hasEquips = null;
    }

    private List<ZZDP_UserEquip> GetUserEquipListFromServer()
    {
        hasEquips = new List<ZZDP_UserEquip>();
        var conn = Conn.Instance;
        string resultMessage = conn.SendGet(conn.EquipListUrl);
        var inforStrategies = JsonMapper.ToObject<ZZData_UserEquip[]>(resultMessage).ToList();
        inforStrategies.ForEach(x =>
        hasEquips.Add(new ZZDP_UserEquip(
            x.userEquipIndex, x.equipId, x.isEquiped, x.equipAttackBase, x.equipHpBase, x.equipCrtBase, x.equipAttackFull, x.equipHpFull, x.equipCrtFull, x.equipLevel))
            );
       
        return hasEquips;
    }

    #endregion

    #region ZZData_UserItem

    public void ClearUserItemListCache()
    {
        this.hasItems = null;
    }

    private List<ZZDP_UserItem> GetUserItemListFromServer()
    {
        hasItems = new List<ZZDP_UserItem>();
        var conn = Conn.Instance;
        string resultMessage = conn.SendGet(conn.ItemListUrl);
        var inforStrategies = JsonMapper.ToObject<ZZData_UserItem[]>(resultMessage).ToList();
        // Each item wrapper looks up its master item row as it is built.
        inforStrategies.ForEach(x => 
            hasItems.Add(new ZZDP_UserItem(x)));
       
        return hasItems;
    }

    #endregion

    /// <summary>
    /// Linear search of the equip list; returns the first match, or the type's default when no
    /// equip has that index.
    /// </summary>
    public ZZDP_UserEquip GetUserEquip(long userEquipIndex)
    {
        return HasEquips.FirstOrDefault(x => x.UserEquipIndex == userEquipIndex);
    }

    /// <summary>
    /// Adds the signed amount with no bound, so a negative value lowers the balance.
    /// </summary>
    public void UpdateMoonStone(int addMoonStone)
    {
        this.HasMoonStone += addMoonStone;
    }

    public void UpdateGold(int addGold)
    {
        this.HasGold += addGold;
    }

	/// <summary>
	/// Clamps at the top only: with 5 held, adding 3 gives 8, which is stored as 6.
	/// </summary>
	public void UpdateSunStone(int addSun)
	{
		this.CurrentSunStone += addSun;
		
		if (this.CurrentSunStone >= MaxSunStone)
		{
			this.CurrentSunStone = MaxSunStone;
        }
	}

    public void IncreaseEquipInvenMax(int addNum)
    {
		this.EquipInvenMaxCount += addNum;
    }
    #endregion
}
