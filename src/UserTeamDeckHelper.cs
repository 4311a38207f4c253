using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UserTeamDeckHelper
{
    // 팀덱 정보, Key = Deck Index and Value = 팀덱에 들어있는 대표 Uid
    Dictionary<int, List<long>> dicTeamDeck = new Dictionary<int, List<long>>();
    int  currentDeckIndex_ = 1;

    /// <summary>
    /// 현재 로컬에서 사용중인 팀덱 idx.
    /// </summary>
    public int CurrentDeckIndex
    {
        get { return currentDeckIndex_; }
        private set { currentDeckIndex_ = value; }
    }

    CDS cdsData = null;

    /// <summary>
    /// 팀덱 정보를 처음 로드할 때 호출.
    /// </summary>
    public bool LoadTeamDeck()
    {
        return LoadCds();
    }

    /// <summary>
    /// 팀덱 정보를 로컬에 저장해 둔 경우라면 CDS를 로드해서 파싱해두고 있자.
    /// </summary>
    /// <returns></returns>
    private bool LoadCds()
    {
        cdsData = new CDS("TeamDeck");

        if(cdsData.Load() == true)
        {
            // If the index key is absent, the load stops before any team is read and team 1
            // becomes active.
            if (!cdsData.GetData<int>("current_deck_index", out currentDeckIndex_, 0))
            {
                currentDeckIndex_ = 1;
                return false;
            }
            
            // A stored index of zero is taken as unset. Team numbers run from 1 to 3.
            if(currentDeckIndex_ == 0)
            {
                currentDeckIndex_ = 1;
            }
            
            List <long> deckIndexs;

            List<long> temp = new List<long>();
            // Teams are stored under keys 1 to 3, such as "team_deck_2". A team that is missing or
            // empty is not added.
            for (int i = 0; i < 3; ++i)
            {
                if (cdsData.GetListTypeData<long>(GetTeamDeckKey(i + 1), out deckIndexs, null))
                {
                    if(temp == null)
                    {
                        temp = deckIndexs;                        
                    }
                }
                else if (temp != null && temp.Count > 0)
                    deckIndexs = temp;

                if(deckIndexs != null && deckIndexs.Count > 0)
                {
                    dicTeamDeck.Add(i + 1, deckIndexs);
                }
            }

            // If no team could be read, the load fails and the caller has to rebuild.
            if (dicTeamDeck.Count == 0)
                return false;

            foreach (var deck in dicTeamDeck.Values)
            {
                foreach (var uid in deck)
                {
                    // Every stored index must still match an owned character. A single stale entry
                    // fails the whole load, so the caller can rebuild the teams from the equipped
                    // cards.
                    var cha = Singleton<UserinfoManager>.Instance.Characters.Find(x => x.userDeckIndex == uid);
                    if(cha == null)
                    {   
                        return false;
                    }
                }
            }

            UpdateEquipDeckUidListByAllTeamDeck();

            return true;
        }
        else
        {
            CurrentDeckIndex = 1;
            return false;
        }
    }

    /// <summary>
    /// 팀덱 정보를 초기화합니다.
    /// </summary>
    public void ClearCDS()
    {
        // A new empty store is saved over the old one. The in-memory teams are kept.
        cdsData = new CDS("TeamDeck");
        cdsData.Save();
        CurrentDeckIndex = 1;
    }

    /// <summary>
    /// cds에 저장된 팀덱의 index를 풀로 얻어옵니다.
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    private string GetTeamDeckKey(int index)
    {
        return "team_deck_" + index;    
    }

    
    /// <summary>
    /// 캐릭터 정보를 얻어온 후에 팀덱기능을 초기화 합니다.
    /// 장착중인 카드 정보로 3개의 팀덱을 모두 초기화하고 로컬에 저장합니다.
    /// </summary>
    /// <returns></returns>
    public void InitUserTeamDeck(List<ZZDP_UserDeck> deckList)
    {
        // All four positions, 1 to 4, must be equipped. If not, nothing changes and nothing is
        // saved.
        if (deckList.Count < 4)
            return;

        var leader1 = deckList.FirstOrDefault(x => x.IsEquiped && x.Position == 1);
        var leader2 = deckList.FirstOrDefault(x => x.IsEquiped && x.Position == 2);
        var leader3 = deckList.FirstOrDefault(x => x.IsEquiped && x.Position == 3);
        var leader4 = deckList.FirstOrDefault(x => x.IsEquiped && x.Position == 4);

        if (leader1 == null || leader2 == null || leader3 == null || leader4 == null)
            return;

        // Cds 저장은 팀덱이 3개 동시에 처리되기 때문에 3개의 List를 따로 만들어야 한다.
        // 같은 List가 CDS에 저장이 안됨

        // 새롭게 팀덱을 생성한 후, 
        List<long> uids = new List<long>();
        uids.Add(leader1.UserDeckIndex);
        uids.Add(leader2.UserDeckIndex);
        uids.Add(leader3.UserDeckIndex);
        uids.Add(leader4.UserDeckIndex);


        // Clearing first keeps the three Adds below from throwing on duplicate keys.
        dicTeamDeck.Clear();

        for (int i = 0; i < 3; ++i)
        {
            // Each slot gets its own copy of the list, because the store cannot save the same list
            // instance under more than one key. The dictionary also gets separate copies, so
            // editing one team never changes another.
            cdsData.AddData<List<long>>(GetTeamDeckKey(i + 1), new List<long>(uids));
            dicTeamDeck.Add(i + 1, new List<long>(uids));
        }
        cdsData.AddData<int>("current_deck_index", 1);

        UpdateEquipDeckUidListByAllTeamDeck();
        cdsData.Save();

    }

    /// <summary>
    /// 팀덱 인덱스에 해당하는 팀덱의 캐릭터 uid를 실제 카드정보로 변환 후 리턴합니다.
    /// </summary>
    /// <param name="deckIndex"></param>
    /// <returns></returns> 
    public List<ZZDP_UserDeck> GetTeamDeck(int deckIndex)
    {
        if (!dicTeamDeck.ContainsKey(deckIndex))
        {
            Debug.Log ("teamdeck is null " + deckIndex);
            return null;            
        }

        List<ZZDP_UserDeck> decks = new List<ZZDP_UserDeck>();

        foreach (var uid in dicTeamDeck[deckIndex])
        {
            var data = Singleton<UserinfoManager>.Instance.HasCards.FirstOrDefault(x => x.UserDeckIndex == uid);
            // A uid with no owned card adds null here, so the slot order is kept.
            // GetCurrentTeamDeck skips such entries instead.
            decks.Add(data);
        }

        // Up to tutorial step 2, the returned list shows the helper in slot four.
        if (Singleton<UserinfoManager>.Instance.GetTutorialStep() <= 2)
        {
            EntryNpcForTutorial(decks);
        }

        return decks;
         
	}

    /// <summary>
    /// 팀덱을 넘겨받아서 튜토리얼에 npc를 추가합니다.
    /// </summary>
    /// <param name="deck"></param>
    void EntryNpcForTutorial(List<ZZDP_UserDeck> deck)
    {
        if (deck.Count < 4)
        {
            Debug.Log ("deck is invalid");
            return;
        }
        
        
        // The fourth entry is always replaced, so the helper lands in slot four and the deck stays
        // four long. This changes only the returned list, never the stored team.
        deck.RemoveAt(3);
        
        
        int id = ZZDataContainer.Instance.GetCommonValueInt(ZZGameDefine.ZZDATA_COMMON_VALUE_KEY.NPC_1_SUPPORT_CHARACTER_ID);

        // 지원캐 npc의 캐릭터 id로 UserDeck 정보를 만들어준다.
        ZZData_UserDeck data = new ZZData_UserDeck();
        data.chaLevel = 1;
        data.characterId = id;
        data.evolutionCnt = 0;
        // This fixed index marks the helper. It is set by hand because the helper is built locally
        // and not taken from the player's cards.
        data.userDeckIndex = 9999L;
        ZZDP_UserDeck npcdata = new ZZDP_UserDeck(data);

        // 삭제한 자리에 지원캐 npc를 넣어준다
        deck.Add(npcdata);
    }

    /// <summary>
    /// 튜토리얼에 세팅, 팀덱 1
    /// </summary>
    public void TutorialSetting()
    {
        ChangeDeckIndex(1);

        if (dicTeamDeck.ContainsKey(1))
        {
            if (dicTeamDeck[1].Count >= 4)
            {
                Debug.Log (1);
                // The stored team 1 loses its fourth uid, so the helper fills that slot. This
                // change stays in memory only until a later Save writes the store.
                dicTeamDeck[1].RemoveAt(3);    
            }
            
        }
        
        cdsData.AddData<int>("current_deck_index", 1);

        UpdateEquipDeckUidListByAllTeamDeck();
    }

    List<long> cacheEquipDeckUidListByAllTeamDeck = new List<long>();
    /// <summary>
    /// 팀덱이 변경될때 한번씩 모든 팀덱정보를 취합하여 장착중인 카드 리스트 목록을 갱신합니다.
    /// </summary>
    private void UpdateEquipDeckUidListByAllTeamDeck()
    {
        // The cache is rebuilt from scratch. Each uid appears once, in order of team 1, then 2,
        // then 3.
        cacheEquipDeckUidListByAllTeamDeck.Clear();

        for(int i =0; i<3;i++)
        {
            if(dicTeamDeck.ContainsKey(i+1))
            {
                foreach(var deckId in dicTeamDeck[i+1])
                {
                    if(!cacheEquipDeckUidListByAllTeamDeck.Contains(deckId))
                    {
                        cacheEquipDeckUidListByAllTeamDeck.Add(deckId);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 모든 팀덱 정보값을 취합하여 장착중인 UID 값의 리스트를 리턴합니다.
    /// </summary>
    /// <returns></returns>
    public List<long> GetEquipDeckByAllTeamDeck()
    {
        // The same list instance is returned and is cleared on every rebuild, so callers see later
        // changes.
        return cacheEquipDeckUidListByAllTeamDeck;
    }

    /// <summary>
    /// 팀덱을 수정할때 사용
    /// </summary>
    /// <param name="deckIndex"></param>
    /// <param name="deckList"></param>
    public void SaveDeck(int deckIndex, List<long> deckList)
    {
        // Lists shorter than four are rejected. Longer lists are accepted.
        if(deckList.Count < 4)
        {
            Debug.LogError ("teamdeck setting invalid");
            return;
        }

        cdsData.AddData<List<long>>(GetTeamDeckKey(deckIndex), deckList);
        // The list is stored by reference, so later changes by the caller reach this team.
        dicTeamDeck[deckIndex] = deckList;
        UpdateEquipDeckUidListByAllTeamDeck();
        cdsData.Save();
    }

    /// <summary>
    /// 팀덱 인덱스를 변경하고 저장합니다.
    /// </summary>
    /// <param name="deckindex"></param>
    public void ChangeDeckIndex(int deckindex)
    {
        CurrentDeckIndex = deckindex;
        cdsData.AddData<int>("current_deck_index",deckindex);
        cdsData.Save();
    }

    /// <summary>
    /// 현재 설정된 팀덱을 리턴합니다.
    /// </summary>
    /// <returns></returns>
    public List<ZZDP_UserDeck> GetCurrentTeamDeck()
    {
        List<ZZDP_UserDeck> decks = new List<ZZDP_UserDeck>();

        if(dicTeamDeck == null)
            return decks;

        // An active index with no team falls back to team 1. If team 1 is also absent, the result
        // is empty.
        if(!dicTeamDeck.ContainsKey(CurrentDeckIndex))
        {
            CurrentDeckIndex = 1;
            Debug.Log("set default TeamDeckIndex");
        }

        if (!dicTeamDeck.ContainsKey(CurrentDeckIndex))
            return decks;

        foreach (var uid in dicTeamDeck[CurrentDeckIndex])
        {
            var card = Singleton<UserinfoManager>.Instance.HasCards.FirstOrDefault(x => x.UserDeckIndex == uid);
            // Cards that are no longer owned are dropped, so this list can be shorter than four.
            if (card == null)
            {
                continue;
            }
            
            decks.Add(card);
        }


        if (Singleton<UserinfoManager>.Instance.GetTutorialStep() <= 2)
        {
            EntryNpcForTutorial(decks);
        }

        return decks;
    }

    public int GetCurrentTeamLeaderCharacterIndex()
    {
        // Reads the third card of the current team. It throws if the list has fewer than three
        // entries.
        return GetCurrentTeamDeck()[2].Card.Cha_Index;
    }
}
