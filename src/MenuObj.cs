using UnityEngine;

/// <summary>
/// Immutable after construction, because every property has a private setter assigned only here.
/// </summary>
public class MenuObj
{
    public MenuObj(int index, MenuType type, string iconImg, string name, string sceneName)
    {
        MIndex = index;
        MType = type;
        IconImg = iconImg;
        MenuName = name;
        MoveToSceneName = sceneName;
    }

    /// <summary>
    /// 메뉴 인덱스
    /// </summary>
    public int MIndex { get; private set; }

    /// <summary>
    /// 메뉴 타입
    /// </summary>
    public MenuType MType { get; private set; }

    /// <summary>
    /// 메뉴 이미지 이름
    /// </summary>
    public string IconImg { get; private set; }

    /// <summary>
    /// 메뉴 이름
    /// </summary>
    public string MenuName { get; private set; }

    /// <summary>
    /// 메뉴 선택시, 동작하는 씬
    /// </summary>
    public string MoveToSceneName { get; private set; }
}
