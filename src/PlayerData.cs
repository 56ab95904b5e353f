/*
 * Writes the current user's name, id and key to PlayerPrefs and flushes them to disk.
 */
using UnityEngine;

public class PlayerData : SingeltonBase<PlayerData>
{
    public void SavePlayerPrefs()
    {
        UserAccount user = GameManager.Instance.User;
        PlayerPrefs.SetString("username", user.userName);
        PlayerPrefs.SetString("userid", user.userID);
        PlayerPrefs.SetString("userkey", user.userKey);
        PlayerPrefs.Save();
    }
}
