/// <summary>
/// Holds the Japanese user-facing text for the game's screens as string constants: button captions,
/// screen titles, menu labels, confirmation and error dialog messages, gift source descriptions,
/// sort labels, and a few key and tutorial stage strings. The class has no state or methods, and
/// callers read the fields directly. Fields containing {n} placeholders are composite format
/// strings and must be given at least as many arguments as their highest index plus one. Every
/// member is const, so its value is copied into each referencing assembly when that assembly is
/// built, and an edit only takes effect in code rebuilt afterwards.
/// </summary>
public class ZZTextDefine
{

    /// <summary>
    /// Shared button captions. Several later constants repeat this text under other names, such as
    /// the friend cancel and confirm buttons and COUNT. Those are separate fields, so changing one
    /// leaves the others as they are.
    /// </summary>
    public const string TXT_BTN_OK = "確認";
    public const string TXT_BTN_NO = "取消";
    public const string TXT_BTN_CLOSE = "閉じる";
    public const string TXT_ITEM_CNT = "個";
    public const string TXT_BTN_BACK = "戻る";
    public const string TXT_BTN_SELECT = "選択";

    /// <summary>
    /// Screen title labels. The DECK1–3 and EQUIP1–3 suffixes are only positions, so check the
    /// value, not the number, to know which title is which.
    /// </summary>
    public const string LABEL_TITLE_DECK1 = "編成";
    public const string LABEL_TITLE_DECK2 = "強化";
    public const string LABEL_TITLE_DECK3 = "進化";
    public const string LABEL_TITLE_EQUIP1 = "装備";
    public const string LABEL_TITLE_EQUIP2 = "装着";
    public const string LABEL_TITLE_EQUIP3 = "合成";
    public const string LABEL_TITLE_ITEM = "アイテム";
    public const string LABEL_TITLE_GACHA = "ガチャ";
    public const string LABEL_TITLE_SHOP = "ショップ";

    public const string LABEL_TITLE_MENU1 = "デッキ";
    public const string LABEL_TITLE_MENU2 = "メニュー";

    public const string LABEL_TITLE_GACHA_RESULT = "ガチャ結果";

    public const string LABEL_TITLE_QUEST_MAIN = "ワールド";
    public const string LABEL_TITLE_QUEST_STAGE = "ステージ";
    public const string LABEL_TITLE_QUEST_SUPPORTER = "サポーター";
    public const string LABEL_TITLE_QUEST_CONFIRM = "編成確認";
    public const string LABEL_TITLE_QUEST_STAGE_DETAIL = "StageDetail";
    public const string LABEL_TITLE_QUEST_RANKING = "Ranking";

    public const string LABEL_TITLE_POPUP_GIFT = "ギフト";
    public const string LABEL_TITLE_POPUP_FRIEND = "フレンド";
    public const string LABEL_TITLE_POPUP_MISSION = "ミッション";

    /// <summary>
    /// Menu entry labels numbered 1 to 11. MENU9 and MENU11 carry the same text as TERMS_OF_USE and
    /// HELP further down, but each is its own constant.
    /// </summary>
    public const string LABEL_MENU1 = "カード編成";
    public const string LABEL_MENU2 = "カード強化";
    public const string LABEL_MENU3 = "カード進化";
    public const string LABEL_MENU4 = "装備装着";
    public const string LABEL_MENU5 = "装備合成";
    public const string LABEL_MENU6 = "装備強化";
    public const string LABEL_MENU7 = "装備リスト";
    public const string LABEL_MENU8 = "アイテム";
    public const string LABEL_MENU9 = "利用規約";
    public const string LABEL_MENU10 = "環境設定";
    public const string LABEL_MENU11 = "ヘルプ";

    public const string TXT_BTN_GET = "受け取る";
    public const string TXT_BTN_GET_ALL = "一括受取";
    public const string TXT_GIFT_NOT_GET = "未受取のギフト";
    public const string TXT_GIFT_EXPIRE_DATE = "期限";
    /// <summary>
    /// Gift source descriptions. The numeric suffixes run 0–6, then 11, 20–23, 25 and 31, with
    /// gaps, so the names cannot be formed or walked by counting up from zero. MSG_GIFT_DEFAULT
    /// sits outside that numbering.
    /// </summary>
    public const string MSG_GIFT_DEFAULT = "アイテム獲得";
    public const string MSG_GIFT_0 = "運営からの補償";
    public const string MSG_GIFT_1 = "ログインボーナス";
    public const string MSG_GIFT_2 = "ムーンストーン10連ガチャで獲得";
    public const string MSG_GIFT_3 = "ゴールド単ガチャで獲得";
    public const string MSG_GIFT_4 = "ゴールド10連ガチャで獲得";
    public const string MSG_GIFT_5 = "イベント単ガチャで獲得";
    public const string MSG_GIFT_6 = "イベント10連ガチャで獲得";
    public const string MSG_GIFT_11 = "ミッションクリア報酬";
    public const string MSG_GIFT_20 = "ワールドクリアー報酬";
    public const string MSG_GIFT_21 = "マルチステージ貢献度報酬";
    public const string MSG_GIFT_22 = "マルチステージランキング報酬";
    public const string MSG_GIFT_23 = "マルチステージ報酬";
    public const string MSG_GIFT_25 = "イベントクリア報酬";
    public const string MSG_GIFT_31 = "ガチャボーナス";

    /// <summary>
    /// Single-character period labels for the daily, weekly and monthly mission tabs, plus the
    /// mission count caption.
    /// </summary>
    public const string LABEL_MISSION_DAILY = "日";
    public const string LABEL_MISSION_WEEKLY = "週";
    public const string LABEL_MISSION_MONTHLY = "月";
    public const string LABEL_MISSION_COUNT = "ミッション数";

    public const string LABEL_FRIEND = "フレンド";
    public const string LABEL_FRIEND_SENT_REQUEST = "申請中";
    public const string LABEL_FRIEND_GET_REQUEST = "未承認";
    public const string LABEL_FRIEND_COUNT = "フレンド数";
    public const string LABEL_FRIEND_SENT_COUNT = "申請人数";
    public const string LABEL_FRIEND_GET_COUNT = "未承認人数";

    public const string TXT_BTN_FRIEND_DELETE = "解除";
    public const string TXT_BTN_FRIEND_CANCEL = "取消";
    public const string TXT_BTN_FRIEND_CONFIRM = "確認";
    public const string TXT_BTN_FRIEND_ACCEPT = "承認";
    public const string TXT_BTN_FRIEND_REJECT = "却下";

    /// <summary>
    /// {0} receives the error detail. The doubled \n leaves a blank line between the failure notice
    /// and the error text. Any literal brace added to this or another formatted constant must be
    /// written as {{ or }}, or formatting throws a FormatException.
    /// </summary>
    public const string MSG_ERROR_EXECUTE = "処理を失敗しました\n\nエラー : {0}";
    public const string MSG_ERROR_SYSTEM = "システムエラー";

    public const string MSG_NOT_ENOUGH_GOLD = "ゴールドが足りません";
    public const string MSG_NOT_ENOUGH_MOON = "ムーンストーンが足りません\nムーントーンを購入しますか？";
    public const string MSG_NOT_ENOUGH_SUN = "サンストーンが足りません\nサンストーンを全回復しますか？";
    public const string MSG_MOON_STONE_PURCHASED = "ムーンストーンを購入しました";
    public const string MSG_SUN_STONE_FULL = "サンストーンはいっぱいです";
    /// <summary>
    /// {0} is the number of moon stones spent. The \n splits the question over two lines, the same
    /// layout used by the inventory extension prompt below.
    /// </summary>
    public const string MSG_SUN_STONE_RECOVERY = "ムーンストーン{0}個を使って\nサンストーンを全回復しますか？";
    public const string MSG_INVENTORY_EXTENSION = "ムーンストーン{0}個を使って\n装備枠を拡張しますか？";
    public const string MSG_SUN_STONE_RECOVERED = "サンストーンを全回復しました";
    /// <summary>
    /// {0} is the number of equipment slots added.
    /// </summary>
    public const string MSG_INVENTORY_EXTENDED = "装備枠を{0}拡張しました";

    public const string MSG_DECK_ORGANIZATION = "先に編成するカードを\n選択してください";

    public const string MSG_CARD_LEVELUP_NOT_MATERIAL = "強化素材が選択されていません";
    /// <summary>
    /// {0} takes the gold cost, which appears after a blank line made by \n\n. The evolution prompt
    /// below has the same shape.
    /// </summary>
    public const string MSG_CARD_LEVELUP_EXE = "カードを強化しますか？\n\n必要ゴールド: {0}";
    public const string MSG_CARD_LEVEL_MAX = "これ以上強化は出来ません";

    public const string MSG_CARD_EVL_EXE = "カードを進化しますか？\n\n必要ゴールド: {0}";

    /// <summary>
    /// {0} is the item name and {1} the count. For example, arguments "X" and 3 give "[X]
    /// 3個を受け取りました". The NONE_COUNT variant still takes two arguments but has no 個 after {1}.
    /// </summary>
    public const string MSG_GIFT_GET_CONFIRM = "[{0}] {1}個を受け取りました";
    public const string MSG_GIFT_GET_CONFIRM_NONE_COUNT_FORMAT = "[{0}] {1}を受け取りました";
    public const string MSG_GIFT_GET_ALL_CONFIRM = "ギフト{0}個を受け取りました";
    public const string MSG_INVEN_IS_FULL = "装備枠がいっぱいです";
    public const string MSG_GIFT_GET_FAIL = "ギフトを受け取れませんでした";

    public const string MSG_MISSION_REWARD_GET_ALL_CONFIRM = "アイテム{0}個を受け取りました";

    public const string MSG_FRIEND_DELETE = "フレンドを解除しますか？";
    public const string MSG_FRIEND_CANCEL_REQEUST = "申請を取り消しますか？";
    public const string MSG_FRIEND_ACCEPT_REQUEST = "申請を承認しますか？";
    public const string MSG_FRIEND_REJECT_REQUEST = "申請を却下しますか？";

    public const string MSG_FRIEND_DELETE_OK = "友達を解除しました";
    public const string MSG_FRIEND_CANCEL_REQEUST_OK = "申請を取消しました";
    public const string MSG_FRIEND_ACCEPT_REQUEST_OK = "申請を承認しました";
    public const string MSG_FRIEND_REJECT_REQUEST_OK = "申請を却下しました";

    /// <summary>
    /// Friend request outcomes RESULT0 to RESULT6. Only RESULT0 reports that a request was sent.
    /// Each of the others gives a reason it was refused: own limit, other side's limit, already
    /// registered, not found, request limit, or already requested.
    /// </summary>
    public const string MSG_FRIEND_RESULT0 = "フレンド申請をしました";
    public const string MSG_FRIEND_RESULT1 = "これ以上フレンド登録はできません";
    public const string MSG_FRIEND_RESULT2 = "相手のフレンド数が上限に達しているため\nフレンド申請はできません";
    public const string MSG_FRIEND_RESULT3 = "既に登録されています";
    public const string MSG_FRIEND_RESULT4 = "相手が見つかりません";
    public const string MSG_FRIEND_RESULT5 = "これ以上フレンド申請はできません";
    public const string MSG_FRIEND_RESULT6 = "既にフレンド申請をしたユーザーです";

    public const string MSG_EQUIP_ONOFF_CONFIRM = "装着の変更を確定しますか？";
    public const string MSG_EQUIP_ONOFF_CONFIRM_MOONSTONE = "ムーンストーン{0}個を使って\n装着の変更を確定しますか？";
    /// <summary>
    /// The bracketed six-hex-digit runs are markup embedded in the text. Each highlighted word
    /// opens with [da5100] and is followed by [431b00]. Keep these pairs matched when editing,
    /// because any code that measures this string also counts them as characters.
    /// </summary>
    public const string MSG_EQUIP_ONOFF_ALERT = "★4以上の装備の解除、変更は\n[da5100]レア装備解除メダル[431b00]か[da5100]ムーンストーン[431b00]が必要になります\n\nよろしいですか？";
    public const string MSG_EQUIP_ONOFF_NO_CHANGE = "装着の変更はありません";
    /// <summary>
    /// {0} is the number of rare equipment release medals used.
    /// </summary>
    public const string MSG_EQUIP_ONOFF_CONFIRM_TICKET = "レア装備解除メダル{0}個を使って\n装着の変更を確定しますか？";
    public const string NOT_ENOUGH_RARE_EQUIP_ITEM_CHANGE_TICKET = "レア装備解除メダルが足りません";


    /// <summary>
    /// {0} is the number of equipment items sold and {1} the sale price shown after a blank line.
    /// </summary>
    public const string MSG_EQUIP_SALE = "{0}個の装備を売却しますか？\n\n売却価格: {1}";
    public const string MSG_EQUIP_SALE_CANCEL = "装備の売却をキャンセルしますか？";

    public const string MSG_EQUIP_SELECTED_NONE = "装備が選択されていません";

    public const string MSG_EQUIP_BUILD_UP = "装備を強化しますか？";
    public const string MSG_EQUIP_BUILD_UP_NOT_ENOUGH_ITEM = "必要素材が不足しているため\n\n強化できません";

    public const string MSG_EQUIP_COMBINE = "装備を合成しますか？";

    /// <summary>
    /// {0} is the moon stone cost and {1} the name of the draw, and the two \n break the question
    /// into three lines. The gold version below takes the same two arguments in the same order.
    /// </summary>
    public const string MSG_MOONSTONE_GACHA_PURCHASE = "ムーンストーン{0}個を使って\n{1}を\n引きますか？";

    public const string MSG_GOLD_GACHA_PURCHASE = "ゴールド{0}個を使って\n{1}を\n引きますか？";

    //進化
    public const string LABEL_BTN_EVOLUTION = "進化";

    //進化できない場合
    public const string LABEL_EVOLUTION_MAX = "最終進化まで完了しました";
    public const string LABEL_EVOLUTION_CNT = "進化回数";
    public const string LABEL_EVOLUTION_ITEM_INFO = "進化素材";

    //強化
    public const string TXT_BTN_BUILDUP = "強化";

    public const string LABEL_LEVELUP_CONFIRM = "選択した素材でカードを強化します";
    public const string LABEL_GET_LEVEL = "強化後レベル";
    public const string LABEL_GET_EXP = "獲得経験値";
    public const string LABEL_NEXT_LEVEL = "次のLvまで";

    public const string TXT_BTN_STORY = "ストーリ";
    public const string TXT_BTN_PIC = "イラスト";
    public const string TXT_BTN_DETAIL = "詳細";

    public const string LABEL_NORMAL_SKILL = "正解弾";
    public const string LABEL_ACTIVE_SKILL = "スキル";

    #region -- 配置順序
    /// <summary>
    /// Sort labels come in pairs, ▲ for one direction and ▼ for the other. ATTRIBUTION stands alone
    /// with no arrow and no pair.
    /// </summary>
    public const string LABEL_ORDERBY_GRADE_UP = "レア度▲";
    public const string LABEL_ORDERBY_GRADE_DOWN = "レア度▼";
    public const string LABEL_ORDERBY_LV_UP = "レベル▲";
    public const string LABEL_ORDERBY_LV_DOWN = "レベル▼";
    public const string LABEL_ORDERBY_AP_UP = "攻撃力▲";
    public const string LABEL_ORDERBY_AP_DOWN = "攻撃力▼";
    public const string LABEL_ORDERBY_HP_UP = "体力▲";
    public const string LABEL_ORDERBY_HP_DOWN = "体力▼";
    public const string LABEL_ORDERBY_CRT_UP = "会心▲";
    public const string LABEL_ORDERBY_CRT_DOWN = "会心▼";
    public const string LABEL_ORDERBY_UID_UP = "獲得順▲";
    public const string LABEL_ORDERBY_UID_DOWN = "獲得順▼";
    public const string LABEL_ORDERBY_ATTRIBUTION = "属性";

    #endregion

    public const string LABEL_CARD_NUM = "所持数";

    public const string LABEL_CARD_CHANGE_MSG = "編成を変えるカードを選択してください";

    /// <summary>
    /// {0} is the item count and {1} the number of draws. For example, arguments 10 and 1 give
    /// "x10個で1回".
    /// </summary>
    public const string TXT_BTN_GACHA_PRICE = "x{0}個で{1}回";
    public const string TXT_BTN_GACHA = "ガチャを引く";
    public const string LABEL_GACHA_RESULT_EQUIP = "獲得した装備";
    public const string LABEL_GACHA_RESULT_CARD = "獲得したカード";

    /// <summary>
    /// Guide texts numbered 1 to 4. Each is one line with no \n, so any wrapping depends on
    /// whatever displays it.
    /// </summary>
    public const string LABEL_GUIDE1 = "「ふしぎのコロナ王国」へようこそ。今からコロナ王国の案内をお手伝いするミカだよ。よろしくね。";
    public const string LABEL_GUIDE2 = "「ふしぎのコロナ王国」はカードと装備をもってOXクイズをクリアして敵を倒すクイズシューティングバトルゲームだよ。";
    public const string LABEL_GUIDE3 = "「ふしぎのコロナ王国」には3種類の属性をもつキャラクタカードと4種類の装備があるよ。";
    public const string LABEL_GUIDE4 = "まずはミカと一緒に「ふしぎのコロナ王国」のバトルをはじめてみよう。";

    /// <summary>
    /// Key strings and the VALUE_TUTORIAL_ stage values. Any comparison matches on these string
    /// values, not on the constant names. Renaming a constant is harmless, but changing its text
    /// stops it from matching anything recorded earlier under the old text.
    /// </summary>
    public const string KEY_UID = "Whisper_Uid";
    public const string KEY_SCENE = "NextScene";
    public const string KEY_TUTORIAL = "TutorialLevel";
    public const string VALUE_TUTORIAL_FIRST = "First";
    public const string VALUE_TUTORIAL_STAGE_CLEAR = "StageClear";
    public const string VALUE_TUTORIAL_DECK_CLEAR = "DeckClear";
    public const string VALUE_TUTORIAL_EQUIP_ON_OFF_CLEAR = "EquipOnOffClear";
    public const string VALUE_TUTORIAL_ALL_CLEAR = "AllClear";

    public const string EQUIP_ITEM_INFO_BUILDUP_MATERIAL_START_TEXT = "強化素材";
    public const string SELL = "販売";
    public const string SELL_CONFIRM = "本当に売却しますか？";
    public const string SELL_CONFIRM_RARE_3_OVER = "選択した装備の中に★３以上の装備があります\n\n本当に売却しますか？";

    #region -- ポップアップ
    public const string CONTINUE_MOONSTONE_MSG = "ムーンストーン１個を使って\nコンティニューしますか？";
    #endregion

    public const string REMAIN_WORD = "残り";
    /// <summary>
    /// HOUR, MINUTE and DAY each take a single number in {0}. REMAIN_WORD and TIME_LESS_THEN are
    /// bare words with no placeholder.
    /// </summary>
    public const string HOUR = "{0}時間";
    public const string MINUTE = "{0}分";
    public const string DAY = "{0}日";
    public const string TIME_LESS_THEN = "以内";

    public const string INVENTORY_FULL = "装備の最大所持数を超えました。";
    /// <summary>
    /// {0:N0} formats a number with group separators and no decimal places. For example, 12345
    /// becomes "12,345位" in a culture that groups with commas, so the output depends on the current
    /// culture. RANK_LAST adds 以下 after the same number, and SCORE and MONEY use the same
    /// specifier.
    /// </summary>
    public const string RANK = "{0:N0}位";
    public const string RANK_LAST = "{0:N0}位以下";
    public const string SCORE = "{0:N0}点";
    public const string REMAIN = "あと";
    /// <summary>
    /// Mission reset notices matching the daily, weekly and monthly labels above.
    /// </summary>
    public const string MISSION_TIP_DAILY = "ミッションは毎日０時に更新します。";
    public const string MISSION_TIP_WEEKLY = "ミッションは毎週月曜日に更新します。";
    public const string MISSION_TIP_MONTHLY = "ミッションは毎月１日に更新します。";
    public const string MISSION_TIP_COMMON = "";

    public const string DESP_RANKING_REWARD = "ランキング報酬は期間終了後、ギフトに届きます。";
    public const string DESP_SCORE_REWARD = "貢献度報酬は達成した時にギフトに届きます。";

    /// <summary>
    /// Quiz difficulty labels. The gap between the two words is a full-width space, not an ASCII
    /// one.
    /// </summary>
    public const string QUIZ_LEVEL_1 = "難易度　下";
    public const string QUIZ_LEVEL_2 = "難易度　中";
    public const string QUIZ_LEVEL_3 = "難易度　上";
    public const string PERIOD_EXPIRED = "期間中ではありません";

    public const string NOTHING = "無し";
    public const string WORLD_LIMIT_LEVEL = "入場レベル";
    /// <summary>
    /// {0} is the required level, shown after a blank line.
    /// </summary>
    public const string NOT_ENOUGH_LEVEL = "レベルが足りません\n\n必要レベル：{0}";
    public const string REQUIRE_LEVEL = "必要なレベル";    
    public const string CARD_EQUIP_MOVE = "このカードの装備を変更しますか？";
    public const string CAUTION_CARD_EQUIP_CANCEL = "装備の変更がまだ終わっていません。\n装備の変更をキャンセルしますか？";
    /// <summary>
    /// {0} is the cleared world's name and {1} the reward received.
    /// </summary>
    public const string WORLD_CLEAR_REWARD = "{0}のクリアで\n{1}を手に入れました。\n（ギフトボックスで確認できます）";
    /// <summary>
    /// {0} is the old level and {1} the new one, with [ff2600] marking the new value and [431b00]
    /// following it. The MAX_UP variant needs four arguments, where {2} and {3} are the old and new
    /// sun stone cap. Passing it only two throws a FormatException.
    /// </summary>
    public const string USER_LEVEL_UP_SUNSTONE_FULL = "おめでとうございます！\n\nレベルアップ {0}>[ff2600]{1}[431b00]\nサンストーンが全回復されました。";
    public const string USER_LEVEL_UP_SUNSTONE_FULL_AND_MAX_UP = "おめでとうございます！\n\nレベルアップ {0}>[ff2600]{1}[431b00]\nサンストーン上限アップ {2}>[ff2600]{3}[431b00]\n\nサンストーンが全回復しました。";
    public const string USER_LEVEL_UP_REWARD = "報酬で{0}を手に入れました。";
    public const string MOON_STONE = "ムーンストーン";
    public const string GACHA_TICKET = "ガチャチケット";
    public const string SUN_STONE = "サンストーン";
    public const string GOLD = "ゴールド";
    /// <summary>
    /// The retire warning highlights one word with the same [da5100]/[431b00] pairing used in the
    /// equipment alert.
    /// </summary>
    public const string INGAME_RETIRE = "本当に撤退しますか？\n\nクエストで獲得した[da5100]アイテム[431b00]は\n無くなります";
    /// <summary>
    /// {0} is the maintenance start and {1} its end. Both are inserted as given, so the caller
    /// decides their format.
    /// </summary>
    public const string MAINTENANCE_FORMAT = "メンテナンス中\n\n日時\n {0} から {1}";
    public const string MAINTENANCE = "メンテナンス中です\n\nタイトル画面に戻ります";
    public const string NOT_REGIST_DEVICE_RETURN_TITLE = "登録されていないデバイスです\n\nタイトル画面に戻ります";
    /// <summary>
    /// {0} and {1} are the old and new equipment slot cap, separated by a full-width ＞. The
    /// level-up texts use an ASCII &gt; instead.
    /// </summary>
    public const string INVENTORY_UPGRADE_COMPLETE = "装備枠上限をアップしました。\n\n装備枠 {0}＞{1}";
    public const string ATTACK = "攻撃";
    public const string CRITICAL = "会心";
    public const string HP = "体力";
    public const string INVALID_DATA_CONTINUE_CODE = "正しい引き継ぎのパスワードを入力してください";
    public const string CLIPBOARD_COPY_COMPLETE = "クリップボードにコピーをしました";
    
    public const string PRIVACY_CHECK_PLZ = "利用規約に同意をチェックしてください";
    public const string DATA_CONTINUE_COMPLETE = "データ引き継ぎが成功しました\n\nタイトル画面に戻ります";
    public const string CACHE_CLEAR_YES_NO = "キャッシュを削除しますか？\nタイトル画面に移動して\nリソースのロードがもう一度行われます";
    public const string MONEY = "{0:N0}円";
    public const string CANT_CONTINUE_MOVE_SCENE = "ムーンストーンが足りません\nホームに戻ります";
    /// <summary>
    /// This text opens with [431b00] before any highlight, unlike the other marked-up messages, and
    /// highlights two words.
    /// </summary>
    public const string CONTINUE_NO = "[431b00]クエストで獲得した\n[da5100]アイテム[431b00]と[da5100]ゴールド[431b00]は無くなります。\n\nよろしいですか？";

    public const string MULTI_RANKING_REWARD_TITLE = "ランキング報酬";
    /// <summary>
    /// {0} is the ranking reward received.
    /// </summary>
    public const string MULTI_RANKING_REWARD_DESC = "おめでとうございます!\nランキングに入りました\n\n報酬で{0}を手に入れました。\n（ギフトボックスで確認できます）";

    /// <summary>
    /// Four balance type captions, each ending in the ASCII word Type.
    /// </summary>
    public const string BALANCE_ATTACK = "攻撃Type";
    public const string BALANCE_HP = "体力Type";
    public const string BALANCE_CRITICAL = "会心Type";
    public const string BALANCE_BALANCE = "バランスType";
    public const string DECK = "デッキ";
    public const string EVENT_STAGE_COUNT_ZERO = "現在、開催中のイベントはありません";
    public const string EVENT_EXPIRED = "イベントの期間ではありません";

    public const string MASTER_DATA_VERSION_ERROR_UPDATE = "クライアントバージョンのアップデートが必要です。\n\nタイトル画面に戻ります";

    /// <summary>
    /// {0} is the level up to which the halved sun stone cost applies.
    /// </summary>
    public const string MULTI_HALF_SUNSTONE = "レベル{0}まで！\nサンストーン1/2消費";
    public const string ALREADY_CARD_EVOLUTION_MAX = "これ以上進化はできません";


    /// <summary>
    /// 獲得
    /// </summary>
    public const string GET = "獲得";

    /// <summary>
    /// 召喚
    /// </summary>
    public const string SUMMON = "召喚";

    /// <summary>
    /// ムーンストーン購入成功
    /// </summary>
    public const string MOONSTONE_BUY_SUCCESS = "購入に成功しました";

    /// <summary>
    /// ムーンストーン購入失敗
    /// </summary>
    public const string MOONSTONE_BUY_FAILED = "購入に失敗しました";

    /// <summary>
    /// ムーンストーンの購入確認
    /// </summary>
    public const string MOONSTONE_BUY_CONFIRM = "{0}を購入しましか？";


    /// <summary>
    /// 何にも選択されてない
    /// </summary>
    public const string SELECT_CARD_FIRST = "カードを選択してください";
    /// <summary>
    /// Shown when a drawn card is already owned; GACHA_CARD_DUPLICATE_ITEM_NAME is the caption
    /// paired with it by name.
    /// </summary>
    public const string GACHA_CARD_DUPLICATE_ITEM_DESC = "既にカードを持っているため、\nこのアイテムに変換されました\n\n（ギフトボックスで確認できます）";
    public const string GACHA_CARD_DUPLICATE_ITEM_NAME = "カード変換";

    public const string GACHA_TICKET_USE_CONFIRM = "ガチャチケットを使って引きますか？";
    public const string PLZ_NICKNAME_INPUT = "ニックネームを入力してください";
    public const string CLIENT_VERSION_DIFFERENCE = "クライアントのバージョンが違います。アプリのアップデートが必要です。";
    public const string CARD_EVOLUTION_CONFIRM = "カードの進化を行いますか？";

    /// <summary>
    /// 交換
    /// </summary>
    public const string EXCHANGE_REMAIN_STOCK_COUNT = "在庫";
    /// <summary>
    /// COUNT has the same text as TXT_ITEM_CNT but is a separate field.
    /// </summary>
    public const string COUNT = "個";
    public const string NOT_ENOUGH_EXCHANGE_MONEY = "必要なアイテム数が足りません";
    /// <summary>
    /// {0} is the name of the item being exchanged.
    /// </summary>
    public const string EXCHANGE_ITEM_CONFIRM = "{0}を交換しますか？";
    public const string STAGE_TOKEN_EXPIRED = "時間切です\nホームに戻ります";
    public const string CHEAT_DECTECT = "不正行為が検出されました";
    public const string ERROR_SETTING_FILE_DOWNLOAD = "設定データを取得できません。\n\nネットワークの環境がいい所で試してください";
    public const string ALREADY_EQUIPED_ITEM = "使用中の装備アイテムは選択できません";
    public const string USER_TOKEN_EXPIRED = "サーバーから接続が切断されました。";
    public const string LONG_TIME_PAUSE = "長時間プレイしてなかったため、\nホームに戻ります。";

    public const string EXCHANGE_ITEM_COMPLETE = "交換に成功しました";
    public const string LOGIN_BONUS_GET_TITLE = "ログインボーナス";
    /// <summary>
    /// {0} is the login bonus reward, followed by a note about where to find it.
    /// </summary>
    public const string LOGIN_BONUS_GET_DESC = "ログインボーナスで\n{0}を手に入れました。\n\n（ギフトボックスで確認できます）";
    public const string APPLICATION_CLOSE = "ゲームを終了しますか？";
    public const string TERMS_OF_USE = "利用規約";
    public const string EVENT = "イベント";
    public const string HELP = "ヘルプ";
    public const string DETAIL = "詳細";
    public const string SHOP_LAW1 = "特定商取引に基づく表示";
    public const string SHOP_LAW2 = "資金決済法に基づく表示";

    public const string NICK_NAME_INVALID_LENGTH = "2文字以上入力してください";
    /// <summary>
    /// {0} receives the characters that were rejected. NICK_NAME_INVALID_LENGTH above has no
    /// placeholder, and its minimum of two characters is only stated in the text.
    /// </summary>
    public const string NICK_NAME_INVALID_WORD = "不適切な表現が含まれています\n\n対象文字 : {0}";


    public const string STORE_CLOSED = "ストアの情報が見つかりません。アプリを再起動してください";


    public const string REVIEW_TITLE = "ファンクルーからのお願い";
    public const string REVIEW_ME = "ゲームは楽しんでいただけてるでしょうか？ もしよろしければ、レビューを書いてくださるとすごく嬉しいです(⌒▽⌒)";
    public const string REVIEW_YES = "書く";
    public const string REVIEW_NO = "書かない";
    public const string REVIEW_REMIND = "後で";
}
