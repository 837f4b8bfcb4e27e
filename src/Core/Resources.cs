using System.Collections.Generic;
using UnityEngine;

public delegate void PrefabLoadDelegate(GameObject instGo, object p1, object p2, object p3);

/// <summary>A load the AssetBundleManager runs.</summary>
public abstract class LoadTask
{
    public string Path;
    public bool IsDone;
    public abstract void Run();
}

/// <summary>Loads a prefab, instantiates it under the parent and hands the instance to the callback.</summary>
public class PrefabLoadTask : LoadTask
{
    private readonly PrefabLoadDelegate m_Callback;
    private readonly GameObject m_Parent;
    private readonly object m_P1, m_P2, m_P3;

    public PrefabLoadTask(string path, PrefabLoadDelegate callback, GameObject parent, object p1 = null, object p2 = null, object p3 = null)
    {
        Path = path; m_Callback = callback; m_Parent = parent; m_P1 = p1; m_P2 = p2; m_P3 = p3;
    }

    public override void Run()
    {
        IsDone = true;
        GameObject prefab = ResourceManager.LoadPrefab(Path);
        if (prefab == null)
        {
            LogModule.ErrorLog("PrefabLoadTask: no view " + Path);
            return;
        }
        GameObject inst = Object.Instantiate(prefab, m_Parent != null ? m_Parent.transform : null);
        inst.name = prefab.name;
        if (m_Callback != null) m_Callback(inst, m_P1, m_P2, m_P3);
    }
}

/// <summary>Loads an asset ahead of use and keeps it.</summary>
public class PreloadRsTask : LoadTask
{
    public int LifeTime;
    public Object Asset;
    public ABLoader m_ABLoader = new ABLoader();

    /// <summary>The bundle behind the task: how long it stays loaded once unused.</summary>
    public class ABLoader
    {
        public BundleInfo bundleInfo = new BundleInfo();
    }

    public class BundleInfo
    {
        public int minLifeTime;
        public int childLifeTime;
        public void ResetChildLifeTimeAfterPreload(int lifeTime) { childLifeTime = lifeTime; }
    }

    public PreloadRsTask(string path, int lifeTime) { Path = path; LifeTime = lifeTime; }

    public override void Run()
    {
        IsDone = true;
        Asset = Resources.Load<Object>(Path.Replace('\\', '/'));
    }
}

/// <summary>
/// Runs load tasks. Bundles are not built here: with IsABMod off (the editor) or on, assets come
/// from Resources.
/// </summary>
public class AssetBundleManager
{
    public bool IsABMod = true;

    /// <summary>Gives back an object loaded through the manager (an effect): it is destroyed.</summary>
    public void Recycle(GameObject go) { if (go != null) Object.Destroy(go); }

    public void AddLoadTask(LoadTask task)
    {
        if (task != null) task.Run();
    }
}

public static class ResourceManager
{
    public static GameObject LoadPrefab(string path)
    {
        return Resources.Load<GameObject>(path.Replace('\\', '/'));
    }

    /// <summary>Instantiates the prefab at path, named name, under parent (may be null).</summary>
    public static Object InstantiateResource(string path, string name, Transform parent)
    {
        GameObject prefab = LoadPrefab(path);
        if (prefab == null) return null;
        GameObject inst = Object.Instantiate(prefab, parent);
        inst.name = name;
        return inst;
    }

    public static void FlushLostDataTbToFile() { }
}
