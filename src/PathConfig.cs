/*
 * Keeps the file and folder names used for version info, update info, resources, the asset bundle
 * dependency file and patch archives. These are joined with Unity's persistent, temporary-cache,
 * streaming-assets or data roots. One shared instance is reached through Instance. Most names
 * begin with "/", so they are appended straight to a root, and each root is read from Application
 * on every get.
 */
using UnityEngine;
using LitJson;
using UnityEngine.Networking;

public class PathConfig
{
    static private readonly PathConfig m_sInstance = new PathConfig();
    public static string PatchRoute = "";

    const string m_VersionFileName = "/VersionInfo.txt";
    public const string m_UpdateInfoFileName = "/UpdateInfo.txt";
    const string m_ResourceFolderName = "/Res";
    const string m_ABDepFile = "/dep.all";
    public const string BaseResFolder = "/BaseRes";
    public const string PatchPath = "PatchPath.txt";

    string m_basePatch = "/base_20220225.zip";
    string m_MultiPatchCfg = "/PatchCfg.txt";
    const string m_baseSubPatch = "/SubPackage/AssetBundles.zip";
    const string m_baseSecondSubPatch = "/SecondSubPackage/AssetBundles.zip";

    /// <summary>
    /// "/../" climbs out of the data folder; in the editor, where dataPath ends in Assets, these
    /// files land in the project root.
    /// </summary>
    static public string ABResFilePath => Application.dataPath + "/../LoadedRes.txt";
    static public string LoadFailResFilePathFirst { get => Application.dataPath + "/../LoadFailResFirst.txt"; }
    static public string LoadFailResFilePathSecond { get => Application.dataPath + "/../LoadFailResSecond.txt"; }

    static public PathConfig Instance
    {
        get
        {            
            return m_sInstance;
        }
    }


    public string BatchPatch
    {
        get
        {
            return m_basePatch;
        }
    }
    public string BatchSubPatch
    {
        get
        {
            return m_baseSubPatch;
        }
    }
    public string BatchSecondSubPatch
    {
        get
        {
            return m_baseSecondSubPatch;
        }
    }

    public string MultiPatchCfg
    {
        get
        {
            return m_MultiPatchCfg;
        }
    }

    public string ABDepFile
    {
        get
        {
            return m_ABDepFile;
        }
    }
    public string VersionFileName
    {
        get
        {
            return m_VersionFileName;
        }
    }
    public string LocalVersionFilePath
    {
        get
        {
            // For example, persistentDataPath "/data/app/files" gives
            // "/data/app/files/VersionInfo.txt".
            return Application.persistentDataPath + VersionFileName;
        }
    }
    public string UpdateInfoFileName
    {
        get
        {
            return m_UpdateInfoFileName;
        }
    }
    public string LocalUpdateInfoFilePath
    {
        get
        {
            return Application.persistentDataPath + UpdateInfoFileName;
        }
    }

    /// <summary>
    /// Returns only "/Res", not a full path; PersistenPath and DownLoadCachePath join it to a root.
    /// </summary>
    public string ResFolderPath
    {
        get
        {
            return m_ResourceFolderName;
        }
    }

    public string PersistenPath
    {
        get
        {
            return Application.persistentDataPath + m_ResourceFolderName;
        }
    }

    public string DownLoadCachePath
    {
        get {
            
            return Application.temporaryCachePath +  m_ResourceFolderName;
        }
    }

    public string GetAppDataURL(string relatedPath)
    {
        string path = Application.streamingAssetsPath + relatedPath;
        return path.Contains("://") ? path : string.Format("file://{0}", path);

    }

    
}
