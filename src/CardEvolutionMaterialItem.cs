/*
 * Shows one evolution material slot with the item's icon, rarity frame and owned/required count,
 * and uses a red mark to flag a shortage. The red mark also serves as the ownership flag that the
 * panel reads through IsHasMaterialItem. A tap passes the item's name to the panel stored during
 * initialization.
 */
using UnityEngine;
using ZZDefinition;

public class CardEvolutionMaterialItem : MonoBehaviour
{
    #region member
    public UISprite frameSprite;
    public UISprite itemIcon;
    public UILabel requireCountLabel;
    public GameObject redMark;
    /// <summary>
    /// Null marks an empty slot, and OnClick ignores taps while it is null.
    /// </summary>
    private ZZDP_Item itemData;
    private EvolutionConditionItem conditionItem;
    /// <summary>
    /// Assigned only together with a real item, so a slot with itemData set always has a panel to
    /// report to.
    /// </summary>
    private CardEvolutionMainPanel parentPanel;
	#endregion

	#region method
    //NOTE: 空の素材をセットする
	public void SetEmpty()
    {
        itemData = null;
        itemIcon.spriteName = string.Empty;
        requireCountLabel.text = string.Empty;
        frameSprite.gameObject.SetActive(false);
        // With the red mark off, an empty slot counts as owned in IsHasMaterialItem.
        redMark.SetActive(false);
    }

    public void InitCardEvolutionMaterialItem(CardEvolutionMainPanel parent ,EvolutionConditionItem materialData)
    {
        // ItemId 0 marks an unused condition and is handled the same way as null.
        if (materialData == null || materialData.ItemId == 0)
        {
            // 空の素材に揃える
            this.SetEmpty();
            return;
        }

        // 対象の進化素材に合わせたものに変更する
        parentPanel = parent;
        itemData = new ZZDP_Item(materialData.ItemId);
        conditionItem = materialData;

        // 素材の所持数を取得
        int haveCount = 0;
        ZZDP_UserItem userIteam = null;
        var itemList = UserinfoManager.Instance.HasItems;
        // Held count is 0 when the item is not in the user's list; e.g. holding 3 of 5 needed
        // shows "3/5".
        userIteam = itemList.Count == 0 ? null : itemList.Find(x => x.ItemId == materialData.ItemId);
        if (userIteam != null)
        {
            haveCount = userIteam.ItemCnt;
        }

        // 所持数/必要数の表示
        requireCountLabel.text = string.Format("{0}/{1}",haveCount ,materialData.ItemCnt);

        // appic等のsprite画像設定
        itemIcon.atlas = AtlasManagerForNGUI.Instance.GetItemIcon(materialData.ItemId.ToString());
        itemIcon.spriteName = materialData.ItemId.ToString();
        ProjectCUtil.SetSpriteSizeByMakePixelPerfact(itemIcon,70);

        frameSprite.gameObject.SetActive(true);
        // フレーム画像設定
        ZZData_Item targetItem = ZZDataContainer.Instance.itemList.Find(x => x.ItemId == materialData.ItemId);
        if (targetItem != null)
        {
            frameSprite.spriteName = ProjectCUtil.GetMaterialItemFrameNameByRareGrade(targetItem.Grade);
            GetComponent<UIButton>().normalSprite = ProjectCUtil.GetMaterialItemFrameNameByRareGrade(targetItem.Grade);
        }
        // マスタに存在しない場合はレア度1の枠画像をセット
        else
        {
            // Items missing from the master table get the rarity-1 frame.
            frameSprite.spriteName = ProjectCUtil.GetMaterialItemFrameNameByRareGrade(1);
            GetComponent<UIButton>().normalSprite = ProjectCUtil.GetMaterialItemFrameNameByRareGrade(1);
        }

        frameSprite.MakePixelPerfect();
        frameSprite.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
        // 枠幅の大きさをプロパティで100にしておく場合は、何かの値を代入しなければならない
        frameSprite.width = 100;

        // 全てのデータが揃っている場合＞＞
        if (haveCount >= materialData.ItemCnt)
        {
            // タイトルはホワイトにして、赤マークを消去する
            requireCountLabel.color = UnityEngine.Color.white;
            redMark.SetActive(false);
        }
        // 素材が揃っていない場合＞＞
        else
        {
            // 素材が不足している場合、文字を赤色にして、なにか赤の色の印を見せる
            requireCountLabel.color = UnityEngine.Color.red;

            redMark.SetActive(true);
        }
    }

    public bool IsHasMaterialItem()
    {
        // Ownership is read back from the red mark set in init instead of being stored separately.
        return !redMark.activeSelf;
    }

    /// <summary>
    /// タッチした場合には、進化の素材の説明文を見せる
    /// </summary>
       void OnClick()
       {
        if (itemData == null)
        {
            return;
        }

        // タップしたときのsE
        SoundManager.Instance.PlayEffect("UI/btn_click", false, 1f);
        parentPanel.OnShowMaterialInfo(string.Format("{0}",itemData.DpItemName));
       }
	#endregion
}
