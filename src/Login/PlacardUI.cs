/*
 * Fills the notice popup from a downloaded notice file. Awake wires the close button and starts
 * the download on the shared coroutine runner. The coroutine loads the text into the notice table,
 * then reuses or clones one item per row under Table and fills its labels. The static inst can
 * only be cleared by the popup it points at.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// The notice popup: the rows of the notice file (URLConfig.GetNoticeURL, read into Tab_gonggao), one
/// "Table/Notice_&lt;id&gt;" item each, cloned from "Table/Item". Its close button fires Event_ClosePlacard.
/// </summary>
public partial class PlacardUI
{
    public override void Awake()
    {
        inst = this;
        UIEventListener.Get(transform.Find("CloseBtn").gameObject).onClick = go => CEventManager.Instance.FireEvent(EEventType.Event_ClosePlacard);
        StartCoroutineManager.inst.StartCoroutine(DownloadNotice());
    }

    public override void OnDestroy()
    {
        // Clears only its own registration, so a newer popup's reference survives this one being
        // destroyed.
        if (inst == this)
            inst = null;
    }

    private IEnumerator DownloadNotice()
    {
        UnityWebRequest req = UnityWebRequest.Get(URLConfig.Instance.GetNoticeURL());
        yield return req.SendWebRequest();
        if (!string.IsNullOrEmpty(req.error))
        {
            LogModule.ErrorLog("### notice: " + req.error);
            yield break;
        }
        Tab_gonggaoProvider.Instance.Load(req.downloadHandler.text);
        // The coroutine runs on the shared runner, so the popup may be destroyed during the
        // download; the notice table is loaded anyway.
        if (gameObject == null)
            yield break;
        Transform table = transform.Find("Table");
        GameObject template = table.Find("Item").gameObject;
        foreach (Tab_gonggao row in Tab_gonggaoProvider.Instance.ListData)
        {
            Transform t = table.Find("Notice_" + row.ID);
            // Rows sharing an ID reuse one item, so the last such row's text wins.
            GameObject go = t != null ? t.gameObject : Instantiate(template, table);
            go.name = "Notice_" + row.ID;
            go.SetActive(true);
            SetLabel(go, "Name", row.Name);
            SetLabel(go, "RightTitle", row.RightTitle);
            SetLabel(go, "Content", row.Content);
            SetLabel(go, "SignatureName", row.SignatureName).SetActive(row.SignatureVisible);
            SetLabel(go, "SignatureDate", row.SignatureDate).SetActive(row.SignatureVisible);
        }
        table.GetComponent<UITable>().repositionNow = true;
    }

    private static GameObject SetLabel(GameObject item, string child, string text)
    {
        Transform t = item.transform.Find(child);
        t.GetComponent<UILabel>().text = text;
        return t.gameObject;
    }
}
