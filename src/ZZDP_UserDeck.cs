/*
 * Wraps one deck entry: a character card, its experience and up to four attached equipment items.
 * Both constructors and UpdateUserDeck build the attached list from a data row, either from passed
 * objects or by looking up equipment indexes in UserinfoManager. They then create a ZZDP_Character
 * from those equips and derive CurrentExp from the total exp and the level. The Execute methods
 * and UpdateAttachedEquip post the deck index through Conn and count only the exact response
 * "true" as success, refreshing card stats afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class ZZDP_UserDeck
{
    /// <summary>
    /// Form field name used by every server request to carry UserDeckIndex.
    /// </summary>
    private const string PostTargetCharacterId = "TargetCharacterId";

    /// <summary>
    /// Null equips are skipped, so the list holds 0 to 4 items in argument order. Unlike the other
    /// constructor, this one does not set IsEquiped on the passed equips.
    /// </summary>
    public ZZDP_UserDeck(ZZData_UserDeck dataUserDeck, ZZDP_UserEquip userEquip1, ZZDP_UserEquip userEquip2, ZZDP_UserEquip userEquip3, ZZDP_UserEquip userEquip4)
    {
        UserDeckIndex = dataUserDeck.userDeckIndex;

        Position = dataUserDeck.position;
        IsEquiped = dataUserDeck.isEquiped;

        AttachedUserEquipList = new List<ZZDP_UserEquip>();
        if (userEquip1 != null)
        {
            AttachedUserEquipList.Add(userEquip1);
        }
        if (userEquip2 != null)
        {
            AttachedUserEquipList.Add(userEquip2);
        }
        if (userEquip3 != null)
        {
            AttachedUserEquipList.Add(userEquip3);
        }
        if (userEquip4 != null)
        {
            AttachedUserEquipList.Add(userEquip4);
        }

        var dataEquip = new List<ZZDP_Equip>();
        foreach (var item in AttachedUserEquipList)
        {
            dataEquip.Add(item.Equip);
        }

        Card = new ZZDP_Character(dataEquip, dataUserDeck.characterId, dataUserDeck.chaLevel, dataUserDeck.evolutionCnt);

        CurrentTotalExp = dataUserDeck.exp;
        RefreshCardEquip();

        // CurrentExp is the exp earned within the current level: if the total is 1500 and
        // GetTotalExpByLv returns 1200 for this level, CurrentExp is 300.
        var lvStateExp = Card.GetTotalExpByLv(dataUserDeck.chaLevel);
        CurrentExp = CurrentTotalExp - lvStateExp;
    }

    public ZZDP_UserDeck(ZZData_UserDeck dataUserDeck)
    {
        UserDeckIndex = dataUserDeck.userDeckIndex;
        Position = dataUserDeck.position;
        IsEquiped = dataUserDeck.isEquiped;

        AttachedUserEquipList = new List<ZZDP_UserEquip>();
        // A zero index means an empty slot. Each found equip has IsEquiped set on the object
        // returned by GetUserEquip.
        if (dataUserDeck.userEquipIndex1 != 0)
        {
            var equip = Singleton<UserinfoManager>.Instance.GetUserEquip(dataUserDeck.userEquipIndex1);
            equip.IsEquiped = true;
            AttachedUserEquipList.Add(equip);
        }

        if (dataUserDeck.userEquipIndex2 != 0)
        {
            var equip = Singleton<UserinfoManager>.Instance.GetUserEquip(dataUserDeck.userEquipIndex2);
            equip.IsEquiped = true;
            AttachedUserEquipList.Add(equip);
        }

        if (dataUserDeck.userEquipIndex3 != 0)
        {
            var equip = Singleton<UserinfoManager>.Instance.GetUserEquip(dataUserDeck.userEquipIndex3);
            equip.IsEquiped = true;
            AttachedUserEquipList.Add(equip);
        }

        if (dataUserDeck.userEquipIndex4 != 0)
        {
            var equip = Singleton<UserinfoManager>.Instance.GetUserEquip(dataUserDeck.userEquipIndex4);
            equip.IsEquiped = true;
            AttachedUserEquipList.Add(equip);
        }

        var dataEquipList = new List<ZZDP_Equip>();
        foreach (var item in AttachedUserEquipList)
        {
            dataEquipList.Add(item.Equip);
        }

        Card = new ZZDP_Character(dataEquipList, dataUserDeck.characterId, dataUserDeck.chaLevel, dataUserDeck.evolutionCnt);
        CurrentTotalExp = dataUserDeck.exp;

        RefreshCardEquip();

        var lvStateExp = Card.GetTotalExpByLv(dataUserDeck.chaLevel);
        CurrentExp = CurrentTotalExp - lvStateExp;
    }

    public long UserDeckIndex { get; set; }
    public ZZDP_Character Card { get; set; }
    public int CurrentTotalExp { get; set; }
    public int CurrentExp { get; set; }
    public int Position { get; set; }
    public bool IsEquiped { get; set; }
    public List<ZZDP_UserEquip> AttachedUserEquipList { get; private set; }

    /// <summary>
    /// Replaces this deck's state from a fresh data row. The old equips must be unflagged before
    /// the new ones are flagged; if the order were reversed, an equip kept across the update would
    /// end up unflagged.
    /// </summary>
    public void UpdateUserDeck(ZZData_UserDeck dataUserDeck)
    {
        UserDeckIndex = dataUserDeck.userDeckIndex;
        Position = dataUserDeck.position;
        IsEquiped = dataUserDeck.isEquiped;
        CurrentTotalExp = dataUserDeck.exp;

        // equip 삭제
        foreach (var item in AttachedUserEquipList)
        {
            var removeTarget = item;
            // Matches by reference, so only objects that are themselves in HasEquips are
            // unflagged; an item with no match is skipped.
            var equip = Singleton<UserinfoManager>.Instance.HasEquips.Find(obj => (object)obj == (object)removeTarget);
            if (equip != null)
                equip.IsEquiped = false;
        }

        AttachedUserEquipList = new List<ZZDP_UserEquip>();
        if (dataUserDeck.userEquipIndex1 != 0)
        {
            var equip = Singleton<UserinfoManager>.Instance.GetUserEquip(dataUserDeck.userEquipIndex1);
            equip.IsEquiped = true;
            AttachedUserEquipList.Add(equip);
        }

        if (dataUserDeck.userEquipIndex2 != 0)
        {
            var equip = Singleton<UserinfoManager>.Instance.GetUserEquip(dataUserDeck.userEquipIndex2);
            equip.IsEquiped = true;
            AttachedUserEquipList.Add(equip);
        }

        if (dataUserDeck.userEquipIndex3 != 0)
        {
            var equip = Singleton<UserinfoManager>.Instance.GetUserEquip(dataUserDeck.userEquipIndex3);
            equip.IsEquiped = true;
            AttachedUserEquipList.Add(equip);
        }

        if (dataUserDeck.userEquipIndex4 != 0)
        {
            var equip = Singleton<UserinfoManager>.Instance.GetUserEquip(dataUserDeck.userEquipIndex4);
            equip.IsEquiped = true;
            AttachedUserEquipList.Add(equip);
        }

        var dataEquipList = new List<ZZDP_Equip>();
        foreach (var item in AttachedUserEquipList)
        {
            dataEquipList.Add(item.Equip);
        }

        // Card is replaced with a new object, so any earlier ZZDP_Character reference held
        // elsewhere no longer belongs to this deck.
        Card = new ZZDP_Character(dataEquipList, dataUserDeck.characterId, dataUserDeck.chaLevel, dataUserDeck.evolutionCnt);

        var lvStateExp = Card.GetTotalExpByLv(dataUserDeck.chaLevel);
        CurrentExp = CurrentTotalExp - lvStateExp;
    }

    /// <summary>
    /// Re-fetches each attached equip by its UserEquipIndex and rebuilds Card with the same
    /// character index, level and evolution count, so the card picks up the current equip objects.
    /// </summary>
    public void UpdateEquipItemForBuildUp()
    {
        var itemList = new List<ZZDP_UserEquip>();
        var equipList = new List<ZZDP_Equip>();
        foreach (var item in AttachedUserEquipList)
        {
            var equip = Singleton<UserinfoManager>.Instance.GetUserEquip(item.UserEquipIndex);
            itemList.Add(equip);
            equipList.Add(equip.Equip);
        }

        AttachedUserEquipList = itemList;
        ZZDP_Character card = new ZZDP_Character(equipList, Card.Cha_Index, Card.Cha_Level, Card.CurrentEvolutionCnt);
        Card = card;
    }

    /// <summary>
    /// Posts to CardEvolutionUrl without changing any local state. Any response other than the
    /// exact string "true" returns false.
    /// </summary>
    public bool ExecuteCardEvolution()
    {
        var conn = Conn.Instance;
        var form = new WWWForm();
        form.AddField(PostTargetCharacterId, UserDeckIndex.ToString());
        string response = conn.SendPost(conn.CardEvolutionUrl, form);
        return response.Equals("true");
    }

    public bool ExecuteCardLevelUp(List<ZZDP_UserEquip> userEquipList)
    {
        var conn = Conn.Instance;
        var form = new WWWForm();
        form.AddField(PostTargetCharacterId, UserDeckIndex.ToString());
        // Adds one EquipIds field per equip, so the form carries repeated fields in list order.
        userEquipList.ForEach(x => form.AddField("EquipIds", x.UserEquipIndex.ToString()));

        string response = conn.SendPost(conn.CardLevelupUrl, form);
        if (!response.Equals("true"))
        {
            return false;
        }

        // Stats are refreshed only after the server answers "true".
        Card.RefreshCharacterStats();
        return true;
    }

    /// <summary>
    /// Local state changes before the request: the list is replaced and the card's equips are
    /// refreshed even when the server then fails. In that case the method returns false and leaves
    /// the new list in place.
    /// </summary>
    public bool UpdateAttachedEquip(List<ZZDP_UserEquip> list, int needGold)
    {
        AttachedUserEquipList = list;
        RefreshCardEquip();

        var conn = Conn.Instance;
        var form = new WWWForm();
        form.AddField(PostTargetCharacterId, UserDeckIndex.ToString());
        form.AddField("EquipNeedGold", needGold);

        // For each category the first matching equip is sent, or "0" when none is attached, so the
        // form always carries all four slot fields.
        var weaponEquip = list.FirstOrDefault(x => x.Equip.DpEquipCategory == (int)ZZGameDefine.EquipCategory.Weapon);
        form.AddField("EquipWeaponUniqueId", weaponEquip == null ? "0" :weaponEquip.UserEquipIndex.ToString());
        
        var capEquip = list.FirstOrDefault(x => x.Equip.DpEquipCategory == (int)ZZGameDefine.EquipCategory.Hat);
        form.AddField("EquipCapUniqueId", capEquip == null ? "0" : capEquip.UserEquipIndex.ToString());

        var armorEquip = list.FirstOrDefault(x => x.Equip.DpEquipCategory == (int)ZZGameDefine.EquipCategory.Shield);
        form.AddField("EquipArmorUniqueId", armorEquip == null ? "0" : armorEquip.UserEquipIndex.ToString());

        var accEquip = list.FirstOrDefault(x => x.Equip.DpEquipCategory == (int)ZZGameDefine.EquipCategory.Accessory);
        form.AddField("EquipAccUniqueId", accEquip == null ? "0" : accEquip.UserEquipIndex.ToString());

        string response = conn.SendPost(conn.EquipOnOffUrl, form);
        if (!response.Equals("true")) { return false; }

        Card.RefreshCharacterStats();
        return true;
    }

    /// <summary>
    /// Passes the Equip of each attached item to Card in list order.
    /// </summary>
    private void RefreshCardEquip()
    {
        List<ZZDP_Equip> equipList = new List<ZZDP_Equip>();
        AttachedUserEquipList.ForEach(x => equipList.Add(x.Equip));
        Card.UpdateEquipItem(equipList);
    }
}
