/*
 * Shows a card's stats before and after a build-up side by side, then loads the card's cut-in
 * texture from an asset bundle. Start shifts the nested panels' depths by the dialog's own depth
 * before base setup. InitCardBuildUpResultDlg fills the labels and the grade, and IconSetting
 * swaps in the texture when the load callback fires.
 */
using UnityEngine;

public class CardBuildUpResultDlg : DialogBase
{
	public UILabel preAtkLabel;
	public UILabel preHpLabel;
	public UILabel preCriticalLabel;
	public UILabel targetAtkLabel;
	public UILabel targetHpLabel;
	public UILabel targetCriticalLabel;
	public UILabel preLevelLabel;
	public UILabel targetLevelLabel;
	public UITexture cardImage;
	public RareGradeObject rareOb;
	public UIPanel [] panelList;

	Vector3 originalScale;

	public override void Start()
	{
		// Child panel depths act as offsets. With this panel at 50 and a child at 3, the child
		// ends at 53, so it stays layered above this dialog.
		int depth = GetComponent<UIPanel>().depth;

		foreach(UIPanel eachpanel in panelList)
		{
			eachpanel.depth += depth;
		}

		base.Start();
	}

	public override void OnMaskClicked()
	{
	}

	void InvokeStart()
	{
		base.Start();
	}

	public void InitCardBuildUpResultDlg(ZZDP_Character preCharecter, ZZDP_Character targetCharacter)
	{
		cardImage.gameObject.SetActive(false);

		preAtkLabel.text = string.Format("{0}", preCharecter.Cha_Attack);
		preHpLabel.text = string.Format("{0}", preCharecter.Cha_Hp);
		// N1 keeps one decimal place, so a critical value of 12.34 shows as 12.3.
		preCriticalLabel.text = string.Format("{0:N1}", preCharecter.Cha_Critical);
		preLevelLabel.text = "Lv" + preCharecter.Cha_Level;

		targetAtkLabel.text = string.Format("{0}", targetCharacter.Cha_Attack);
		targetHpLabel.text = string.Format("{0}", targetCharacter.Cha_Hp);
		targetCriticalLabel.text = string.Format("{0:N1}", targetCharacter.Cha_Critical);
		targetLevelLabel.text = "Lv" + targetCharacter.Cha_Level;
		rareOb.InitGrade(targetCharacter.Cha_Grade, true, 1f);

		IconSetting(targetCharacter.Cha_Img);
	}

	private void IconSetting(string imgName)
	{
		cardImage.gameObject.SetActive(true);
		var imgUrl = "Assets/ABResource/_Resources/AB/Texture/CharacterCutin/cutin_" + imgName + ".png";

		AssetBundleManager.LoadSingleAssetbundle(imgUrl, delegate(System.Collections.Generic.Dictionary<string, Object> dicObj, string error)
		{
			cardImage.gameObject.SetActive(true);

			foreach (string key in dicObj.Keys)
			{
				cardImage.mainTexture = dicObj[key] as Texture;
			}

			cardImage.MakePixelPerfect();
			cardImage.width = 637;
		});

	}
}
