/*
 * Plain data holders that describe patch routes by app and base version, and patch lists with
 * name, md5 and size.
 */
using UnityEngine;

public class Route
{
    public string appVer;
    public string baseVer;
    public string route;
}

public class PatchPath
{
    public Route[] routes;
}

public class Patch
{
    public string name;
    public string md5;
    public string size;
}

public class PatchCfg
{
    public string version;
    public Patch[] patchs;
}
