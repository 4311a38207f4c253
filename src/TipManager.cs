/*
 * Chooses a loading tip image so that tips are shown about equally, keeping a show count per tip
 * in a CDS store under "tip_show_rate". Setting loads the counts or creates zeroed ones, padded up
 * to the global tip count; NextTip picks a tip, saves the raised count and loads the tip texture
 * from an asset bundle. Setting must run before NextTip, since it creates cds.
 */
using UnityEngine;
using System.Collections.Generic;

public class TipManager : MonoBehaviour {

	private const string prefix = "loading_tip_";

    public UITexture tipTexture;
    
	private CDS cds;

	private List<int> tipShowRateList = new List<int>();

    void Start()
    {
		Setting();
		NextTip();
    }

	
	public void	Setting() {
		tipShowRateList.Clear();
		cds = new CDS("tip_manager");
		
		if(cds.Load()) {
			cds.GetListTypeData("tip_show_rate", out tipShowRateList);

			// Tips added since the last save start at 0 shows.
			for(int i = tipShowRateList.Count; i < Singleton<GlobalDataManager>.Instance.loadingTipCount;i++)
				tipShowRateList.Add(0);
			
		}else {
			for(int i = 0; i < Singleton<GlobalDataManager>.Instance.loadingTipCount; i++) {
				tipShowRateList.Add(0);
			}
			
			cds.AddData("tip_show_rate", tipShowRateList);
			cds.Save();
		}
		
	}
	
	void NextTip() {

		if(tipShowRateList.Count == 0)
			return;

		bool sameRange = true;

		int min = 10000;
		int max = 0;

		foreach(int rate in tipShowRateList) {
			if(rate < min)
				min = rate;
			
			if(rate > max)
				max = rate;
		}

		// When counts differ by more than 10, the least-shown tip, first on ties, is picked
		// instead of a random one; e.g. counts 3, 15, 4 pick index 0.
		if(max - min > 10)
			sameRange = false;

		int pickIndex = 0;

		if(sameRange) {
			pickIndex = Random.Range(0, tipShowRateList.Count);

		}else {
			int minRate = 1000;

			for(int i = 0; i < tipShowRateList.Count; i++) {
				if(tipShowRateList[i] < minRate) {
					minRate = tipShowRateList[i];
					pickIndex = i;
				}
			}
		}
			
		tipShowRateList[pickIndex]++;
		
		cds.AddData("tip_show_rate", tipShowRateList);
		
		cds.Save();

        // Tip files are numbered from 1, so index 0 loads loading_tip_1.png.
        string tipPath =  "Assets/ABResource/_Resources/AB/Texture/Tip/" + prefix + (pickIndex + 1) + ".png";

		AssetBundleManager.LoadSingleAssetbundle(tipPath, (dicObj, error) =>
		                                         {
			if(dicObj.Count > 0)
			{
				// The load error argument is not checked; an empty result leaves the current
				// texture in place.
				tipTexture.mainTexture = dicObj[prefix + (pickIndex + 1)] as Texture;
				tipTexture.MakePixelPerfect();
			}
		});
    }
	
	public void OnClickTip() {
		NextTip();
	}
}
