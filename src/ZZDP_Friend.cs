/*
 * Turns a friend record into a friend entry whose Card is a character built with its attached
 * equipment.
 */
using System;
using UnityEngine;

using System.Collections.Generic;

/// <summary>
/// データプロパティ
/// グローバル変数で使う友達
/// </summary>
[Serializable]
public class ZZDP_Friend
{
    public int FriendUid { get; set; }
    public string FriendNickName { get; set; }
    public ZZDP_Character Card { get; set; }

    public ZZDP_Friend (ZZData_Friend f)
    {
        FriendUid = f.friendUid;
        FriendNickName = f.friendNickName;

        var equipitems = new List<ZZDP_Equip>();

        // A null equipment list yields a character with no equipment.
        if (f.attachedEquips != null)
        {
            f.attachedEquips.ForEach(x =>
            {
                equipitems.Add(new ZZDP_Equip(x.equipId, x.equipApBase, x.equipHpBase, x.equipCrtBase, x.equipApFull, x.equipHpFull, x.equipCrtFull, x.equipLevel));
            });
        }

        Card = new ZZDP_Character(equipitems, f.characterId, f.chaLevel, f.chaEvolutionLevel);
    }
}
