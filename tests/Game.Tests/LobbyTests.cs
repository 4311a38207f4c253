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
			// Unlike GameSession.ToLobby, it sets tutorial step 4 before pressing start, so the
			// lobby opens without the tutorial's talk and masks.
			return new GameSession().Register(name).Do("call UserinfoManager.SetTutorialStep 4", "call EntranceMainPanel.OnClickStartButton", "wait 0.5",
				"call WebViewUI.OnClose", "wait 10");
		}

		/// <summary>
		/// Takes the last live component of that type the engine lists; LINQ's Last throws if none
		/// is open, which fails the test at the missing dialog.
		/// </summary>
		static T Dialog<T>() where T : DialogBase { return (T)Engine.LiveComponents(typeof(T)).Last(); }

		/// <summary>Publishes the user's transfer code on the Etc screen, then goes back to the lobby.</summary>
		static string PublishCode(GameSession game)
		{
			// Goes Etc tab, data continue, code generation, then generate; the final wait lets the
			// publish reply fill the label that is read next.
			game.Do("call CommonBottomSceneMoveItem@EtcButton.OnClick", "wait 1", "call EtcMainPanel.OnClickDataContinue", "wait 0.5",
				"call EtcDataContinuePanel.OnClickContinueCodeGenerate", "call UserDataContinueCodeGenerateDlg.OnClickCodeGenerate", "wait 1");
			string code = Dialog<UserDataContinueCodeGenerateDlg>().codeLabel.text;
			// Closing every dialog first lets the scene load start with nothing left open over the
			// lobby.
			Singleton<DialogManager>.Instance.CloseAll(false);
			// Loading the lobby directly leaves the session where Lobby left it, so callers can go
			// on with lobby commands.
			game.Do("call SceneManager.LoadScene MAIN_LOBBY_SCENE", "wait 2");
			return code;
		}

		/// <summary>A new device takes the account of the code over at the title and goes to the lobby.</summary>
		static GameSession Continue(string code)
		{
			// Each GameSession gets a new temp data folder, so this acts as a device without the
			// account; the success dialog after the confirmation must be answered before the
			// title's start button, then the same notice-and-load path as Lobby leads to the
			// lobby.
			return new GameSession().ToTitle().Do("call RegistAccountDlg.OnClickUserDataContine", "set UserDataContinueInputDlg.inputPassword.value " + code,
				"call UserDataContinueInputDlg.OnClickSendCode", "wait 1", "call UserDataContinueConfirmDlg.OnClickConfirm", "wait 1")
				.Answer("DefaultOk", "ok").Do("wait 3", "call EntranceMainPanel.OnClickStartButton", "wait 0.5", "call WebViewUI.OnClose", "wait 10");
		}

		/// <summary>The result screen's invitation to a supporter, as after a battle with that user's card.</summary>
		static void Invite(GameSession game, int uid)
		{
			// The uid has to be in the session user's supporter list; the dialog is then built
			// from that entry, as the result screen would build it.
			ZZDP_Supporter supporter = Singleton<UserinfoManager>.Instance.SupporterList.Find(s => s.SupporterId == uid);
			// The dialog is added by name and fetched from the added object, so the test does not
			// depend on a battle having run.
			FriendInviteDlg dlg = Singleton<DialogManager>.Instance.AddDialog("FriendInviteDlg").GetComponent<FriendInviteDlg>();
			dlg.InitFriendInviteDlg(supporter);
			// The invited users here are new ones, at level 1.
			Assert.Equal("1", dlg.userLevel.text);
			// The wait lets the reply's dialog appear, which callers then look for in Lines.
			game.Do("call FriendInviteDlg.OnClickYes", "wait 1");
		}

		/// <summary>Opens the friend box on a tab (FriendList, FriendRequest, FriendApproval): the uids of its rows.</summary>
		static int[] FriendTab(GameSession game, string tab)
		{
			// Open dialogs are closed first so the friend button on the lobby can be reached.
			Singleton<DialogManager>.Instance.CloseAll(false);
			game.Do("wait 0.5", "call LobbyMainPanel.OnFriendButtonClick", "wait 1", "call FriendDlg.On" + tab + "TabClick", "wait 1");
			// Only rows live after the one-second wait are read, so an empty array means the tab
			// loaded with no entries.
			return FriendRows().Select(r => r.GetData().FriendUid).ToArray();
		}

		static FriendDlgItem[] FriendRows() { return Engine.LiveComponents(typeof(FriendDlgItem)).Cast<FriendDlgItem>().ToArray(); }

		/// <summary>Taps the row of that user and answers the confirmation.</summary>
		static void FriendAction(GameSession game, int uid, string dialog, string answer)
		{
			// First throws when no row has that uid. The row's button opens the confirmation named
			// by dialog, and Answer sends the button name to the newest dialog of that name and
			// closes it.
			FriendRows().First(r => r.GetData().FriendUid == uid).OnActionButtonClick();
			game.Answer(dialog, answer).Do("wait 1");
		}

		/// <summary>
		/// The first user registers and publishes a code; the second invites her twice, cancels the
		/// request, invites again and publishes his own code. Later sessions take each account over
		/// by its code: the first user rejects, then invites back; the second user first hits the
		/// friend limit, then approves, then removes her. Server lists are checked on the captured
		/// User objects after each step.
		/// </summary>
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
				// The first invite and the repeated invite each show their own message.
				game.AssertSaw("[dialog] DefaultOk: フレンド申請をしました", "[dialog] DefaultOk: 既にフレンド申請をしたユーザーです");
				Assert.Equal(new[] { gina.Uid }, FriendTab(game, "FriendRequest"));
				Assert.Equal(new[] { hugo.Uid }, gina.FriendRequestsReceived);
				// On the request tab the row's action withdraws the request, confirmed with yes;
				// the server's received list empties with it.
				FriendAction(game, gina.Uid, "DefaultYesNo", "yes");
				Assert.Empty(FriendTab(game, "FriendRequest"));
				Assert.Empty(gina.FriendRequestsReceived);
				// A third invite leaves a pending request for the next session to find.
				Invite(game, gina.Uid);
				hugoCode = PublishCode(game);
			}
			using (GameSession game = Continue(ginaCode))
			{
				// The lobby's friend badge is lit by the pending request before the box is opened.
				Assert.True(game.Find<LobbyMainPanel>().friendNew.activeSelf);
				Assert.Equal(new[] { hugo.Uid }, FriendTab(game, "FriendApproval"));
				// Rejecting removes the request from both sides, so the sender's sent list is
				// empty.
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
				// With the limit restored, the same approval now succeeds.
				FriendAction(game, gina.Uid, "FriendApprovalDlg", "approval");
				Assert.Contains(gina.Uid, FriendTab(game, "FriendList"));
				Assert.Contains(hugo.Uid, gina.Friends);
				// The client's supporter entry for the new friend is marked as a friend as well.
				Assert.True(Singleton<UserinfoManager>.Instance.SupporterList.Find(s => s.SupporterId == gina.Uid).IsFriend);
				// On the friend list the row's action removes the friend, confirmed with yes, and
				// both sides lose each other.
				FriendAction(game, gina.Uid, "DefaultYesNo", "yes");
				Assert.DoesNotContain(gina.Uid, FriendTab(game, "FriendList"));
				Assert.DoesNotContain(hugo.Uid, gina.Friends);
			}
		}

		/// <summary>
		/// A new user starts with three gifts; one is opened alone and the other two with
		/// receive-all, and each time the server's balances and the client's copies must agree.
		/// </summary>
		[Fact]
		public void J33_OpeningGiftsOneOrAllCreditsThemOnBothSides()
		{
			using (GameSession game = Lobby("Ivy"))
			{
				GameServer.User user = game.ServerUser;
				int gold = user.Gold, moonstones = user.Moonstone;
				Singleton<DialogManager>.Instance.CloseAll(false);
				// Receive-all tapped before the list has come in takes nothing.
				game.Do("call LobbyMainPanel.OnGfitButtonClick", "call GiftDlg.OnClickAllReciveButton", "wait 1", "call GiftDlgItem#1.OnClickReward", "wait 1");
				// Tapping receive-all before the list arrives must not throw in the player.
				Assert.False(game.Saw("[player] NullReferenceException"));
				Assert.False(game.Find<LobbyMainPanel>().giftNew.activeSelf);
				// The row opened alone gives 1000 gold, checked on the server and against the
				// client's copy.
				game.AssertSaw("/api/gift/GetGiftList -> 200", "[dialog] DefaultOk: [ゴールド] 1000を受け取りました");
				Assert.Equal(gold + 1000, user.Gold);
				Assert.Equal(user.Gold, Singleton<UserinfoManager>.Instance.Gold);
				// Of the three starting gifts one is taken, so the count reads two.
				Assert.Equal("2個", Dialog<GiftDlg>().giftCount.text);

				game.Do("call GiftDlg.OnClickAllReciveButton", "wait 1");
				game.AssertSaw("[dialog] DefaultOk: ギフト2個を受け取りました");
				// The two left are 5 moonstones and one ticket 9001; afterwards the server's gift
				// list is empty and receive-all is disabled.
				Assert.Equal(moonstones + 5, user.Moonstone);
				Assert.Equal(user.Moonstone, Singleton<UserinfoManager>.Instance.MoonStone);
				Assert.Equal(1, user.Tickets[9001]);
				Assert.Empty(user.Gifts);
				Assert.False(Dialog<GiftDlg>().getAllButton.isEnabled);
			}
		}

		/// <summary>From the map list, clears the first stage with the answers of the policy and comes back to the lobby.</summary>
		static GameSession PlayAStage(string name, Func<ZZData_Quiz, bool?> policy)
		{
			// Fight stops when the scene leaves the battle (4); the stage cleared, the result
			// scene (14) must have been reached.
			GameSession game = new GameSession().ToQuestMain(name).EnterStage().Fight(policy);
			game.AssertSaw("[scene] 14 BattleResultScene");
			// After the result is confirmed the lobby is loaded directly, so callers start from
			// the lobby.
			return game.Do("wait 3", "call BattleResultMainPanel.OnClickConfirmButton", "wait 2", "call SceneManager.LoadScene MAIN_LOBBY_SCENE", "wait 2");
		}

		[Fact]
		public void J34_AClearedMissionsRewardIsClaimedOnceAndArrivesAsAGift()
		{
			// Answering every quiz right clears the stage, which completes daily mission 1 and
			// lights the mission badge.
			using (GameSession game = PlayAStage("Jack", q => true))
			{
				LobbyMainPanel lobby = game.Find<LobbyMainPanel>();
				Assert.True(lobby.missionNew.activeSelf);
				game.Do("call LobbyMainPanel.OnMissionButtonClick", "wait 1");
				// Mission 1 is the daily one, as the gift message checked below confirms.
				MissionDlgItem daily = Engine.LiveComponents(typeof(MissionDlgItem)).Cast<MissionDlgItem>().First(m => m.GetData().DpMissionId == 1);
				Assert.True(daily.rewardButton.collider2D.enabled);
				int gifts = game.ServerUser.Gifts.Count;
				// Claiming sends the reward to the gift box: one more server gift, the gift badge
				// on, and the row's button off with its clear mark.
				daily.OnClickReward();
				game.Do("wait 1");
				game.AssertSaw("/api/mission/GetMissionReward -> 200");
				Assert.False(daily.rewardButton.collider2D.enabled);
				Assert.True(daily.clearMark.activeSelf);
				Assert.True(lobby.giftNew.activeSelf);
				Assert.Equal(gifts + 1, game.ServerUser.Gifts.Count);
				Assert.Equal("Daily Quest", game.ServerUser.Gifts.Last().giftMsg);

				// A second tap on the claimed row must add no gift; switching tabs rebuilds the
				// rows, so the fresh row is looked up again below.
				daily.OnClickReward();
				game.Do("wait 1", "call MissionDlg.OnWeeklyTapClick", "wait 1", "call MissionDlg.OnDailyTapClick", "wait 1");
				Assert.Equal(gifts + 1, game.ServerUser.Gifts.Count);
				Assert.False(Engine.LiveComponents(typeof(MissionDlgItem)).Cast<MissionDlgItem>().First(m => m.GetData().DpMissionId == 1).rewardButton.collider2D.enabled);
			}
		}

		/// <summary>
		/// The exchange works when points suffice and the event runs; the server refuses when the
		/// points were spent meanwhile or the event period has ended, and refused exchanges take
		/// nothing.
		/// </summary>
		[Fact]
		public void J41_AnExchangeSpendsEventPointsForTheItemUnlessShortOrOver()
		{
			using (GameSession game = Lobby("Kate"))
			{
				// Points dropped in the event's stages.
				GameServer.User user = game.ServerUser;
				// The points are put only on the server; the shop shows 12 because it reads them
				// when opened.
				user.Items.Add(new GameServer.UserItem { itemId = 5001, itemCategory = 99, itemCnt = 12 });
				// Potions (item 1101) are summed over all stacks as a baseline for the exchange.
				int potions = Singleton<UserinfoManager>.Instance.HasItems.Where(i => i.ItemId == 1101).Sum(i => i.ItemCnt);
				Singleton<DialogManager>.Instance.CloseAll(false);
				// Banner 1 opens the exchange shop, as J10 also checks.
				Engine.LiveComponents(typeof(MainLobbyBannerItem))[1].SendMessage("OnClick");
				game.Do("wait 1");
				EventExchangeShopDlg shop = Dialog<EventExchangeShopDlg>();
				Assert.Equal("12個", shop.exchangeMoneyLabel.text);
				EventExchangeShopItem[] rows = Engine.LiveComponents(typeof(EventExchangeShopItem)).Cast<EventExchangeShopItem>().ToArray();
				Assert.Equal(4, rows.Length);
				// The shop lists four rows, and row 2 starts disabled.
				Assert.False(rows[2].exchangeButton.isEnabled);

				// One exchange of row 1 costs 3 points: 12 becomes 9 on the label and on the
				// server, with one more potion and the row's stock label updated.
				rows[1].OnClickExchange();
				game.Answer("DefaultYesNo", "yes").Do("wait 1");
				game.AssertSaw("/api/event/ExchangeEventItem -> 200", "[dialog] DefaultOk: 交換に成功しました");
				Assert.Equal("9個", shop.exchangeMoneyLabel.text);
				Assert.Equal(9, user.Items.Find(i => i.itemId == 5001).itemCnt);
				Assert.Equal(potions + 1, Singleton<UserinfoManager>.Instance.HasItems.Where(i => i.ItemId == 1101).Sum(i => i.ItemCnt));
				Assert.Equal("在庫 : 4個", rows[1].salesCountLabel.text);

				// The points spent on another device meanwhile; then the event ends.
				user.Items.Find(i => i.itemId == 5001).itemCnt = 0;
				// The client still shows 9 while the server holds 0, so the refusal comes from the
				// server's count.
				rows[1].OnClickExchange();
				game.Answer("DefaultYesNo", "yes").Do("wait 1");
				game.AssertSaw("[dialog] DefaultOk: 必要なアイテム数が足りません");
				// The points are put back so the next refusal can come only from the dates.
				user.Items.Find(i => i.itemId == 5001).itemCnt = 12;
				// Map 101 is replaced by a row whose date window has already closed; the finally
				// block restores the shared table.
				GameServer.Row map = GameSession.Server.Data.Map(101);
				int index = GameSession.Server.Data.Maps.IndexOf(map);
				GameSession.Server.Data.Maps[index] = new GameServer.Row(new System.Collections.Generic.Dictionary<string, string>
					{ { "MapId", "101" }, { "QuestType", "3" }, { "FromDate", "2015-01-01 00:00:00" }, { "ToDate", "2016-01-01 00:00:00" } });
				try
				{
					rows[1].OnClickExchange();
					game.Answer("DefaultYesNo", "yes").Do("wait 1");
					game.AssertSaw("[dialog] DefaultOk: イベントの期間ではありません");
					Singleton<DialogManager>.Instance.CloseAll(false);
					// Opening the shop again also meets the period check, so the same message
					// appears a second time.
					Engine.LiveComponents(typeof(MainLobbyBannerItem))[1].SendMessage("OnClick");
					game.Do("wait 1");
					Assert.Equal(2, game.Lines.Count(l => l == "[dialog] DefaultOk: イベントの期間ではありません"));
				}
				finally { GameSession.Server.Data.Maps[index] = map; }
				// Refused exchanges took no points.
				Assert.Equal(12, user.Items.Find(i => i.itemId == 5001).itemCnt);
			}
		}

		/// <summary>
		/// Muting both sounds in the Etc options must survive a cache clear; after it the title's
		/// options show the mute, and the next start fetches the master tables again.
		/// </summary>
		[Fact]
		public void J46_J65_TheOptionsMuteTheSoundAndClearingTheCacheLoadsTheDataAgain()
		{
			using (GameSession game = Lobby("Liam"))
			{
				// The BGM source is a private field of the sound manager, read by reflection to
				// check what plays.
				AudioSource bgm = (AudioSource)typeof(SoundManager).GetField("bgmAudioSource_", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(Singleton<SoundManager>.Instance);
				Assert.True(bgm.isPlaying);
				Assert.Equal("bgm_home", bgm.clip.name);
				Singleton<DialogManager>.Instance.CloseAll(false);
				game.Do("call CommonBottomSceneMoveItem@EtcButton.OnClick", "wait 1", "call EtcMainPanel.OnOptionClick", "wait 1");
				EtcOptionPanel options = game.Find<EtcOptionPanel>();
				Assert.True(options.bgmToggle.value && options.seToggle.value);
				// Each toggle is set before its handler is called, as a tap would do.
				game.Do("set EtcOptionPanel.bgmToggle.value false", "call EtcOptionPanel.OnBgmClick", "set EtcOptionPanel.seToggle.value false", "call EtcOptionPanel.OnSEClick");
				Assert.True(bgm.mute);
				Assert.Equal(0f, NGUITools.soundVolume);

				// Master-table GETs are counted before the clear so only the refetch is compared
				// below.
				int masters = game.Lines.Count(l => l.StartsWith("[http] GET") && l.Contains("/master/"));
				game.Do("call EtcOptionPanel.OnCacheClearClick").Answer("DefaultYesNo", "yes").Do("wait 3");
				game.AssertSaw("[scene] 1 Entrance");
				game.Do("call EntranceMainPanel.OnClickOption");
				OptionDlg title = Dialog<OptionDlg>();
				game.Do("wait 0.5");
				// The title's option dialog shows both off, so the mute choices outlived the cache
				// clear.
				Assert.False(title.bgmToggle.value || title.seToggle.value);
				game.Do("set OptionDlg.bgmToggle.value true", "call OptionDlg.OnBgmClick");
				Assert.False(bgm.mute);
				Singleton<DialogManager>.Instance.CloseAll(false);
				game.Do("call EntranceMainPanel.OnClickStartButton", "wait 0.5", "call WebViewUI.OnClose", "wait 10");
				game.AssertSaw("[scene] 2 MainScene");
				// The start after the clear fetches the 25 master tables again.
				Assert.Equal(masters + 25, game.Lines.Count(l => l.StartsWith("[http] GET") && l.Contains("/master/")));
				Assert.False(Singleton<UserinfoManager>.Instance.BGM_MUTE);
				Assert.True(Singleton<UserinfoManager>.Instance.SE_MUTE);
			}
		}

		/// <summary>
		/// A battle with some wrong answers must show up in the Etc profile and its per-category
		/// quiz rates, matching the server's stats.
		/// </summary>
		[Fact]
		public void J60_J61_TheEtcScreenShowsTheProfileAndTheQuizStatisticsOfTheBattlesPlayed()
		{
			// The policy uses Add's result: the first quiz gives count 1 and false, the second
			// false, the third onward true; a quiz seen again returns null, so Fight answers each
			// quiz once.
			System.Collections.Generic.HashSet<int> asked = new System.Collections.Generic.HashSet<int>();
			// The first two quizzes wrong, the others right.
			using (GameSession game = PlayAStage("Mona", q => asked.Add(q.QuizId) ? asked.Count > 2 : (bool?)null))
			{
				game.Do("call CommonBottomSceneMoveItem@EtcButton.OnClick", "wait 1", "call EtcMainPanel.OnShowUserInfo", "wait 1");
				game.AssertSaw("[scene] 18 EtcScene", "/api/user/GetUserQuizInfo -> 200");
				EtcUserInfoPanel info = game.Find<EtcUserInfoPanel>();
				GameServer.User user = game.ServerUser;
				Assert.Equal("Mona", info.nickNameLabel.text);
				Assert.Equal("Lv." + user.Level, info.userLevelLabel.text);
				// The uid is shown in groups of three with a trailing space: 1234567 gives "123
				// 456 7 ".
				Assert.Equal(string.Join(" ", user.Uid.ToString().Chunk(3).Select(c => new string(c))) + " ", info.userPublicKeyLabel.text);
				Assert.Equal(user.Moonstone.ToString(), info.moonstoneFreeLabel.text);
				Assert.Equal("Nature", info.categoryArray[0].text);
				Assert.NotEmpty(user.Quiz);
				for (int c = 1; c <= 6; c++)
				{
					GameServer.QuizStat stat;
					// 3 right of 5 gives 60, shown as "60.0%"; a category never asked shows "0%".
					string expected = user.Quiz.TryGetValue(c, out stat) ? string.Format("{0:N1}%", Math.Round(stat.Correct * 100.0 / stat.Total, 2)) : "0%";
					Assert.Equal(expected, info.userAvgArray[c - 1].text);
					Assert.Equal(expected, info.userAvgMonthlyArray[c - 1].text);
				}
				// At least one category has a wrong answer, so the rates are not all full.
				Assert.Contains(user.Quiz.Values, q => q.Correct < q.Total);

				game.Do("call EtcUserInfoPanel.BackButtonClick", "wait 1", "call EtcMainPanel.OnNoticeClick");
				game.AssertSaw("[webview] load " + Singleton<GlobalDataManager>.Instance.noticeUrl);
			}
		}

		/// <summary>
		/// A pause shorter than the 300-minute limit only ends the analytics session; a longer one
		/// sends the player back to the title, and starting again must still find the tables on the
		/// device.
		/// </summary>
		[Fact]
		public void J62_ComingBackAfterMoreThan300MinutesAwayReturnsToTheTitle()
		{
			using (GameSession game = Lobby("Nora"))
			{
				// The device's clock moves on while the app is away: the last reply's stamp is moved back instead.
				game.Do("set UserinfoManager.sessionTimeStamp " + DateTime.UtcNow.AddMinutes(-60).ToString("s"), "pause 1");
				// The pause alone logs the session end, whatever the stamp.
				game.AssertSaw("[igaworks] endSession");
				Assert.False(game.Saw("[dialog] DefaultOk: 長時間プレイしてなかったため"));
				// 301 minutes is past the 300-minute limit, so this pause brings the return
				// message.
				game.Do("set UserinfoManager.sessionTimeStamp " + DateTime.UtcNow.AddMinutes(-301).ToString("s"), "pause 1");
				game.AssertSaw("[dialog] DefaultOk: 長時間プレイしてなかったため、\\nホームに戻ります。");
				game.Answer("DefaultOk", "ok").Do("wait 2");
				game.AssertSaw("[scene] 1 Entrance");
				// Starting again reads the unchanged tables back from the device, where a new process holds none yet.
				ZZDataContainer.Instance.commonValueList.Clear();
				game.Do("call EntranceMainPanel.OnClickStartButton", "wait 0.5", "call WebViewUI.OnClose", "wait 10");
				game.AssertSaw("[scene] 2 MainScene");
				Assert.Equal(9001, ZZDataContainer.Instance.GetCommonValueInt(ZZGameDefine.ZZDATA_COMMON_VALUE_KEY.TUTORIAL_GACHA_ID));
			}
		}

		/// <summary>
		/// The top bar shows the sunstone count and a countdown, and adds a point once the
		/// timestamp shows it is due.
		/// </summary>
		[Fact]
		public void J63_TheTopBarCountsDownToTheNextSunstoneAndAddsItWhenDue()
		{
			using (GameSession game = Lobby("Omar"))
			{
				UserinfoManager user = Singleton<UserinfoManager>.Instance;
				CommonTopUserInfo top = game.Find<CommonTopUserInfo>();
				// 18 of 20 with 98 s to go, so the timer reads 01:38.
				user.UpdateSunStoneWithTimestamp(18, 98);
				game.Do("wait 1");
				Assert.Equal("18/20", top.sunStoneLabel.text);
				Assert.StartsWith("01:", top.sunStoneTimeLabel.text);
				// The device's clock moves on by 101 seconds: the first point is due, the next in 299 s.
				typeof(UserinfoManager).GetProperty("SunstoneTimeStamp").SetValue(user, user.SunstoneTimeStamp.AddSeconds(-101));
				game.Do("wait 1");
				Assert.Equal(19, user.SunStone);
				Assert.Equal("19/20", top.sunStoneLabel.text);
				// Checking only "04:5" holds whether 297 or 299 s remain, so the one-second wait
				// does not matter.
				Assert.StartsWith("04:5", top.sunStoneTimeLabel.text);
			}
		}

		/// <summary>
		/// The first lobby visit shows the login bonus; a day later, after more than 300 s away,
		/// the lobby checks the daily login again and shows day 2.
		/// </summary>
		[Fact]
		public void J9_TheLobbyShowsTheLoginBonusOfTheFirstDayAndOfANewDay()
		{
			using (GameSession game = Lobby("Erin"))
			{
				game.AssertSaw("[dialog] LoginBonusDlg");
				// Seven day cells across the bonus grids.
				Assert.Equal(7, Dialog<LoginBonusDlg>().gridList.Sum(g => g.transform.childCount));
				game.Do("wait 2", "call LoginBonusDlg.OnClickClose", "show");
				game.AssertSaw("[dialog] CommonRewardDlg", "ログインボーナスで\\nゴールドを手に入れました");

				// The next day, back in the lobby after a while away.
				game.ServerUser.LastLoginDay = DateTime.Today.AddDays(-1);
				// The stored login day is set back a day and the 301 s pause passes the 300 s
				// mark; reloading the lobby then calls the daily check.
				game.Do("set UserinfoManager.loginTimeStamp " + DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd"), "pause 301",
					"call SceneManager.LoadScene MAIN_LOBBY_SCENE", "wait 2");
				game.AssertSaw("/api/user/CheckDailyLogin -> 200");
				Assert.Equal(2, game.Lines.Count(l => l == "[dialog] LoginBonusDlg"));
				Transform days = Dialog<LoginBonusDlg>().gridList[0].transform;
				// Days 1 and 2 are marked, day 3 is not, and the server holds the day 2 gift.
				Assert.Equal(new[] { true, true, false }, Enumerable.Range(0, 3).Select(i => days.GetChild(i).GetComponent<LoginBonusItem>().getMark.activeSelf));
				Assert.Contains(game.ServerUser.Gifts, g => g.giftMsg == "Login bonus day 2");
			}
		}

		/// <summary>
		/// The lobby's badges, three banners and buttons each open what they name; the back button
		/// asks to quit and a yes sets the engine's quit flag.
		/// </summary>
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

				// Banner 0 loads the notice page from the server; banner 1 opens the exchange shop
				// after its info request.
				banners[0].SendMessage("OnClick");
				game.AssertSaw("[webview] load " + GameSession.Server.BaseUrl + "/notice.html");
				game.Do("call WebViewUI.OnClose");
				banners[1].SendMessage("OnClick");
				game.Do("wait 1");
				game.AssertSaw("/api/event/GetEventExchangeShopInfo -> 200", "[dialog] EventExchangeShopDlg");

				Singleton<DialogManager>.Instance.CloseAll(false);
				game.Do("wait 0.5", "call LobbyMainPanel.OnNotifyButtonClick");
				// Opening the notice clears its badge.
				Assert.False(lobby.notifyNew.activeSelf);
				game.AssertSaw("[webview] load " + Singleton<GlobalDataManager>.Instance.noticeUrl);
				game.Do("call WebViewUI.OnClose", "wait 1", "call LobbyMainPanel.OnMultiQuestHyperLinkButtonClick");
				// A new user's level is too low for multi quests, so the link shows a refusal.
				game.AssertSaw("[dialog] DefaultOk: レベルが足りません");
				Singleton<DialogManager>.Instance.CloseAll(false);
				game.Do("wait 0.5", "call LobbyMainPanel.OnBackButtonClickForAndroid");
				game.AssertSaw("[dialog] DefaultYesNo: ゲームを終了しますか？");
				game.Answer("DefaultYesNo", "yes");
				Assert.True(Engine.QuitRequested);
			}
		}

		/// <summary>Waits for the tutorial's message dialog, sees its line and lets it talk to its end.</summary>
		static void Talks(GameSession game, string line)
		{
			while (!GameSession.OpenDialog("NpcMessageDlg")) game.Do("wait 0.25");
			// Skipping the talk shows the whole line; "show" prints it so AssertSaw can find it.
			Dialog<NpcMessageDlg>().npc.SkipTalk();
			game.Do("show");
			// The helper then waits for the dialog to close so the next step starts with the talk
			// over.
			game.AssertSaw(line);
			while (GameSession.OpenDialog("NpcMessageDlg")) game.Do("wait 0.25");
		}

		/// <summary>
		/// A new user, not past the tutorial, walks through it: lobby talk and masks to step 2, the
		/// first battle to step 4, the level 2 build-up back to 4, the gacha ticket talk, level 6
		/// opening multi quests at step 10, and the first multi battle back to 4.
		/// </summary>
		[Fact]
		public void J64_J8_ANewUsersTutorialTalksAndMasksTheLobbyThenFollowsTheFirstBattleTheGachaTicketAndTheUnlocksToStepFour()
		{
			// Register alone leaves the tutorial step unset, unlike Lobby.
			using (GameSession game = new GameSession().Register("Dave"))
			{
				game.Do("call EntranceMainPanel.OnClickStartButton", "wait 0.5", "call WebViewUI.OnClose");
				while (!GameSession.OpenDialog("NpcMessageDlg")) game.Do("wait 0.25");
				game.AssertSaw("[scene] 2 MainScene", "[dialog] InvisibleDlg");
				Assert.Equal(2, Singleton<UserinfoManager>.Instance.GetTutorialStep());
				NpcController npc = Dialog<NpcMessageDlg>().npc;
				game.Do("wait 1");
				// Each tap moves the guide's talk on; the waits let each line finish.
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
				// During the tutorial only the quest button takes taps: the banners are off and
				// the gift badge is tinted.
				Assert.False(lobby.lobbyBannerGrid.GetComponent<UIButton>().collider2D.enabled);
				Assert.NotEqual(Color.white, lobby.giftNew.GetComponent<UISprite>().color);
				Assert.True(Singleton<TutorialManager>.Instance.IsTutorialMode());

				// The UIButton's click runs first and then the panel handler, as one tap would.
				game.Do("call UIButton@QuestButton.OnClick", "call QuestButton.OnClick", "wait 2");
				Assert.False(Singleton<TutorialManager>.Instance.IsTutorialMode());
				game.AssertSaw("[log] tutorial end", "[scene] 3 QuestMainScene");

				// The first battle talks once more, and its result leads back to the lobby, which talks a last time.
				game.EnterStage().Fight(q => true);
				// The battle's talk is the second message dialog; the result brings step 3.
				Assert.Equal(2, game.Lines.Count(l => l == "[dialog] NpcMessageDlg"));
				Assert.Equal(3, Singleton<UserinfoManager>.Instance.GetTutorialStep());
				game.Do("wait 3", "call BattleResultMainPanel.OnClickConfirmButton", "wait 8");
				game.AssertSaw("[scene] 2 MainScene");
				Assert.Equal(3, game.Lines.Count(l => l == "[dialog] NpcMessageDlg"));
				Assert.Equal(4, Singleton<UserinfoManager>.Instance.GetTutorialStep());

				// Level 2 unlocks the card build-up: the result leads back to the lobby, which runs tutorial 5 back to step 4,
				// and the visit after it refreshes the news and the banners again.
				game.ServerUser.Exp = 90;
				// Exp 90 makes this battle reach level 2.
				game.Do("call QuestButton.OnClick", "wait 2").EnterStage().Fight(q => true);
				game.Do("wait 5");
				// The level-up message and then the level reward dialog are answered in turn.
				game.Answer("DefaultOk", "ok").Do("wait 1").Answer("UserLevelupRewardDlg", "ok");
				Assert.Equal(5, Singleton<UserinfoManager>.Instance.GetTutorialStep());
				game.Do("call BattleResultMainPanel.OnClickConfirmButton", "wait 1");
				// The supporter drawn may be another test's user, who is first offered a friend invite.
				if (GameSession.OpenDialog("FriendInviteDlg")) game.Answer("FriendInviteDlg", "no");
				game.Do("wait 8");
				Assert.Equal(4, game.Lines.Count(l => l == "[dialog] NpcMessageDlg"));
				Assert.Equal(4, Singleton<UserinfoManager>.Instance.GetTutorialStep());
				// The lobby after the tutorial does not fetch the news until the next visit.
				Assert.False(game.Saw("GetUserNewInfo"));
				game.Do("call SceneManager.LoadScene MAIN_LOBBY_SCENE", "wait 2");
				game.AssertSaw("/api/user/GetUserNewInfo -> 200");
				Assert.Equal(3, Engine.LiveComponents(typeof(MainLobbyBannerItem)).Count);

				// A ticket of the tutorial gacha, as the login bonus gives it, runs tutorial 8 at the gacha.
				game.ServerUser.Tickets[9001] = 1;
				// With one ticket 9001 on the server, the gacha scene starts tutorial 8.
				game.Do("call CommonBottomSceneMoveItem@GachaButton.OnClick", "wait 3");
				Assert.True(Singleton<TutorialManager>.Instance.IsTutorialMode());
				Talks(game, "Use your ticket here to draw new equipment.");
				Assert.False(Singleton<TutorialManager>.Instance.IsTutorialMode());
				Assert.Equal(4, Singleton<UserinfoManager>.Instance.GetTutorialStep());

				// The battle that reaches level 6 opens multi quests: the lobby lights the multi quest button.
				game.ServerUser.Level = 5;
				game.ServerUser.Exp = 1140;
				// Level and exp are set on both the client and the server so this battle reaches
				// level 6.
				game.Do("call UserinfoManager.UpdateUserLevel 5 1140", "call SceneManager.LoadScene MAIN_LOBBY_SCENE", "wait 2", "call QuestButton.OnClick", "wait 2")
					.EnterStage().Fight(q => true);
				// Level 6 has no level reward: the level-up message is the only dialog.
				game.Do("wait 5").Answer("DefaultOk", "ok");
				// Reaching level 6 sets step 10.
				Assert.Equal(10, Singleton<UserinfoManager>.Instance.GetTutorialStep());
				game.Do("call BattleResultMainPanel.OnClickConfirmButton", "wait 1");
				if (GameSession.OpenDialog("FriendInviteDlg")) game.Answer("FriendInviteDlg", "no");
				Talks(game, "Multi quests are open! Tap here to team up with others.");
				game.Do("wait 1");
				game.AssertSaw("[scene] 2 MainScene");
				Assert.True(GameObject.Find("MultiQuestButton").GetComponent<UIButton>().collider2D.enabled);
				// The multi quest button is the only one open, with the tutorial arrow on it.
				Assert.False(GameObject.Find("QuestButton").GetComponent<UIButton>().collider2D.enabled);
				Assert.NotNull(GameObject.Find("tutorial_arrow"));

				// Tapping it enters the hub even with a full equipment inventory, and the battle start ends the tutorial.
				game.Do("call UserinfoManager.UpdateMaxInventoryCount 1", "call UIButton@MultiQuestButton.OnClick", "call MultiQuestButton.OnClick", "wait 2");
				// The inventory is made full first; the hub still opens with no upgrade tip.
				game.AssertSaw("[scene] 20 MultiQuestScene");
				Assert.Equal(10, Singleton<UserinfoManager>.Instance.GetTutorialStep());
				Talks(game, "Enter the open stage, pick a supporter and start the battle.");
				// The battle start sends the tutorial back to step 4 and ends tutorial mode.
				QuestEventMultiTests.EnterMulti(game);
				game.AssertSaw("/api/quest/StartMultiStage -> 200", "[scene] 4 IngameScene");
				Assert.False(game.Saw("InventoryUpgradeTipDlg"));
				Assert.False(Singleton<TutorialManager>.Instance.IsTutorialMode());
				Assert.Equal(4, Singleton<UserinfoManager>.Instance.GetTutorialStep());

				int messages = game.Lines.Count(l => l == "[dialog] NpcMessageDlg");
				game.Do("call SceneManager.LoadScene MAIN_LOBBY_SCENE", "wait 3");
				// A later lobby visit shows no further message dialog.
				Assert.Equal(messages, game.Lines.Count(l => l == "[dialog] NpcMessageDlg"));
			}
		}

		/// <summary>
		/// A code published on one device moves the account to a fresh data folder; bad codes are
		/// refused first.
		/// </summary>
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
				// The code is read from the clipboard that the copy button filled, and must match
				// the dialog's label.
				code = UniClipboard.value;
				Assert.Equal(12, code.Length);
				Assert.Equal(code, Dialog<UserDataContinueCodeGenerateDlg>().codeLabel.text);
			}
			using (GameSession second = new GameSession().ToTitle())
			{
				second.Do("call RegistAccountDlg.OnClickUserDataContine", "set UserDataContinueInputDlg.inputPassword.value 12345", "call UserDataContinueInputDlg.OnClickSendCode");
				// A five-character code is refused with no request sent; the twelve-character
				// wrong code is refused by the server, so the message appears twice.
				Assert.False(second.Saw("GetUidByUniqueCode"));
				second.Do("set UserDataContinueInputDlg.inputPassword.value ZZZZZZZZZZZZ", "call UserDataContinueInputDlg.OnClickSendCode", "wait 1");
				second.AssertSaw("/api/user/GetUidByUniqueCode -> 200");
				Assert.Equal(2, second.Lines.Count(l => l.Contains("[dialog] DefaultOk: 正しい引き継ぎのパスワードを入力してください")));

				second.Do("set UserDataContinueInputDlg.inputPassword.value " + code, "call UserDataContinueInputDlg.OnClickSendCode", "wait 1");
				// The confirmation shows the account's name and level before the device change.
				Assert.Equal("Carol / Lv.1", Dialog<UserDataContinueConfirmDlg>().userLabel.text);
				second.Do("call UserDataContinueConfirmDlg.OnClickConfirm", "wait 1");
				second.AssertSaw("/api/user/ChangeUserDevice -> 200", "[dialog] DefaultOk: データ引き継ぎが成功しました");
				second.Answer("DefaultOk", "ok").Do("wait 3");
				// The new device's token now leads to the same server user.
				Assert.Equal(uid, second.ServerUser.Uid);
				second.Do("call EntranceMainPanel.OnClickStartButton", "wait 0.5", "call WebViewUI.OnClose", "wait 10");
				second.AssertSaw("[scene] 2 MainScene");
				Assert.Equal("Carol", Singleton<UserinfoManager>.Instance.NickName);
			}
		}
	}
}
