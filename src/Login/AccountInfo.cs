using UnityEngine;

/// <summary>
/// The account the player logs in with: typed in the editor, else the channel SDK's.
/// </summary>
public static class AccountInfo
{
    public static string Account = "";

    /// <summary>
    /// Takes the account of the logged-in channel SDK and hands it to the login screen (the SDK's
    /// token is the account).
    /// </summary>
    public static void StartGetAccount()
    {
        Account = ChanConnector.GetAccount();
        GameObject ui = UIManager.GetUIByUIInfo(UIInfo.LoginUI);
        LoginUI login = ui != null ? ComponentFactory.Inst.GetComponent<LoginUI>(ui) : null;
        if (login != null)
            login.SDKLoginSuccess(Account);
    }
}
