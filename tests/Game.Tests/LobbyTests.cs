using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>J5, J9, J10, J12, J32-J34, J41, J46, J60-J65: the lobby, its dialogs, the Etc screen and the services behind them.</summary>
	public class LobbyTests
	{
		/// <summary>A user past the tutorial, from the title to the lobby.</summary>
		static GameSession Lobby(string name)
		{
			return new GameSession().Register(name).Do("call UserinfoManager.SetTutorialStep 4", "call EntranceMainPanel.OnClickStartButton", "wait 0.5",
				"call WebViewUI.OnClose", "wait 10");
		}

		static T Dialog<T>() where T : DialogBase { return (T)Engine.LiveComponents(typeof(T)).Last(); }

		/// <summary>Publishes the user's transfer code on the Etc screen, then goes back to the lobby.</summary>
		static string PublishCode(GameSession game)
		{
			game.Do("call CommonBottomSceneMoveItem@EtcButton.OnClick", "wait 1", "call EtcMainPanel.OnClickDataContinue", "wait 0.5",
				"call EtcDataContinuePanel.OnClickContinueCodeGenerate", "call UserDataContinueCodeGenerateDlg.OnClickCodeGenerate", "wait 1");
			string code = Dialog<UserDataContinueCodeGenerateDlg>().codeLabel.text;
			Singleton<DialogManager>.Instance.CloseAll(false);
			game.Do("call SceneManager.LoadScene MAIN_LOBBY_SCENE", "wait 2");
			return code;
		}

		/// <summary>A new device takes the account of the code over at the title and goes to the lobby.</summary>
		static GameSession Continue(string code)
		{
			return new GameSession().ToTitle().Do("call RegistAccountDlg.OnClickUserDataContine", "set UserDataContinueInputDlg.inputPassword.value " + code,
				"call UserDataContinueInputDlg.OnClickSendCode", "wait 1", "call UserDataContinueConfirmDlg.OnClickConfirm", "wait 1")
				.Answer("DefaultOk", "ok").Do("wait 3", "call EntranceMainPanel.OnClickStartButton", "wait 0.5", "call WebViewUI.OnClose", "wait 10");
		}

		/// <summary>The result screen's invitation to a supporter, as after a battle with that user's card.</summary>
		static void Invite(GameSession game, int uid)
		{
			ZZDP_Supporter supporter = Singleton<UserinfoManager>.Instance.SupporterList.Find(s => s.SupporterId == uid);
			Singleton<DialogManager>.Instance.AddDialog("FriendInviteDlg").GetComponent<FriendInviteDlg>().InitFriendInviteDlg(supporter);
			game.Do("call FriendInviteDlg.OnClickYes", "wait 1");
		}

		/// <summary>Opens the friend box on a tab (FriendList, FriendRequest, FriendApproval): the uids of its rows.</summary>
		static int[] FriendTab(GameSession game, string tab)
		{
			Singleton<DialogManager>.Instance.CloseAll(false);
			game.Do("wait 0.5", "call LobbyMainPanel.OnFriendButtonClick", "wait 1", "call FriendDlg.On" + tab + "TabClick", "wait 1");
			return FriendRows().Select(r => r.GetData().FriendUid).ToArray();
		}

		static FriendDlgItem[] FriendRows() { return Engine.LiveComponents(typeof(FriendDlgItem)).Cast<FriendDlgItem>().ToArray(); }

		/// <summary>Taps the row of that user and answers the confirmation.</summary>
		static void FriendAction(GameSession game, int uid, string dialog, string answer)
		{
			FriendRows().First(r => r.GetData().FriendUid == uid).OnActionButtonClick();
			game.Answer(dialog, answer).Do("wait 1");
		}

		[Fact]
		public void J32_FriendRequestsBetweenTwoUsersChangeBothUsersLists()
		{
			GameServer.User gina, hugo;
			string ginaCode, hugoCode;
			using (GameSession game = Lobby("Gina"))
			{
				gina = game.ServerUser;
				ginaCode = PublishCode(game);
			}
			using (GameSession game = Lobby("Hugo"))
			{
				hugo = game.ServerUser;
				Invite(game, gina.Uid);
				Invite(game, gina.Uid);
				game.AssertSaw("[dialog] DefaultOk: フレンド申請をしました", "[dialog] DefaultOk: 既にフレンド申請をしたユーザーです");
				Assert.Equal(new[] { gina.Uid }, FriendTab(game, "FriendRequest"));
				Assert.Equal(new[] { hugo.Uid }, gina.FriendRequestsReceived);
				FriendAction(game, gina.Uid, "DefaultYesNo", "yes");
				Assert.Empty(FriendTab(game, "FriendRequest"));
				Assert.Empty(gina.FriendRequestsReceived);
				Invite(game, gina.Uid);
				hugoCode = PublishCode(game);
			}
			using (GameSession game = Continue(ginaCode))
			{
				Assert.True(game.Find<LobbyMainPanel>().friendNew.activeSelf);
				Assert.Equal(new[] { hugo.Uid }, FriendTab(game, "FriendApproval"));
				FriendAction(game, hugo.Uid, "FriendApprovalDlg", "reject");
				Assert.Empty(FriendTab(game, "FriendApproval"));
				Assert.Empty(hugo.FriendRequestsSent);
				Invite(game, hugo.Uid);
			}
			using (GameSession game = Continue(hugoCode))
			{
				Assert.Equal(new[] { gina.Uid }, FriendTab(game, "FriendApproval"));
				// Hugo's one friend, a supporter, is all he may have for now.
				GameSession.Server.MaxFriends = 1;
				try { FriendAction(game, gina.Uid, "FriendApprovalDlg", "approval"); }
				finally { GameSession.Server.MaxFriends = 30; }
				game.AssertSaw("[dialog] DefaultOk: これ以上フレンド登録はできません");
				FriendAction(game, gina.Uid, "FriendApprovalDlg", "approval");
				Assert.Contains(gina.Uid, FriendTab(game, "FriendList"));
				Assert.Contains(hugo.Uid, gina.Friends);
				Assert.True(Singleton<UserinfoManager>.Instance.SupporterList.Find(s => s.SupporterId == gina.Uid).IsFriend);
				FriendAction(game, gina.Uid, "DefaultYesNo", "yes");
				Assert.DoesNotContain(gina.Uid, FriendTab(game, "FriendList"));
				Assert.DoesNotContain(hugo.Uid, gina.Friends);
			}
		}

		[Fact]
		public void J9_TheLobbyShowsTheLoginBonusOfTheFirstDayAndOfANewDay()
		{
			using (GameSession game = Lobby("Erin"))
			{
				game.AssertSaw("[dialog] LoginBonusDlg");
				Assert.Equal(7, Dialog<LoginBonusDlg>().gridList.Sum(g => g.transform.childCount));
				game.Do("wait 2", "call LoginBonusDlg.OnClickClose", "show");
				game.AssertSaw("[dialog] CommonRewardDlg", "ログインボーナスで\\nゴールドを手に入れました");

				// The next day, back in the lobby after a while away.
				game.ServerUser.LastLoginDay = DateTime.Today.AddDays(-1);
				game.Do("set UserinfoManager.loginTimeStamp " + DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd"), "pause 301",
					"call SceneManager.LoadScene MAIN_LOBBY_SCENE", "wait 2");
				game.AssertSaw("/api/user/CheckDailyLogin -> 200");
				Assert.Equal(2, game.Lines.Count(l => l == "[dialog] LoginBonusDlg"));
				Transform days = Dialog<LoginBonusDlg>().gridList[0].transform;
				Assert.Equal(new[] { true, true, false }, Enumerable.Range(0, 3).Select(i => days.GetChild(i).GetComponent<LoginBonusItem>().getMark.activeSelf));
				Assert.Contains(game.ServerUser.Gifts, g => g.giftMsg == "Login bonus day 2");
			}
		}

		[Fact]
		public void J10_J12_TheLobbyShowsBadgesAndBannersAndItsButtonsOpenWhatTheyName()
		{
			using (GameSession game = Lobby("Finn"))
			{
				LobbyMainPanel lobby = game.Find<LobbyMainPanel>();
				Assert.True(lobby.giftNew.activeSelf);
				Assert.False(lobby.friendNew.activeSelf);
				MainLobbyBannerItem[] banners = Engine.LiveComponents(typeof(MainLobbyBannerItem)).Cast<MainLobbyBannerItem>().ToArray();
				Assert.Equal(3, banners.Length);
				Assert.All(banners, b => Assert.NotNull(b.bannerTexture.mainTexture));

				banners[0].SendMessage("OnClick");
				game.AssertSaw("[webview] load " + GameSession.Server.BaseUrl + "/notice.html");
				game.Do("call WebViewUI.OnClose");
				banners[1].SendMessage("OnClick");
				game.Do("wait 1");
				game.AssertSaw("/api/event/GetEventExchangeShopInfo -> 200", "[dialog] EventExchangeShopDlg");

				Singleton<DialogManager>.Instance.CloseAll(false);
				game.Do("wait 0.5", "call LobbyMainPanel.OnNotifyButtonClick");
				Assert.False(lobby.notifyNew.activeSelf);
				game.AssertSaw("[webview] load " + Singleton<GlobalDataManager>.Instance.noticeUrl);
				game.Do("call WebViewUI.OnClose", "wait 1", "call LobbyMainPanel.OnBackButtonClickForAndroid");
				game.AssertSaw("[dialog] DefaultYesNo: ゲームを終了しますか？");
				game.Answer("DefaultYesNo", "yes");
				Assert.True(Engine.QuitRequested);
			}
		}

		[Fact]
		public void J64_ANewUsersFirstLobbyTalksThenMasksAllButTheQuestButton()
		{
			using (GameSession game = new GameSession().Register("Dave"))
			{
				game.Do("call EntranceMainPanel.OnClickStartButton", "wait 0.5", "call WebViewUI.OnClose");
				while (!GameSession.OpenDialog("NpcMessageDlg")) game.Do("wait 0.25");
				game.AssertSaw("[scene] 2 MainScene", "[dialog] InvisibleDlg");
				Assert.Equal(2, Singleton<UserinfoManager>.Instance.GetTutorialStep());
				NpcController npc = Dialog<NpcMessageDlg>().npc;
				npc.SendMessage("OnClick");
				game.Do("show");
				game.AssertSaw("Welcome! I will be your guide.");
				npc.SendMessage("OnClick");
				game.Do("wait 1");
				npc.SendMessage("OnClick");
				npc.SendMessage("OnClick");
				game.Do("wait 0.5");
				Assert.False(GameSession.OpenDialog("NpcMessageDlg"));

				LobbyMainPanel lobby = game.Find<LobbyMainPanel>();
				UIButton quest = GameObject.Find("QuestButton").GetComponent<UIButton>();
				Assert.True(quest.collider2D.enabled);
				Assert.False(lobby.lobbyBannerGrid.GetComponent<UIButton>().collider2D.enabled);
				Assert.NotEqual(Color.white, lobby.giftNew.GetComponent<UISprite>().color);
				Assert.True(Singleton<TutorialManager>.Instance.IsTutorialMode());

				game.Do("call UIButton@QuestButton.OnClick", "call QuestButton.OnClick", "wait 2");
				Assert.False(Singleton<TutorialManager>.Instance.IsTutorialMode());
				game.AssertSaw("[log] tutorial end", "[scene] 3 QuestMainScene");
			}
		}

		[Fact]
		public void J5_ACodePublishedOnOneDeviceMovesTheAccountToAnother()
		{
			string code;
			int uid;
			using (GameSession first = Lobby("Carol"))
			{
				uid = first.ServerUser.Uid;
				first.Do("call CommonBottomSceneMoveItem@EtcButton.OnClick", "wait 1", "call EtcMainPanel.OnClickDataContinue", "wait 0.5",
					"call EtcDataContinuePanel.OnClickContinueCodeGenerate", "call UserDataContinueCodeGenerateDlg.OnClickCodeGenerate", "wait 1",
					"call UserDataContinueCodeGenerateDlg.OnClickCopy");
				first.AssertSaw("[scene] 18 EtcScene", "/api/user/PublishUserCode -> 200");
				code = UniClipboard.value;
				Assert.Equal(12, code.Length);
				Assert.Equal(code, Dialog<UserDataContinueCodeGenerateDlg>().codeLabel.text);
			}
			using (GameSession second = new GameSession().ToTitle())
			{
				second.Do("call RegistAccountDlg.OnClickUserDataContine", "set UserDataContinueInputDlg.inputPassword.value 12345", "call UserDataContinueInputDlg.OnClickSendCode");
				Assert.False(second.Saw("GetUidByUniqueCode"));
				second.Do("set UserDataContinueInputDlg.inputPassword.value ZZZZZZZZZZZZ", "call UserDataContinueInputDlg.OnClickSendCode", "wait 1");
				second.AssertSaw("/api/user/GetUidByUniqueCode -> 200");
				Assert.Equal(2, second.Lines.Count(l => l.Contains("[dialog] DefaultOk: 正しい引き継ぎのパスワードを入力してください")));

				second.Do("set UserDataContinueInputDlg.inputPassword.value " + code, "call UserDataContinueInputDlg.OnClickSendCode", "wait 1");
				Assert.Equal("Carol / Lv.1", Dialog<UserDataContinueConfirmDlg>().userLabel.text);
				second.Do("call UserDataContinueConfirmDlg.OnClickConfirm", "wait 1");
				second.AssertSaw("/api/user/ChangeUserDevice -> 200", "[dialog] DefaultOk: データ引き継ぎが成功しました");
				second.Answer("DefaultOk", "ok").Do("wait 3");
				Assert.Equal(uid, second.ServerUser.Uid);
				second.Do("call EntranceMainPanel.OnClickStartButton", "wait 0.5", "call WebViewUI.OnClose", "wait 10");
				second.AssertSaw("[scene] 2 MainScene");
				Assert.Equal("Carol", Singleton<UserinfoManager>.Instance.NickName);
			}
		}
	}
}
