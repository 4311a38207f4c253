/*
 * One gift row. It fills the icon, frame, rarity and title from the gift's category, item id and
 * count, labels where the gift came from, and shows how long it remains. Its receive button passes
 * the gift back to the owning GiftDlg, and GetData lets the dialog match rows to opened gift ids.
 */
using UnityEngine;

public class GiftDlgItem : MonoBehaviour {

    public UILabel desc;
    public UILabel title;
    public UILabel remainTime;

    public UISprite itemIcon;
    public UISprite frameIcon;

    private ZZData_Gift giftData;
    private GiftDlg parentDlg;
    
    public UIButton rewardButton;
    public RareGradeObject rareObject;

    public void InitGiftDlgItem(GiftDlg parent, ZZData_Gift data) {
        parentDlg = parent;
        giftData = data;

        RareGradeObject rare = rareObject;
        ProjectCUtil.SetItemCategoryInfo(giftData.itemCategory, giftData.itemId, giftData.itemCnt, itemIcon, frameIcon, title, null, rare);
        
        // Scales the icon so its longer side becomes 72 while keeping its aspect ratio, so a
        // 100x50 icon becomes 72x36. A square icon takes the height branch.
        if( itemIcon.width > itemIcon.height ) {
            itemIcon.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
            itemIcon.width = 72;
        } else {
            itemIcon.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
            itemIcon.height = 72;
        }
        // Appends the count after whatever title SetItemCategoryInfo wrote, for example "(5)" for
        // five items.
        title.text += string.Format("({0})", giftData.itemCnt);
        
        switch ((ZZGameDefine.GIFT_REASON)giftData.reason) {
            case ZZGameDefine.GIFT_REASON.FROM_SERVICE: {
                desc.text = "運営からの補償";
            }
            break;
            
            case ZZGameDefine.GIFT_REASON.FROM_LOGIN_BONUS: {
                desc.text = "ログインボーナス";
            }
            break;
            
            case ZZGameDefine.GIFT_REASON.FROM_MISSIION: {
                desc.text = "ミッションクリア報酬";
                }
                break;
            
            case ZZGameDefine.GIFT_REASON.FROM_MULTI_SCORE_REWARD: {
                    desc.text = "マルチステージ貢献度報酬";
                }
                break;
            case ZZGameDefine.GIFT_REASON.FROM_MULTI_RANK_REWARD: {
                    desc.text = "マルチステージランキング報酬";
                }
                break;
            case ZZGameDefine.GIFT_REASON.FROM_MULTI_TOP_3: {
                    desc.text = "マルチステージ報酬";
                }
                break;
            case ZZGameDefine.GIFT_REASON.FROM_WORLD_CLEAR_REWARD: {
                    desc.text = "ワールドクリアー報酬";
                }
                break;
            case ZZGameDefine.GIFT_REASON.FROM_GACHA_GIFT: {
                    desc.text = "ガチャボーナス";
                }
                break;
            case ZZGameDefine.GIFT_REASON.FROM_EVEMT_CLEAR_REWARD: {
                    desc.text = "イベントクリア報酬";
                }
                break;
            // Message gifts and any reason not listed here show the gift's own message text.
            case ZZGameDefine.GIFT_REASON.GIFT_MSG: {
                    desc.text = giftData.giftMsg;
                }
                break;
            default: {
                    desc.text = giftData.giftMsg;
                }
                break;
        }

        // Zero or negative hours show the expiry text. Otherwise whole days are shown once at
        // least 24 hours remain, so 50 hours gives "残り2日" and 23 hours gives "残り23時間". Exactly 1
        // hour shows "1時間以内" (within an hour).
        if (giftData.remainHour <= 0) {
            remainTime.text = "Expire Data";
        } else {
            int remainDay = giftData.remainHour / 24;
            if (remainDay > 0) {
                remainTime.text = "残り"+string.Format("{0}日", remainDay);
            } else {
                if (giftData.remainHour == 1) {
                    remainTime.text = string.Format("{0}時間", 1) + "以内";
                } else {
                    remainTime.text = "残り"+string.Format("{0}時間", giftData.remainHour);
                }
            }
        }
    }
    
    public ZZData_Gift GetData() {
        return giftData;
    }
    
    // 受け取りボタンイベント
    public void OnClickReward() {
        parentDlg.OnClickReceive(giftData);
    }
}
