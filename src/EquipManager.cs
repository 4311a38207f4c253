/*
 * Filters and sorts the equipment owned by the player held in the UserinfoManager singleton, and
 * removes owned entries. DeleteEquip matches entries by UserEquipIndex and removes the owned
 * objects it finds. GetEquipListByCategory filters the owned list by category and then passes it
 * to OrderBy. The result is stored in the userEquipList field and also returned.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EquipManager
{
    public const int NeedGoldForCombine = 100;

    private const string PostUniqueId = "UniqueId";

    /// <summary>
    /// 보유중인 장비 리스트
    /// </summary>
    List<ZZDP_UserEquip> userEquipList;

    /// <summary>
    /// Set once in the constructor; every method reads HasEquips through it, so each call sees the
    /// singleton's list as it is at that moment.
    /// </summary>
    UserinfoManager player;
    
    /// <summary>
    /// 생성자
    /// </summary>
    public EquipManager()
    {
        player = Singleton<UserinfoManager>.Instance;
    }

    /// <summary>
    /// 장비 삭제
    /// </summary>
    /// <param name="userEquipList">장비 리스트</param>
    public void DeleteEquip(List<ZZDP_UserEquip> userEquipList)
    {
        // Each passed-in item is matched to the first owned equip with the same UserEquipIndex,
        // and items with no match give null and are skipped; the owned object is removed, so a
        // separate copy with the same index still deletes the owned entry.
        foreach (ZZDP_UserEquip delete in userEquipList.Select(x => player.HasEquips.FirstOrDefault(e => (e.UserEquipIndex == x.UserEquipIndex))).Where(equip => equip != null))
        {
            player.HasEquips.Remove(delete);
        }
    }

    public List<ZZDP_UserEquip> GetEquipListByCategory(ZZGameDefine.EquipCategory equipCategory, ZZGameDefine.ViewOrderBy orderBy = ZZGameDefine.ViewOrderBy.GRADE_UP)
    {
        // The category filters below build new lists with ToList, but All keeps this same
        // reference.
        userEquipList = player.HasEquips;
        switch (equipCategory)
        {
            case ZZGameDefine.EquipCategory.Weapon:
            case ZZGameDefine.EquipCategory.Hat:
            case ZZGameDefine.EquipCategory.Shield:
            case ZZGameDefine.EquipCategory.Accessory:
                // The enum value is compared as an int with the stored category, so the enum
                // numbering has to match the stored category ids.
                userEquipList = userEquipList.Where(x => x.Equip.DpEquipCategory == (int)equipCategory).ToList<ZZDP_UserEquip>();
                break;
            case ZZGameDefine.EquipCategory.NoneAccessory:
                // Keeps every item whose stored category is not 4; this id is written here as a
                // literal rather than taken from the enum.
                userEquipList = userEquipList.Where(x => x.Equip.DpEquipCategory != 4).ToList<ZZDP_UserEquip>();
                break;
            case ZZGameDefine.EquipCategory.All:
                break;
        }
        // Sorting runs after filtering, so it only sees the items of the chosen category.
        userEquipList = OrderBy(userEquipList, orderBy);
        return userEquipList;
    }

    /// <summary>
    /// Each listed case returns a new sorted list, and LINQ ordering keeps equal items in their
    /// input order. An unlisted value returns the input unchanged, which for category All is the
    /// owned list itself.
    /// </summary>
    List<ZZDP_UserEquip> OrderBy(List<ZZDP_UserEquip> list, ZZGameDefine.ViewOrderBy orderBy)
    {
        switch (orderBy)
        {
            case ZZGameDefine.ViewOrderBy.GRADE_UP:
                // Sorts by grade first, then by the digit count of Ap, then by its text, which
                // gives descending numeric order for non-negative values: 120 beats 95 on length,
                // and "150" beats "120" as text.
                list = list.OrderByDescending(x => x.Equip.DpEquipGrade)
                           .ThenByDescending(x => x.Equip.Ap.ToString().Length)
                           .ThenByDescending(x => x.Equip.Ap.ToString())
                           .ToList();
                break;
            case ZZGameDefine.ViewOrderBy.GRADE_DOWN:
                list = list.OrderBy(x => x.Equip.DpEquipGrade).ThenBy(x => x.Equip.Ap.ToString()).ToList();
                break;
            case ZZGameDefine.ViewOrderBy.LV_UP:
                list = list.OrderByDescending(x => x.Equip.DpEquipLevel).ThenByDescending(x => x.Equip.Ap.ToString()).ToList();
                break;
            case ZZGameDefine.ViewOrderBy.LV_DOWN:
                list = list.OrderBy(x => x.Equip.DpEquipLevel).ThenBy(x => x.Equip.Ap.ToString()).ToList();
                break;
            case ZZGameDefine.ViewOrderBy.AP_UP:
                list = list.OrderByDescending(x => x.Equip.Ap).ToList();
                break;
            case ZZGameDefine.ViewOrderBy.AP_DOWN:
                list = list.OrderBy(x => x.Equip.Ap).ToList();
                break;
            case ZZGameDefine.ViewOrderBy.HP_UP:
                list = list.OrderByDescending(x => x.Equip.Hp).ToList();
                break;
            case ZZGameDefine.ViewOrderBy.HP_DOWN:
                list = list.OrderBy(x => x.Equip.Hp).ToList();
                break;
            case ZZGameDefine.ViewOrderBy.CRT_UP:
                list = list.OrderByDescending(x => x.Equip.Crt).ToList();
                break;
            case ZZGameDefine.ViewOrderBy.CRT_DOWN:
                list = list.OrderBy(x => x.Equip.Crt).ToList();
                break;
            case ZZGameDefine.ViewOrderBy.UID_UP:
                list = list.OrderByDescending(x => x.UserEquipIndex).ToList();
                break;
            case ZZGameDefine.ViewOrderBy.UID_DOWN:
                list = list.OrderBy(x => x.UserEquipIndex).ToList();
                break;
            default:
                break;
        }
        return list;
    }
}
