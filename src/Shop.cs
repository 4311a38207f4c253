using UnityEngine;
using System;

/// <summary>
/// 상점
/// </summary>
public abstract class Shop
{
    public const int RECOVERY_SUN_NEED_MOON = 1;
    public const int EXTENSION_INVENTORY_NEED_MOON = 1;
    public const int EXTENSION_INVENTORY_NUM = 4;
    /// <summary>
    /// 구매할 수 있는지 확인
    /// </summary>
    /// <param name="hasMoney">보유 골드</param>
    /// <returns>구매가능 여부</returns>
    public virtual bool IsAvailableExecute(int hasMoney)
    {
        // Equal counts as affordable; for example, Price 100 with hasMoney 100 returns true. The
        // caller must pass the balance for this shop's currency Type.
        return (Price <= hasMoney);
    }

    /// <summary>
    /// Never assigned in this class, so a subclass that reads it must set it first.
    /// </summary>
    protected ZZDP_Player player;

    /// <summary>
    /// 상점 아이템
    /// </summary>
    public ShopItem SItem { get; protected set; }

    /// <summary>
    /// 아이콘
    /// </summary>
    public string IconImg { get; protected set; }

    /// <summary>
    /// 버튼 문구
    /// </summary>
    public string ButtonTxt { get; protected set; }

    /// <summary>
    /// 이름 문구
    /// </summary>
    public string LabelName { get; protected set; }

    /// <summary>
    /// 상점 화폐 종류
    /// </summary>
    public ShopCurrencyType Type { get; protected set; }

    /// <summary>
    /// 가격
    /// </summary>
    public int Price { get; protected set; }

    /// <summary>
    /// 확인팝업 메세지 내용
    /// </summary>
    public string ViewMsgBefore { get; protected set; }

    /// <summary>
    /// 작동 후 보여줄 팝업
    /// </summary>
    public string ViewMsgAfter { get; protected set; }

    /// <summary>
    /// 확인이벤트
    /// </summary>
    public string ConfirmEvent { get; protected set; }

    /// <summary>
    /// 이벤트 실행 후 확인팝업 내용
    /// </summary>
    public string AlertMsg { get; protected set; }

    /// <summary>
    /// 구매
    /// </summary>
    /// <returns>실행 결과</returns>
    public abstract bool Execute();
}
