using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh engine for each test, with its PlayerPrefs in a temporary file and the log kept.</summary>
public abstract class Ambiente : IDisposable
{
    protected readonly StringWriter log = new StringWriter();
    protected readonly string cartella = Path.Combine(Path.GetTempPath(), "giochi-test-" + Guid.NewGuid().ToString("N"));

    protected Ambiente()
    {
        Directory.CreateDirectory(cartella);
        Engine.Reset();
        PlayerPrefs.FilePath = Path.Combine(cartella, "PlayerPrefs.txt");
        PlayerPrefs.Reload();
        Debug.Output = log;
        Debug.unityLogger.logEnabled = true;
    }

    public virtual void Dispose()
    {
        Engine.Reset();
        Debug.Output = Console.Out;
        Directory.Delete(cartella, true);
    }
}
