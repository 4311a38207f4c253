/*
 * Serves the player's owned card list in a chosen sort order, sends card position swaps to the
 * server, and resolves a character's active skill type from master data. The constructor caches
 * the UserinfoManager singleton, so every list read goes through that shared instance's HasCards.
 * Sorting works on LINQ copies, while the server call and the skill lookup do not touch the cached
 * player.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

using UnityEngine;

public class CardManager
{
    private UserinfoManager player;
    public CardManager()
    {
        player = Singleton<UserinfoManager>.Instance;
    }

    public int GetUserCardListCount()
    {
        return player.HasCards.Count;
    }

    /// <summary>
    /// Each matched ordering builds a new list with ToList, but an orderByKey that matches no case
    /// returns the HasCards list itself, so changes to that result change the player's list. The
    /// grade and level orders break ties on Cha_Attack converted to text, which compares character
    /// by character: in descending order "900" comes before "1000".
    /// </summary>
    public List<ZZDP_UserDeck> GetUserCardList(int orderByKey = 1)
    {
        List<ZZDP_UserDeck> returnModels = this.player.HasCards;
        switch ((ZZGameDefine.ViewOrderBy)orderByKey)
        {
            case ZZGameDefine.ViewOrderBy.GRADE_UP:
                returnModels = returnModels.OrderByDescending(x => x.Card.Cha_Grade).ThenByDescending(x => x.Card.Cha_Attack.ToString()).ToList();
                break;

            case ZZGameDefine.ViewOrderBy.GRADE_DOWN:
                returnModels = returnModels.OrderBy(x => x.Card.Cha_Grade).ThenBy(x => x.Card.Cha_Attack.ToString()).ToList();
                break;

            case ZZGameDefine.ViewOrderBy.LV_UP:
                returnModels = returnModels.OrderByDescending(x => x.Card.Cha_Level).ThenByDescending(x => x.Card.Cha_Attack.ToString()).ToList();
                break;

            case ZZGameDefine.ViewOrderBy.LV_DOWN:
                returnModels = returnModels.OrderBy(x => x.Card.Cha_Level).ThenBy(x => x.Card.Cha_Attack.ToString()).ToList();
                break;

            // The attack, HP, critical, attribute and index orders have no tie-break; LINQ
            // ordering is stable, so equal keys keep their HasCards order.
            case ZZGameDefine.ViewOrderBy.AP_UP:
                returnModels = returnModels.OrderByDescending(x => x.Card.Cha_Attack).ToList();
                break;

            case ZZGameDefine.ViewOrderBy.AP_DOWN:
                returnModels = returnModels.OrderBy(x => x.Card.Cha_Attack).ToList();
                break;

            case ZZGameDefine.ViewOrderBy.HP_UP:
                returnModels = returnModels.OrderByDescending(x => x.Card.Cha_Hp).ToList();
                break;

            case ZZGameDefine.ViewOrderBy.HP_DOWN:
                returnModels = returnModels.OrderBy(x => x.Card.Cha_Hp).ToList();
                break;

            case ZZGameDefine.ViewOrderBy.CRT_UP:
                returnModels = returnModels.OrderByDescending(x => x.Card.Cha_Critical).ToList();
                break;

            case ZZGameDefine.ViewOrderBy.CRT_DOWN:
                returnModels = returnModels.OrderBy(x => x.Card.Cha_Critical).ToList();
                break;

            case ZZGameDefine.ViewOrderBy.ATTRIBUTION:
                returnModels = returnModels.OrderBy(x => x.Card.Cha_ElementType).ToList();
                break;

            case ZZGameDefine.ViewOrderBy.UID_UP:
                returnModels = returnModels.OrderByDescending(x => x.UserDeckIndex).ToList();
                break;

            case ZZGameDefine.ViewOrderBy.UID_DOWN:
                returnModels = returnModels.OrderBy(x => x.UserDeckIndex).ToList();
                break;
        }

        return returnModels;
    }

    /// <summary>
    /// Posts both characters' ids and target positions in one form; the result is true only when
    /// the response text equals "true" exactly, with case and whitespace counted.
    /// </summary>
    public bool ChangePosition(long onUserChaIndex, int onPosition, long offUserChaIndex, int offPosition)
    {
        Conn connect = Conn.Instance;

        WWWForm wwwform = new WWWForm();
        wwwform.AddField("OnCharacterId", onUserChaIndex.ToString());
        wwwform.AddField("OnPosition", onPosition);
        wwwform.AddField("OffCharacterId", offUserChaIndex.ToString());
        wwwform.AddField("OffPosition", offPosition);
        string response = connect.SendPost(connect.CardOrganizationUrl, wwwform);

        return response.Equals("true");
    }

    /// <summary>
    /// Two-step master lookup: first the skill row for this character at this evolution count, then
    /// the skill type whose id is that row's SkillTypeActiveId.
    /// </summary>
    public ZZData_CharacterSkillType GetActiveSkillInfo(int characterId, int evolutionCount)
    {
        ZZData_CharacterSkill chaSkillMaster = ZZDataContainer.Instance.CharacterSkillList.Find(x => x.CharacterId == characterId && x.EvolutionCount == evolutionCount);
        return ZZDataContainer.Instance.characterSkillTypeMaster.Find(x => x.SkillTypeId == chaSkillMaster.SkillTypeActiveId);
    }
}
