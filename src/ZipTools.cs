/*
 * UpdateFileInfo holds a file's name, MD5 and size. UnzipCallback passes the final unzip result to
 * a supplied delegate and leaves the per-entry hooks with the base behaviour.
 */
using System;

using UnityEngine;
using ICSharpCode.SharpZipLib.Zip;

class UpdateFileInfo
{
    public string FileName;
    public string MD5;
    public int FileSize;
}

public class UnzipCallback : ZipTools.UnzipCallback
{
    public System.Action<bool> OnUnzipFinishEvent;

    public UnzipCallback(System.Action<bool> handler)
    {
        OnUnzipFinishEvent = handler;
    }

    /// <summary>
    /// The base handling runs before the delegate; a null handler is allowed and skipped.
    /// </summary>
    public override void OnFinished(bool _result)
    {
        base.OnFinished(_result);
        if (OnUnzipFinishEvent != null)
            OnUnzipFinishEvent(_result);
    }

    public override void OnPostUnzip(ZipEntry _entry)
    {
        base.OnPostUnzip(_entry);
    }

    public override bool OnPreUnzip(ZipEntry _entry)
    {
        return base.OnPreUnzip(_entry);
    }
}
