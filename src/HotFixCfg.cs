/*
 * Downloads a JSON config file from the CDN in a coroutine, parses it into a HotFixCfg and keeps
 * it in a process-wide singleton. Callers must start the download with GetHotfixCfgFromCDN. Until
 * a download has been parsed successfully, every accessor returns a fixed default instead of
 * config data, and IsInit reports false. Failed downloads and parse errors are only logged, so the
 * previous state stays in place.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class SvrTitle
{
    public int ServerId;
    public string Pargma1;
    public string Pargma2;
    public string sprite;
    public int Mode;
    public int Width;
    public int Height;
    public int X;
    public int Y;
    public int Z;

    /// <summary>
    /// Mode values 0 to 3 each match exactly one of these four checks, and any other value matches
    /// none of them.
    /// </summary>
    public bool IsCDNTex()
    {
        return Mode == 0;
    }

    public bool IsPkgTex()
    {
        return Mode == 1;
    }

    public bool IsAtlas()
    {
        return Mode == 2;
    }

    public bool IsAtlasAni()
    {
        return Mode == 3;
    }
}

public class HotFixCfg
{
    public bool ClientDataByThread;
    public bool PublicDataByThread;
    
    public string MaintainSvrTime;
    
    public bool OpenLog;

    public bool OpenGM;
    public SvrTitle[] SvrTitles;
}

public class HotfixCfgMgr
{
    private static readonly HotfixCfgMgr m_sInstance = new HotfixCfgMgr();

    public static HotfixCfgMgr Instance { get { return m_sInstance; } }

    private string cfgName = "hotfixcfg.txt";
    
    private HotFixCfg mHotFixCfg;
    
    public SvrTitle[] GetSvrTitles()
    {
        return mHotFixCfg != null ? mHotFixCfg.SvrTitles : null;
    }

    public bool IsLoadClientDataByThread()
    {
        return mHotFixCfg != null ? mHotFixCfg.ClientDataByThread : false;
    }

    public bool IsLoadPublicDataByThread()
    {
        return mHotFixCfg != null ? mHotFixCfg.PublicDataByThread : false;
    }

    /// <summary>
    /// Unlike the other flags, logging defaults to true while no config is loaded.
    /// </summary>
    public bool IsOpenLog()
    {
        return mHotFixCfg != null ? mHotFixCfg.OpenLog : true;
    }

    public bool IsOpenGM()
    {
        return mHotFixCfg != null ? mHotFixCfg.OpenGM : false;
    }
    
    public string GetMainSvrTime()
    {
        return mHotFixCfg != null ? mHotFixCfg.MaintainSvrTime : string.Empty;
    }

    private string GetCfgUrl()
    {
        string cdnUrl = URLConfig.Instance.GetCDNURL();
        // Development builds and the editor read from the dev folder and all other builds read
        // from multi. The timestamp is added to the file name only, after the CDN base URL.
        if (EnvUtils.IsDEVELOPMENT_BUILD() || EnvUtils.IsUnity_Editor())
        {
            return cdnUrl + "/Formal/dev/" + DownloadHelper.AddTimestampToUrl(cfgName);
        }
        else
        {
            return cdnUrl + "/Formal/multi/" + DownloadHelper.AddTimestampToUrl(cfgName);
        }
    }
    
    //主要基础展示信息是否下载完成
    public bool IsInit()
    {
        return mHotFixCfg != null;
    }
    
    public void GetHotfixCfgFromCDN()
    {
        StartCoroutineManager.inst.StartCoroutine(DownSvrTitleCfgCo());
    }

    private IEnumerator DownSvrTitleCfgCo()
    {
        string cfgUrl = GetCfgUrl();
        var req = UnityWebRequest.Get(cfgUrl);
        yield return req.SendWebRequest();
        // An empty error string counts as success. On failure mHotFixCfg is left untouched, so the
        // accessors keep their defaults or the last loaded values.
        if (string.IsNullOrEmpty(req.error))
        {
            if (EnvUtils.IsDEVELOPMENT_BUILD() || EnvUtils.IsUnity_Editor())
            {
                Debug.Log("<color=green>### DownSvrTitleCfgCo : " + req.downloadHandler.text + "</color>");
            }

            InitHotFixCfg(req.downloadHandler.text);
        }
        else
        {
            LogModule.ErrorLog("### DownSvrTitleCfgCo  " + req.error + " " + cfgUrl);
        }
        req.Dispose();
    }

    private void InitHotFixCfg(string jsonStr)
    {
        try
        {
            // The text is parsed into generic JSON first, then serialized again and mapped onto
            // HotFixCfg. Any exception is caught and logged, which leaves the earlier config in
            // place.
            var data = JsonMapper.ToObject(jsonStr);
            if (data != null)
            {
                mHotFixCfg = JsonMapper.ToObject<HotFixCfg>(data.ToJson());
            }
        }
        catch (Exception e)
        {
            LogModule.ErrorLog("### " + e + " " + jsonStr);
        }
    }
}
