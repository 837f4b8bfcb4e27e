using System;

public static class DownloadHelper
{
    /// <summary>
    /// Adds a time query so that no cached copy is served.
    /// </summary>
    public static string AddTimestampToUrl(string url)
    {
        return url + (url.Contains("?") ? "&" : "?") + "t=" + DateTime.Now.Ticks;
    }
}
