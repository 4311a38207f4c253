using UnityEngine;
using System;
using System.Security.Cryptography;
using System.Text;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

public class PlayerData : MonoBehaviour {

    /// <summary>
    /// 플레이어에 대한 모든 정보를 저장하는 함수(PlayerPrefs를 이용함)
    /// </summary>
    /// <param name="player">플레이어의 모든 데이터를 포함하는 객체</param>
    /// <param name="key">데이터를 식별하기 위해 사용함</param>
    public static void SavePlayerData(ZZDP_Player player, string key )
    {
        BinaryFormatter bf = new BinaryFormatter();
        MemoryStream stream = new MemoryStream();

        // ZZDP_Player and everything it references must be marked Serializable, or Serialize
        // throws.
        bf.Serialize(stream, player);

        // GetBuffer returns the whole internal buffer, which can extend past Length, so the stored
        // text may carry unused trailing bytes.
        PlayerPrefs.SetString(key, Convert.ToBase64String(stream.GetBuffer()));
    }

    /// <summary>
    /// 플레이어의 모든 정보를 불러온다.
    /// </summary>
    /// <param name="key">플레이어 데이터의 키값</param>
    /// <returns>플레이어의 정보를 가진 객체</returns>
    public static ZZDP_Player GetPlayerData(string key)
    {
        ZZDP_Player player = null;
        string savedData = PlayerPrefs.GetString(key);
 
        // GetString returns an empty string for a missing key, so a missing key gives null here.
        if (!string.IsNullOrEmpty(savedData))
        {
            BinaryFormatter bf = new BinaryFormatter();
            MemoryStream stream = new MemoryStream(Convert.FromBase64String(savedData));
            player = (ZZDP_Player)bf.Deserialize(stream);
        }
 
        return player;
    }

    /// <summary>
    /// PlayerPrefs.DeletAll()을 실행한다.
    /// </summary>
    public static void DeleteAll()
    {
        // Clears every PlayerPrefs entry, both the hashed encrypted keys and those written by
        // SavePlayerData.
        PlayerPrefs.DeleteAll();
    }

    /// <summary>
    /// PlayerPrefs에 저장된 데이터를 키에따라 삭제한다.
    /// </summary>
    /// <param name="key">저장된 데이터의 키</param>
    public static void DeleteEncryptKey(string key)
    {
        // Values are stored under the hashed key, so the same hashing as SetEncryptString is
        // needed for the delete to match.
        string hashKey = GetHashKey(key);

        PlayerPrefs.DeleteKey(hashKey);
    }

    /// <summary>
    /// 문자형을 암호화하여 저장하는 함수
    /// </summary>
    /// <param name="key">암호화할 데이터의 키값</param>
    /// <param name="value"> 암호화 데이터</param>
    public static void SetEncryptString(string key, string value)
    {
        string hashKey = GetHashKey(key);

        byte[] plainData = Encoding.UTF8.GetBytes(value);

        TripleDES des = new TripleDESCryptoServiceProvider();
        // The MD5 output is 16 bytes, a valid two-key TripleDES length.
        des.Key = GetSecretValue(); // TripleDES의 키값은 8byte 배수이어야 하므로 MD5를 통해 암호화된 데이터를 이용
        // Key and mode must match GetDecryptString exactly, or decryption fails on padding.
        des.Mode = CipherMode.ECB;

        ICryptoTransform transform = des.CreateEncryptor();
        byte[] encryptedData = transform.TransformFinalBlock(plainData, 0, plainData.Length);

        string savedData = Convert.ToBase64String(encryptedData);

        PlayerPrefs.SetString(hashKey, savedData);

        Debug.Log(string.Format("set data !! hashKey: {0} encryptedData : {1}", hashKey, savedData));
    }

    /// <summary>
    /// 암호화된 '문자형' 데이터를 얻는다.
    /// </summary>
    /// <param name="key">암호화된 데이터의 키값</param>
    /// <returns>문자형 데이터</returns>
    public static string GetDecryptString(string key)
    {
        string hashKey = GetHashKey(key);

        // Returns null for an absent key, which keeps it distinct from a stored empty string.
        if (!PlayerPrefs.HasKey(hashKey))
        {
            return null;
        }

        string savedData = PlayerPrefs.GetString(hashKey);
        byte[] encryptedData = Convert.FromBase64String(savedData);

        TripleDES des = new TripleDESCryptoServiceProvider();
        des.Key = GetSecretValue();
        des.Mode = CipherMode.ECB;

        ICryptoTransform transform = des.CreateDecryptor();
        // Throws CryptographicException if the data was not written with the same key and mode.
        byte[] plainData = transform.TransformFinalBlock(encryptedData, 0, encryptedData.Length); // 복호화

        string loadData = Encoding.UTF8.GetString(plainData);

        Debug.Log(string.Format("get data!! hashKey: {0}", hashKey));

        return loadData;
    }

    /// <summary>
    /// 기본키로 사용할 조합키를 만든다.
    /// </summary>
    /// <returns>TripleDES 키값</returns>
    private static byte[] GetSecretValue()
    {
        // Deterministic: every call yields the same 16 bytes.
        MD5 md5 = new MD5CryptoServiceProvider();

        byte[] keyPass = md5.ComputeHash(Encoding.UTF8.GetBytes("SECRET_PLACEHOLDER"));

        return keyPass;
    }

    /// <summary>
    /// 키값에 대한 해쉬를 구한다.
    /// </summary>
    /// <param name="key">원본문자</param>
    /// <returns>해쉬키값</returns>
    private static string GetHashKey(string key)
    {
        MD5 md5 = MD5.Create();
        byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(key));

        // The raw hash bytes are read as UTF-8. Invalid sequences decode to U+FFFD, so the name is
        // not hex and its length varies.
        return Encoding.UTF8.GetString(hash);
    }
}
