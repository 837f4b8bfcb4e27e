/*
 * Runs the pre-login patch step as a coroutine and reports the outcome once through the callback
 * passed to StartUpdate. It fetches the route list, fetches the chosen route's patch config, and
 * compares that config's version with the local version file. It then handles each patch not yet
 * recorded, in config order: download, verify, unzip, record. The local file is rewritten after
 * every patch, so a run that stops early resumes with only the patches still missing. Any request,
 * parse, md5/size or unzip failure ends the run with false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using LitJson;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// The patch update before login: picks this app version's route from PatchPath.txt, reads the
/// route's PatchCfg.txt, downloads each patch not yet applied, checks its md5 and size, unzips it
/// into the persistent folder and records it in the local version file.
/// </summary>
public class PatchUpdater
{
    /// <summary>
    /// The local version file: the fully applied PatchCfg version on the first line, then the
    /// name of each patch applied so far.
    /// </summary>
    private List<string> m_Applied = new List<string>();
    private string m_AppliedVersion = "";

    public void StartUpdate(Action<bool> onFinished)
    {
        StartCoroutineManager.inst.StartCoroutine(UpdateCo(onFinished));
    }

    private IEnumerator UpdateCo(Action<bool> onFinished)
    {
        UnityWebRequest req = UnityWebRequest.Get(URLConfig.Instance.GetPatchPathURL(PathConfig.PatchPath));
        yield return req.SendWebRequest();
        if (!string.IsNullOrEmpty(req.error))
        {
            LogModule.ErrorLog("### patch: " + req.error + " " + req.uri);
            onFinished(false);
            yield break;
        }
        PatchPath paths = ParseJson<PatchPath>(req);
        if (paths == null)
        {
            onFinished(false);
            yield break;
        }
        Route route = null;
        foreach (Route r in paths.routes)
        {
            // There is no break here, so if several routes share this app version, the last one in
            // the list is used.
            if (r.appVer == Application.version)
                route = r;
        }
        // A build with no route for its version counts as up to date and reports true, so startup
        // goes on.
        if (route == null)
        {
            Debug.Log("patch: no route for app version " + Application.version);
            onFinished(true);
            yield break;
        }
        // This is set before the route's config request is made, and it is kept for the rest of
        // the session.
        PathConfig.PatchRoute = route.route;

        req = UnityWebRequest.Get(URLConfig.Instance.GetPatchURL(PathConfig.Instance.MultiPatchCfg));
        yield return req.SendWebRequest();
        if (!string.IsNullOrEmpty(req.error))
        {
            LogModule.ErrorLog("### patch: " + req.error + " " + req.uri);
            onFinished(false);
            yield break;
        }
        PatchCfg cfg = ParseJson<PatchCfg>(req);
        // ParseJson has already logged why the file did not parse.
        if (cfg == null)
        {
            onFinished(false);
            yield break;
        }
        ReadLocalVersion();
        // Patches are applied only when the versions differ. If every listed patch name is already
        // recorded, the loop skips them all and only the version line gets updated.
        if (m_AppliedVersion == cfg.version)
        {
            Debug.Log("patch: version " + cfg.version + " already applied");
            onFinished(true);
            yield break;
        }
        foreach (Patch patch in cfg.patchs)
        {
            if (m_Applied.Contains(patch.name))
                continue;
            req = UnityWebRequest.Get(URLConfig.Instance.GetPatchURL(patch.name));
            yield return req.SendWebRequest();
            if (!string.IsNullOrEmpty(req.error))
            {
                LogModule.ErrorLog("### patch " + patch.name + ": " + req.error + " " + req.uri);
                onFinished(false);
                yield break;
            }
            byte[] data = req.downloadHandler.data;
            string md5 = GetMD5(data);
            long size;
            // The md5 check ignores case. A size field that is not a number refuses the patch,
            // just as a mismatch does.
            if (!string.Equals(md5, patch.md5, StringComparison.OrdinalIgnoreCase) || !long.TryParse(patch.size, out size) || data.Length != size)
            {
                LogModule.ErrorLog("### patch " + patch.name + " refused: md5 " + md5 + " size " + data.Length
                    + ", expected md5 " + patch.md5 + " size " + patch.size);
                onFinished(false);
                yield break;
            }
            string cacheFile = PathConfig.Instance.DownLoadCachePath + "/" + patch.name;
            Directory.CreateDirectory(Path.GetDirectoryName(cacheFile));
            File.WriteAllBytes(cacheFile, data);
            bool unzipped = ZipTools.UnzipFile(cacheFile, PathConfig.Instance.PersistenPath, null,
                new UnzipCallback(ok => Debug.Log("patch " + patch.name + " unzipped: " + ok)));
            // The cached zip is deleted whether or not the unzip worked.
            File.Delete(cacheFile);
            if (!unzipped)
            {
                onFinished(false);
                yield break;
            }
            // The patch is recorded only after a successful unzip. The file is saved at once, so
            // finished work survives a later failure.
            m_Applied.Add(patch.name);
            WriteLocalVersion();
        }
        // The version line changes only after every patch has been applied. A partial run keeps
        // the old version, so the next run checks the list again.
        m_AppliedVersion = cfg.version;
        WriteLocalVersion();
        Debug.Log("patch: version " + cfg.version + " applied into " + PathConfig.Instance.PersistenPath);
        onFinished(true);
    }

    /// <summary>
    /// A downloaded JSON file as T; null, with the error logged, where it does not parse.
    /// </summary>
    private static T ParseJson<T>(UnityWebRequest req) where T : class
    {
        try
        {
            // A leading byte order mark is stripped first, so the text reaches the JSON parser
            // starting with the JSON itself.
            return JsonMapper.ToObject<T>(req.downloadHandler.text.TrimStart('\uFEFF'));
        }
        catch (Exception e)
        {
            LogModule.ErrorLog("### patch: " + req.uri + " does not parse: " + e.Message);
            return null;
        }
    }

    private void ReadLocalVersion()
    {
        // The list and version are reset before reading, so reading twice does not duplicate
        // entries, and a missing file means nothing has been applied.
        m_Applied.Clear();
        m_AppliedVersion = "";
        string path = PathConfig.Instance.LocalVersionFilePath;
        if (!File.Exists(path))
            return;
        string[] lines = File.ReadAllLines(path);
        if (lines.Length > 0)
            m_AppliedVersion = lines[0];
        for (int i = 1; i < lines.Length; i++)
            m_Applied.Add(lines[i]);
    }

    private void WriteLocalVersion()
    {
        List<string> lines = new List<string>();
        lines.Add(m_AppliedVersion);
        lines.AddRange(m_Applied);
        File.WriteAllLines(PathConfig.Instance.LocalVersionFilePath, lines);
    }

    private static string GetMD5(byte[] data)
    {
        // The hash is written as 32 lowercase hex characters with no dashes, which is the form
        // compared with each patch's md5 field.
        return BitConverter.ToString(MD5.HashData(data)).Replace("-", "").ToLowerInvariant();
    }
}
