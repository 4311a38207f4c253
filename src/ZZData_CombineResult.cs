// 합성결과 정보
[System.Serializable]
public class ZZData_CombineResult
{
    /// <summary>
    /// The combine's success flag, read together with equipId.
    /// </summary>
    public bool isSuccess;
    public int equipId;
}
