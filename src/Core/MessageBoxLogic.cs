using System;
using UnityEngine;

/// <summary>
/// The OK/Cancel box (UI MessageBox). Labels: 0 title, 1 content; buttons: 0 OK, 1 Cancel. Each
/// button closes the box, then runs its callback. A box opened with no title shows the first
/// text as its content.
/// </summary>
public partial class MessageBoxLogic : ComponentBase
{
    private static string s_Title, s_Content;
    private static Action<object> s_OnOK, s_OnCancel;
    private static object s_Param;
    private static string s_OKText, s_CancelText;

    private UILabel m_Title, m_Content, m_OKLabel, m_CancelLabel;
    private string m_OKDefault, m_CancelDefault;

    public delegate void OnOKClickParam(object param);
    public delegate void OnCancelClickParam(object param);

    public static void OpenOKCancelBox(string title, string content, Action ok, Action cancel)
    {
        Open(title, content, ok == null ? (Action<object>)null : o => ok(), cancel == null ? (Action<object>)null : o => cancel(), null);
    }

    public static void OpenOKCancelBox(string title, string content, Action<object> ok, Action<object> cancel, object param)
    {
        Open(title, content, ok, cancel, param);
    }

    /// <summary>
    /// The full form: the text, then the title (null: none); OK gets okParam, Cancel gets
    /// cancelParam; okText/cancelText name the buttons (null: the view's). Alignment and size are
    /// the view's.
    /// </summary>
    public static void OpenOKCancelBox(string text, string title, OnOKClickParam ok, OnCancelClickParam cancel, object okParam, object cancelParam,
        NGUIText.Alignment align, int width, int height, string okText, string cancelText)
    {
        Open(title ?? "", text, ok == null ? (Action<object>)null : o => ok(okParam), cancel == null ? (Action<object>)null : o => cancel(cancelParam), null, okText, cancelText);
    }

    private static void Open(string title, string content, Action<object> ok, Action<object> cancel, object param, string okText = null, string cancelText = null)
    {
        if (content == null) { content = title; title = ""; }
        s_Title = title; s_Content = content; s_OnOK = ok; s_OnCancel = cancel; s_Param = param;
        s_OKText = okText; s_CancelText = cancelText;
        if (!UIManager.ShowUI(UIInfo.MessageBox)) return;
        MessageBoxLogic box = ComponentFactory.Inst.GetComponent<MessageBoxLogic>(UIManager.GetUIByUIInfo(UIInfo.MessageBox));
        if (box != null) box.Refresh();
    }

    public override void Awake()
    {
        AttributeList attr = GetAttrList();
        m_Title = attr.m_lstLabel[0];
        m_Content = attr.m_lstLabel[1];
        attr.m_lstUIButton[0].onClick.Add(new EventDelegate(OnOKClick));
        attr.m_lstUIButton[1].onClick.Add(new EventDelegate(OnCancelClick));
        m_OKLabel = ButtonLabel(attr.m_lstUIButton[0]);
        m_CancelLabel = ButtonLabel(attr.m_lstUIButton[1]);
        if (m_OKLabel != null) m_OKDefault = m_OKLabel.text;
        if (m_CancelLabel != null) m_CancelDefault = m_CancelLabel.text;
        Refresh();
    }

    private void Refresh()
    {
        m_Title.text = s_Title ?? "";
        m_Content.text = s_Content ?? "";
        if (m_OKLabel != null) m_OKLabel.text = s_OKText ?? m_OKDefault;
        if (m_CancelLabel != null) m_CancelLabel.text = s_CancelText ?? m_CancelDefault;
    }

    private static UILabel ButtonLabel(UIButton button)
    {
        Transform label = button.transform.Find("Label");
        return label != null ? label.GetComponent<UILabel>() : null;
    }

    private static void Close(Action<object> callback)
    {
        object param = s_Param;
        s_OnOK = s_OnCancel = null;
        s_Param = null;
        UIManager.CloseUI(UIInfo.MessageBox);
        if (callback != null) callback(param);
    }

    private void OnOKClick() { Close(s_OnOK); }
    private void OnCancelClick() { Close(s_OnCancel); }
}

/// <summary>
/// The floating tip (UI MessageTip, a tip screen): shows a client string for a few seconds.
/// </summary>
public class MessageTipManager
{
    public const float ShowSeconds = 2f;
    private static int s_TimerId = -1;

    public static void ShowTips(int dictId)
    {
        ShowTips(StrDictionary.GetClientDictionaryString(dictId));
    }

    public static void ShowTips(int dictId, params object[] args)
    {
        ShowTips(StrDictionary.GetClientDictionaryString(dictId, args));
    }

    public static void ShowTips(string text)
    {
        LogModule.DebugLog("tip: " + text);
        if (!UIManager.ShowUI(UIInfo.MessageTip)) return;
        AttributeList attr = UIManager.GetUIByUIInfo(UIInfo.MessageTip).GetComponent<AttributeList>();
        if (attr != null && attr.m_lstLabel.Count > 0) attr.m_lstLabel[0].text = text;
        if (s_TimerId >= 0) TimerManager.Inst.RemoveTimer(s_TimerId);
        s_TimerId = TimerManager.Inst.AddTimer(ShowSeconds, 0, 1, o => { s_TimerId = -1; UIManager.CloseUI(UIInfo.MessageTip); });
    }

    public void CleanUp()
    {
        if (s_TimerId >= 0) TimerManager.Inst.RemoveTimer(s_TimerId);
        s_TimerId = -1;
        UIManager.CloseUI(UIInfo.MessageTip);
    }
}
