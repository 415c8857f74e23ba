// Stand-in for Google Play Games services (a sign-in service with achievements and a cloud save):
// a plain version. Sign-in always succeeds and achievement progress is kept per id; the signed-in
// player and the one cloud save slot last across runs, as the service keeps them, in GPGS.json
// under the persistent data path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

public static class GPGS
{
    private static readonly Dictionary<string, float> _progress = new Dictionary<string, float>();
    private static string _path;
    private static Account _account;

    /// <summary>
    /// What the service keeps for this device.
    /// </summary>
    private sealed class Account
    {
        public bool IsLogined { get; set; }
        public string CloudData { get; set; }
    }

    private static Account Kept
    {
        get
        {
            var path = Path.Combine(UnityEngine.Application.persistentDataPath, "GPGS.json");
            if (_path != path)
            {
                _path = path;
                _account = File.Exists(path) ? JsonSerializer.Deserialize<Account>(File.ReadAllText(path)) : new Account();
            }
            return _account;
        }
    }

    public static bool IsLogined
    {
        get { return Kept.IsLogined; }
    }

    /// <summary>
    /// The one cloud save slot; null while nothing is saved.
    /// </summary>
    public static string CloudData
    {
        get { return Kept.CloudData; }
        set
        {
            Kept.CloudData = value;
            Keep();
        }
    }

    /// <summary>
    /// Signs in and calls back at once with the result, which is always a success.
    /// </summary>
    public static void Login(Action<bool> callback)
    {
        Kept.IsLogined = true;
        Keep();
        UnityEngine.Debug.Log("GPGS: signed in");
        if (callback != null)
        {
            callback(true);
        }
    }

    public static void Logout()
    {
        Kept.IsLogined = false;
        Keep();
        UnityEngine.Debug.Log("GPGS: signed out");
    }

    private static void Keep()
    {
        Directory.CreateDirectory(Path.GetDirectoryName(_path));
        File.WriteAllText(_path, JsonSerializer.Serialize(_account));
    }

    /// <summary>
    /// Prints every achievement with reported progress; calls back with false when not signed in.
    /// </summary>
    public static void ShowAchievements(Action<bool> callback)
    {
        if (!IsLogined)
        {
            UnityEngine.Debug.Log("GPGS: achievements need a sign-in");
            if (callback != null)
            {
                callback(false);
            }
            return;
        }

        UnityEngine.Debug.Log("GPGS: achievements");
        if (_progress.Count == 0)
        {
            UnityEngine.Debug.Log("GPGS:   none yet");
        }
        foreach (var pair in _progress)
        {
            UnityEngine.Debug.Log("GPGS:   " + pair.Key + " " + pair.Value.ToString("0.#") + "%" + (pair.Value >= 100 ? " (unlocked)" : string.Empty));
        }
        if (callback != null)
        {
            callback(true);
        }
    }

    /// <summary>
    /// Keeps the highest progress reported for the id, within 0..100 percent.
    /// </summary>
    public static void ReportProgress(string id, float percent)
    {
        percent = Math.Clamp(percent, 0f, 100f);
        if (_progress.TryGetValue(id, out float old) && old >= percent)
        {
            return;
        }
        _progress[id] = percent;
        UnityEngine.Debug.Log("GPGS: progress of " + id + " is " + percent.ToString("0.#") + "%");
    }
}
