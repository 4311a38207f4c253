/*
 * Shows one friend row: it wraps the server record in a ZZDP_Friend, displays the card's attack,
 * HP and skill with the nickname, and labels the action button for the list type. The action
 * button passes that same wrapped object to the parent dialog, which later uses it to find and
 * remove this row; a long touch opens character info.
 */
using UnityEngine;

public class FriendDlgItem : MonoBehaviour
{
    private ZZDP_Friend friendData;
    private FriendDlg parentDlg;
    public CardIcon cardIcon;
    public UILabel attackLabel;
    public UILabel hpLabel;
    public UILabel friendName;
    public UILabel skillName;
    public UILabel remainLabel;
    public UIButton button;

    public void InitFriendDlgItem(FriendDlg parent, ZZData_Friend friend, FriendDlg.FriendListType type)
    {
        // This instance is what GetData returns and what FriendDlg.DeleteItem compares to find
        // this row.
        friendData = new ZZDP_Friend(friend);
        parentDlg = parent;
        cardIcon.SetCardIcon(friendData.Card);
        friendName.text = friend.friendNickName;
        attackLabel.text = $"{friendData.Card.Cha_Attack}";
        hpLabel.text = $"{friendData.Card.Cha_Hp}";
        skillName.text = friendData.Card.ActiveSkill.SkillName;
        remainLabel.text = $"";
        switch (type)
        {
            case FriendDlg.FriendListType.FRIEND:
                // The button is expected to have a child named "Label" carrying a UILabel; its
                // text changes to match the tab's action.
                button.transform.FindChild("Label").GetComponent<UILabel>().text = "解除";
                break;
            case FriendDlg.FriendListType.REQUEST:
                button.transform.FindChild("Label").GetComponent<UILabel>().text = "取消";
                break;
            case FriendDlg.FriendListType.APPROVAL:
                button.transform.FindChild("Label").GetComponent<UILabel>().text = "確認";
                break;
        }
    }

    public ZZDP_Friend GetData()
    {
        return friendData;
    }

    public void OnActionButtonClick()
    {
        Singleton<SoundManager>.Instance.PlayEffect("UI/btn_click");
        parentDlg.OnFriendItemClick(friendData);
    }

    public void OnLongTouch()
    {
        // Before Init, friendData is null, so a long touch then opens nothing.
        if (friendData != null)
        {
            GameObject dialogObject = Singleton<DialogManager>.Instance.AddDialog("CharacterInfoDlg", string.Empty, null, Dialog.Option.BLACK_MASK);
            CharacterInfoDlg characterInfoDlg = dialogObject.GetComponent<CharacterInfoDlg>();
            characterInfoDlg.InitCharacterInfoDlg(friendData.Card);
        }
    }
}
