// Stand-in for the game's scene files of the gacha and the shop (scenes 15, 19, 21) and the lobby's buttons to them.
using System;
using UnityEngine;

namespace Player
{
	public static partial class SceneTable
	{
		static partial void AddShopScenes()
		{
			Action lobby = builders[2];
			builders[2] = () =>
			{
				lobby();
				GameObject panel = GameObject.Find("LobbyMainPanel");
				Child(panel, "GachaButton", typeof(CommonBottomSceneMoveItem)).GetComponent<CommonBottomSceneMoveItem>().Sceneindex = Define.SceneIndex.GACHA_SHOP_SCENE;
				Child(panel, "ShopButton", typeof(CommonBottomSceneMoveItem)).GetComponent<CommonBottomSceneMoveItem>().Sceneindex = Define.SceneIndex.SHOP_SCENE;
			};
			builders[15] = () =>
			{
				Root("GachaMainPanel", typeof(GachaMainPanel));
				CommonWidget();
			};
			builders[19] = () =>
			{
				GameObject moonstones = Root("MoonStoneShopPanel", typeof(MoonStoneShopPanel));
				moonstones.SetActive(false);
				Root("ShopMainPanel", typeof(ShopMainPanel)).GetComponent<ShopMainPanel>().moonstonePanel = moonstones.GetComponent<MoonStoneShopPanel>();
				CommonWidget();
			};
			builders[21] = BuildGachaResult;
		}

		/// <summary>
		/// The draw's reveal: its animator enters the portal state on "start" and "next_gacha" (ending with the
		/// equipment shown), the card state on "card_get" (ending with the card shown); the buttons then go on.
		/// </summary>
		static void BuildGachaResult()
		{
			GameObject root = Root("GachaResultRoot", typeof(GachaResultRoot), typeof(Animator));
			GachaResultRoot result = root.GetComponent<GachaResultRoot>();
			Animator animator = result.animator = root.GetComponent<Animator>();
			Child(Child(root, "bigEffect", typeof(Renderer)), "effect");
			result.bigEffect = root.transform.FindChild("bigEffect").gameObject;
			result.gacha10EquipItemList = Items<GachaResultEquipItem>(root, "equip", 10);
			Engine.AddAnimatorEvent(animator, "awake", 1f, "InvokeStart");
			foreach (string portal in new[] { "start", "next_gacha" })
			{
				Engine.AddAnimatorEvent(animator, portal, 0.2f, "OnGachaPotalRotateStart");
				Engine.AddAnimatorEvent(animator, portal, 1.5f, "OnGachaPotalRotateEnd");
				Engine.AddAnimatorEvent(animator, portal, 1.7f, "OnGachaGlassBreak1");
				Engine.AddAnimatorEvent(animator, portal, 1.9f, "OnGachaGlassBreak2");
				Engine.AddAnimatorEvent(animator, portal, 2.2f, "OnSettingEquipItem");
			}
			Engine.AddAnimatorEvent(animator, "card_get", 0.3f, "OnGachaCharacterShowEffect");
			Engine.AddAnimatorEvent(animator, "card_get", 0.8f, "OnGachaCharacterText");
			Engine.AddAnimatorEvent(animator, "card_get", 1f, "OnGachaCharacterGet");
			Engine.AddAnimatorEvent(animator, "card_get", 1.5f, "OnShowCharacterInfo");
			animator.Play("awake");
		}
	}
}
