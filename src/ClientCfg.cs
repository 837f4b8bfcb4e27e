/*
 * Downloads a JSON document from the URL that URLConfig gives, reads its "clientcfg" array into
 * ClientCfg objects with LitJson, and picks the entry for the current platform and channel,
 * falling back to that platform's default entry. The choice is stored in the static MyClientCfg,
 * and the caller's callback is told whether one was found. The download runs as a coroutine on
 * StartCoroutineManager.inst, so GetClientCfg returns before any result exists. Read MyClientCfg
 * only after the callback. Flag properties hold strings, and the Is helpers treat only the exact
 * text "true" as on.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;
using LitJson;
using System;
using UnityEngine.Networking;

/* 
 登录前获取客户端配置信息
 */
public class ClientCfg
{
    //平台
    public string platform { get; private set; }
    //渠道
    public string channel { get; private set; }

    //服务器列表
    public string fwqlist { get; private set; }

    //公告
    public string notice { get; private set; }

    //游戏内维护
    public string maintain { get; private set; }
    public string respath { get; private set; }
    public string rescfg { get; private set; }
    public int nofaudodl { get; private set; }
    //https并发请求连接数
    public int numofrequest { get; private set; }
    //是否是正式服
    public string isformal { get; private set; }

    //是否启用强更新
    public string forceudpate { get; private set; }

    public string verfortishen { get; private set; }


    //是否使用unity的web请求接口下载AB
    public string useUnityDL { get; private set; }
    //是否启用线程加载AB
    public string useThread { get; private set; }

    public int NumOfABLoader { get; private set; }

    public string OpProfileStats { get; private set; }
    public string OpABProfiler { get; private set; }
   
        
    
    /// <summary>
    /// Plain string equality, so "True", "1" or null all give false; the same holds for every Is
    /// helper below.
    /// </summary>
    public bool IsFormal()
    {
        return isformal == "true";
    }
    public bool IsForceUpdate()
    {
        return forceudpate == "true"; 
    }
   
    public bool IsUseUnityWebRequest()
    {
        return useUnityDL == "true";
    }
    public bool IsUseThread()
    {
        return useThread == "true"; 
    }
    
    /// <summary>
    /// Trims only Application.version, not verfortishen. Version "1.2.0 " against verfortishen
    /// "1.2.0" gives true, but a stray space in the downloaded value gives false. Each call writes
    /// an error-level log line.
    /// </summary>
    public bool IsTiShen()
    {
        Debug.LogError($"### IsTiShen:{Application.version.Trim() == verfortishen} version:{Application.version} verfortishen:{verfortishen}");
        return Application.version.Trim() == verfortishen;
    }

  
  
    /// <summary>
    /// Builds one log line. useThread and useUnityDL appear as parsed booleans; every other field
    /// appears as its raw text.
    /// </summary>
    public override string ToString()
    {
        return "platform:" + platform + ",channel:" + channel + ",fwqlist:" + fwqlist + ",notice:" + notice + ",isformal:" + isformal + ",forceudpate:" + forceudpate + ",verfortishen:" + verfortishen + ",maintain:" + maintain+ " respath:" + respath + "," +
            $"rescfg:{rescfg},nofaudodl:{nofaudodl},maxnumofreq:{numofrequest},"+
             $"useThread:{IsUseThread()},useUnityDL:{IsUseUnityWebRequest()},NumOfABLoader:{NumOfABLoader}," +
             "OpProfileStat:"+ OpProfileStats+ ",OpABProfiler:"+ OpABProfiler;
    }
    
    public bool IsOpProfileStats()
    {
        return OpProfileStats =="true";
    }
    
    public bool IsOpABProfiler()
    {
        return OpABProfiler == "true";
    }
    
    
    /// <summary>
    /// The callback runs after the request finishes, whether or not it failed, and the request is
    /// disposed right after. A callback must read downloadHandler.text at once and must not keep
    /// the request.
    /// </summary>
    static private System.Collections.IEnumerator Download(string url, Action<UnityWebRequest> OnCallBack)
    {
        var request = UnityWebRequest.Get(url);
        yield return request.SendWebRequest();
        if (OnCallBack != null)
        {
            OnCallBack(request);
        }
        request.Dispose();
    }

    //平台渠道配置
    static public void GetClientCfg(Action<bool> OnCallback)
    {       
       // Platform and channel come from the same URLConfig instance in the parsing step below.
       var  url = URLConfig.Instance.GetClientCfgURL();
        Debug.Log("clientCfg:" + url);
      
        // Only starts the coroutine; the lambda below runs later, once the response arrives.
        StartCoroutineManager.inst.StartCoroutine(Download(url, (request) =>
        {          
            try
            {                
                // Cleared first, so an error, a parse failure or no matching entry leaves it null
                // and reports false, instead of keeping an earlier download's answer.
                MyClientCfg = null;
                var result = request.downloadHandler.text;
                // A non-empty error skips parsing and only logs; MyClientCfg stays null.
                if (string.IsNullOrEmpty(request.error))
                {
                    //解析服务器列表
                    JsonData jsonData = JsonMapper.ToObject(result);
                    if (jsonData != null)
                    {
                        //解析服务器列表
                         JsonData cfgJson = jsonData["clientcfg"];
                            if (cfgJson != null)
                            {
                            var platform = URLConfig.Instance.GetPlatform();
                                var channel = URLConfig.Instance.GetChannel();
                            // A null channel becomes "", so it exactly matches an entry whose
                            // channel is "". Such an entry also counts as the platform default.
                            channel = channel == null ? "" :channel;
                                var All = JsonMapper.ToObject<ClientCfg[]>(cfgJson.ToJson());
                            ClientCfg platformDefault = null;
                                // An entry matching both platform and channel wins and ends the
                                // loop. Entries for the platform whose channel is "default" or
                                // empty are kept as a fallback, the last one seen before any
                                // break. Example: channel "x" with entries (android, default) and
                                // (android, y) has no exact match, so the default entry is used.
                                foreach (var info in All)
                                {
                                    if (info.platform == platform)
                                    {
                                    if ((info.channel == "default" || string.IsNullOrEmpty(info.channel)))
                                    {
                                        platformDefault = info;
                                    }
                                        if (channel == info.channel)
                                        {
                                            MyClientCfg = info;
                                            break;
                                        }                             
                                    }
                                }
                            // The fallback can still be null if no entry has this platform, which
                            // leads to the log below and a false callback.
                            if(MyClientCfg == null)
                            {
                                MyClientCfg = platformDefault;
                            }
                            if (MyClientCfg != null)
                                {
                                    Debug.Log("######## MyClientCfg: " + MyClientCfg.ToString() + " AppVer:" + GfxLogicBrige.Instance.GameVersion);
                                }
                                else
                                {
                                OutLog.Log(123, $"### platform:" + platform + " channel:" + channel + " MyClientCfg Is Null. " + url + " "+ GfxLogicBrige.Instance.GameVersion);
                                }
                            }
                        
                    }
                }
                else
                {
                    Debug.LogError($"### {request.error} {request.uri}");
                }
            }
            catch (Exception e)
            {
                Debug.LogError("#### " + url + " " + e.ToString());
            }
            finally
            {//回调
                // Runs exactly once per download, on success, error or exception, so a waiting
                // caller always resumes.
                if (OnCallback != null)
                {
                    OnCallback(MyClientCfg != null);
                }
            }
        }));

        

    }

    /// <summary>
    /// Null until a download finds an entry for this platform; each download's answer sets it anew.
    /// </summary>
    static public ClientCfg MyClientCfg { get; private set; } 
}
