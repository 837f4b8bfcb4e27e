using System;
using UnityEngine;

/// <summary>
/// A game server of the server list, and the view of one (children "Name", "State", "Title").
/// The list (URLConfig.GetFwqlistURL) is tab-separated: a line of column names, then
/// ID, Name, State, Host, Port per server.
/// </summary>
public class ServerItemProperty : ComponentBase
{
    public const int STATE_MAINTAIN = 0;
    public const int STATE_NEW = 3;
    private static readonly string[] StateSprites = { "svr_state_maintain", "svr_state_smooth", "svr_state_busy", "svr_state_new" };

    public int IndexNumber;
    public string Name = "";
    public int State;
    public string Host;
    public int Port;
    public Action<ServerItemProperty> OnSelect;

    public static ServerItemProperty Parse(string row)
    {
        string[] part = row.Split('\t');
        return new ServerItemProperty { IndexNumber = int.Parse(part[0]), Name = part[1], State = int.Parse(part[2]), Host = part[3], Port = int.Parse(part[4]) };
    }

    /// <summary>
    /// Shows the server (null: none) on this view, without a title until UpdateSvrTitle.
    /// </summary>
    public void Show(ServerItemProperty data)
    {
        IndexNumber = data != null ? data.IndexNumber : -1;
        Name = data != null ? data.Name : "";
        State = data != null ? data.State : STATE_MAINTAIN;
        Host = data != null ? data.Host : null;
        Port = data != null ? data.Port : 0;
        Transform t = transform.Find("Name");
        if (t != null) t.GetComponent<UILabel>().text = Name;
        t = transform.Find("State");
        if (t != null) t.GetComponent<UISprite>().spriteName = data != null && State >= 0 && State < StateSprites.Length ? StateSprites[State] : "";
        UIChecker.SetActive(transform.Find("Title")?.gameObject, false);
        UIEventListener.Get(gameObject).onClick = go => { if (OnSelect != null) OnSelect(this); };
    }

    /// <summary>
    /// Shows the server's title decoration: the texture (CDN or packaged) or the atlas sprite, at the
    /// configured offset and size. A texture not downloaded leaves the title hidden.
    /// </summary>
    public void UpdateSvrTitle(SvrTitle title, Texture tex, PreloadRsTask task)
    {
        Transform t = transform.Find("Title");
        if (t == null)
            return;
        bool atlas = title.IsAtlas() || title.IsAtlasAni();
        UISprite sprite = t.GetComponent<UISprite>();
        UITexture uiTex = t.GetComponent<UITexture>();
        if (sprite != null) { sprite.spriteName = atlas ? title.sprite : ""; sprite.SetDimensions(title.Width, title.Height); }
        if (uiTex != null) { uiTex.mainTexture = atlas ? null : tex; uiTex.SetDimensions(title.Width, title.Height); }
        t.localPosition = new Vector3(title.X, title.Y, title.Z);
        t.gameObject.SetActive(atlas ? task != null : tex != null);
    }
}
