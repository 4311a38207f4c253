/*
 * Plays the evolution result screen using the pre-evolution deck and the server response that the
 * evolution screen left in GlobalDataManager. Start hides the animated objects, materials and
 * stats, then loads both character images from an asset bundle. When loading finishes, the before
 * image and the spent materials are shown. OnResultCardSwap switches to the evolved image, fills
 * before and after stats, tweens the gain fields up from zero while Update writes them to labels,
 * lays out the grade stars and writes the evolved data into the user's card list. A touch
 * afterwards reloads the evolution screen.
 */
using UnityEngine;
using Holoville.HOTween;
using System.Collections.Generic;
using ZZDefinition;

public class CardEvolutionResultMainPanel : MonoBehaviour
{
    #region member
    public UITexture characterTexture;

    // キャラクター枠　
    public UITexture characterFrameTexture;
    public UISprite characterFrameSprite;

    public GameObject[] animationTargetObjectList;
    public GameObject[] materialItemList;
    private ZZDP_UserDeck resultDeck;

    public GameObject resultStatusRoot;
    /// <summary>
    /// Evolved-card image from the bundle; stays null if the load returned nothing, in which case
    /// OnResultCardSwap only enables touch.
    /// </summary>
    private Texture resultCardTexture;


    // 最大レベル
    public UILabel maxLvLabel;
    // カードのbeforeAtk
    public UILabel beforeAtkLabel;
    public UILabel beforeHpLabel;
    // カードのbeforeクリティカル
    public UILabel beforeCriticalLabel;
    // card	afterAtk
    public UILabel afterAtkLabel;
    // card	afteHp
    public UILabel afterHpLabel;
    //card	afterクリティカル
    public UILabel afterCritcalLabel;



    public UILabel plusAtkLabel;
    public UILabel plusHpLabel;
    public UILabel plusCritcalLabel;

    /// <summary>
    /// Public so HOTween can tween them by property name string; renaming them breaks those tweens,
    /// and Update formats them into the plus labels every frame.
    /// </summary>
    public int plusAtkForAni;
    public int plusHpForAni;
    public float plusCriticalForAni;

    public RareGradeObject rareOb;
    public Transform emptyStarTrm;

    public GameObject TouchObject;

    #endregion

    #region method
    private void Start()
    {
        // BGMストップ
        SoundManager.Instance.StopBGM();

        // タッチぶつを切っておく
        TouchObject.SetActive(false);

        // 進化のターゲットキャラクターを隠しておく
        foreach (GameObject go in animationTargetObjectList)
        {
            go.SetActive(false);
        }

        //進化の純粋オブジェクトのカードは隠しておく
        foreach (GameObject go in materialItemList)
        {
            go.SetActive(false);
        }

        // Stats stay hidden until OnResultCardSwap reveals them.
        resultStatusRoot.SetActive(false);

        InvokeStart();
    }

    private void InvokeStart()
    {
        // 画像ロード
        List<string> bundlePathList = new List<string>();
        // The load callback looks textures up by bare Cha_Img, so the bundle's result keys must
        // match that form, not the full path.
        bundlePathList.Add("Assets/ABResource/_Resources/AB/Texture/CharacterImage/" + GlobalDataManager.Instance.EvolutionTargetDeck.Card.Cha_Img + ".png");
        ZZData_UserDeck d = GlobalDataManager.Instance.EvolutionResult.evolutionResultCharacter;
        // Rebuilds the evolved deck, resolving its four equipment slots through the user's
        // equipment.
        resultDeck = new ZZDP_UserDeck(d,
                                      UserinfoManager.Instance.GetUserEquip(d.userEquipIndex1),
                                      UserinfoManager.Instance.GetUserEquip(d.userEquipIndex2),
                                      UserinfoManager.Instance.GetUserEquip(d.userEquipIndex3),
                                      UserinfoManager.Instance.GetUserEquip(d.userEquipIndex4));
        bundlePathList.Add("Assets/ABResource/_Resources/AB/Texture/CharacterImage/" + resultDeck.Card.Cha_Img + ".png");
        AssetBundleManager.LoadSingleAssetbundle(bundlePathList, (dicObj, error) =>
        {

            // 演出を表示する
            foreach (GameObject go in animationTargetObjectList)
            {
                go.SetActive(true);
            }

            // An empty result leaves both textures unset and resultCardTexture null.
            if (dicObj.Count > 0)
            {
                Texture cardTexture = dicObj[GlobalDataManager.Instance.EvolutionTargetDeck.Card.Cha_Img] as Texture;
                characterTexture.mainTexture = cardTexture as Texture;
                characterTexture.width = 500;
                // キャラクター枠の設定 
                if (characterFrameTexture != null)
                {
                }
                if (characterFrameSprite != null)
                {
                    characterFrameSprite.spriteName = ProjectCUtil.GetCharacterFrameNameByElement(resultDeck.Card.Cha_ElementType);
                }

                resultCardTexture = dicObj[resultDeck.Card.Cha_Img] as Texture;
            }

            // Runs whether or not the load produced textures.
            StartAnimation();
        });
    }

    /// <summary>
    /// Rebuilds the conditions of the stage just reached (previous count + 1) to show which
    /// materials were spent.
    /// </summary>
    private void StartAnimation()
    {
        //　進化の基礎情報の消費
        ZZDP_CharacterEvolution data = new ZZDP_CharacterEvolution(GlobalDataManager.Instance.EvolutionTargetDeck.Card.Cha_Base_Grade,
                                                                    GlobalDataManager.Instance.EvolutionTargetDeck.Card.Cha_ElementType,
                                                                    GlobalDataManager.Instance.EvolutionTargetDeck.Card.CurrentEvolutionCnt + 1);
        int count = 0;
        foreach (EvolutionConditionItem material in data.ConItemList)
        {
            // Unused conditions are skipped without advancing count, so shown items fill the first
            // slots in order.
            if (material.ItemId == 0)
            {
                continue;
            }

            materialItemList[count].SetActive(true);

            UISprite itemSpr = materialItemList[count].transform.FindChild("item_0").GetComponent<UISprite>();
            UISprite itemFrame = itemSpr.transform.FindChild("frame").GetComponent<UISprite>();

            itemSpr.atlas = AtlasManagerForNGUI.Instance.GetItemIcon(material.ItemId.ToString());
            itemSpr.spriteName = material.ItemId.ToString();
            ProjectCUtil.SetSpriteSizeByMakePixelPerfact(itemSpr, 70);

            ZZData_Item targetItem = ZZDataContainer.Instance.itemList.Find(x => x.ItemId == material.ItemId);
            // targetItem is read without a check, so each material must exist in the master item
            // table.
            itemFrame.spriteName = ProjectCUtil.GetMaterialItemFrameNameByRareGrade(targetItem.Grade);

            count++;
        }

        // 演出を表示する
        foreach (GameObject go in animationTargetObjectList)
        {
            go.SetActive(true);
        }
    }

    public void OnResultCardSwap()
    {
        if (resultCardTexture == null)
        {
            // Without the evolved texture, only touch is enabled so the player can leave the
            // screen.
            TouchObject.SetActive(true);
            return;
        }
        resultStatusRoot.SetActive(true);
        SoundManager.Instance.PlayEffect("UI/ui_gradeup", false, 1f);

        characterTexture.mainTexture = resultCardTexture;

        ZZDP_UserDeck resultProfile = new ZZDP_UserDeck(GlobalDataManager.Instance.EvolutionResult.evolutionResultCharacter);

        beforeAtkLabel.text = string.Format("{0:N0}", GlobalDataManager.Instance.EvolutionTargetDeck.Card.Cha_Attack);
        beforeHpLabel.text = string.Format("{0:N0}", GlobalDataManager.Instance.EvolutionTargetDeck.Card.Cha_Hp);
        beforeCriticalLabel.text = string.Format("{0:N1}", GlobalDataManager.Instance.EvolutionTargetDeck.Card.Cha_Critical);
        afterAtkLabel.text = string.Format("{0:N0}", resultProfile.Card.Cha_Attack);
        afterHpLabel.text = string.Format("{0:N0}", resultProfile.Card.Cha_Hp);
        afterCritcalLabel.text = string.Format("{0:N1}", resultProfile.Card.Cha_Critical);
        // キャラレベル関連設定
        maxLvLabel.text = resultProfile.Card.MaxLevel.ToString();


        // Each gain tweens from 0 to the difference over 2 seconds linearly, e.g. attack 1200 to
        // 1350 counts up to 150.
        if (resultProfile.Card.Cha_Attack - GlobalDataManager.Instance.EvolutionTargetDeck.Card.Cha_Attack > 0)
        {
            plusAtkForAni = 0;
            HOTween.To(this, 2f, new TweenParms().Prop("plusAtkForAni", resultProfile.Card.Cha_Attack - GlobalDataManager.Instance.EvolutionTargetDeck.Card.Cha_Attack).Ease(EaseType.Linear));
        }
        else
        {
            plusAtkLabel.text = string.Empty;
        }


        if (resultProfile.Card.Cha_Hp - GlobalDataManager.Instance.EvolutionTargetDeck.Card.Cha_Hp > 0)
        {
            plusHpForAni = 0;
            HOTween.To(this, 2f, new TweenParms().Prop("plusHpForAni", resultProfile.Card.Cha_Hp - GlobalDataManager.Instance.EvolutionTargetDeck.Card.Cha_Hp).Ease(EaseType.Linear));
        }
        else
        {
            plusHpLabel.text = string.Empty;
        }

        if (resultProfile.Card.Cha_Critical - GlobalDataManager.Instance.EvolutionTargetDeck.Card.Cha_Critical > 0)
        {
            plusCriticalForAni = 0;
            // Critical gains are shown with one decimal place, unlike attack and HP.
            plusCritcalLabel.text = "(+0)";
            HOTween.To(this, 2f, new TweenParms().Prop("plusCriticalForAni", resultProfile.Card.Cha_Critical - GlobalDataManager.Instance.EvolutionTargetDeck.Card.Cha_Critical).Ease(EaseType.Linear));
        }
        else
        {
            plusHpLabel.text = string.Empty;
        }

        // Animates the grade from one below the new grade up to the new grade.
        rareOb.InitGradeAnimation(resultProfile.Card.Cha_Grade, resultProfile.Card.Cha_Grade - 1);

        for (int i = 0; i < emptyStarTrm.childCount; i++)
        {
            emptyStarTrm.GetChild(i).gameObject.SetActive(false);
        }
        // Uses the same star-count rule as the evolution screen: base grade plus max evolution
        // count.
        for (int i = 0; i < resultProfile.Card.Cha_Base_Grade + resultProfile.Card.MaxEvolutionCnt; i++)
        {
            emptyStarTrm.GetChild(i).gameObject.SetActive(true);
        }

        // Centers the stars by shifting left by half the row width, e.g. cell width 40 with 5
        // stars gives x = -100; the empty-star row copies this position so both rows line up.
        rareOb.transform.localPosition = new Vector3(-1 * (int)rareOb.GetCellWidth() * (resultProfile.Card.Cha_Base_Grade
                   + resultProfile.Card.MaxEvolutionCnt) * 0.5f, rareOb.transform.localPosition.y, rareOb.transform.localPosition.z);
        emptyStarTrm.localPosition = rareOb.transform.localPosition;

        characterTexture.width = 500;
        // キャラクター枠の設定 
        if (characterFrameTexture != null)
        {
        }
        if (characterFrameSprite != null)
        {
            characterFrameSprite.spriteName = ProjectCUtil.GetCharacterFrameNameByElement(resultProfile.Card.Cha_ElementType);
        }

        // Writes the evolved data into the matching entry of the user's card list so other screens
        // see the new stats; deckData is used without a check, so a match is required.
        ZZDP_UserDeck deckData = UserinfoManager.Instance.HasCards.Find(x => GlobalDataManager.Instance.EvolutionResult.evolutionResultCharacter.userDeckIndex == x.UserDeckIndex);
        deckData.UpdateUserDeck(GlobalDataManager.Instance.EvolutionResult.evolutionResultCharacter);
        // Touch is enabled last, so the player can leave only after the stats have been filled.
        TouchObject.SetActive(true);
    }



    // Update is called once per frame
    private void Update()
    {
        // クリティカルは小数点第一位
        plusCritcalLabel.text = string.Format("(+{0:N1})", plusCriticalForAni);
        // Rewritten every frame so the labels follow the tweened values.
        plusAtkLabel.text = string.Format("(+{0:N0})", plusAtkForAni);
        plusHpLabel.text = string.Format("(+{0:N0})", plusHpForAni);
    }

    /// <summary>
    /// Reloads the evolution screen; its Start picks up and then clears the target still stored in
    /// GlobalDataManager.
    /// </summary>
    public void OnTouchClick()
    {
        // シーンイニシャライズ
        SceneManager.Instance.LoadScene(Define.SceneIndex.CARD_EVOLUTION_SCENE, true, 0.15f, 0f);
    }
    #endregion

}
