// Stand-in for the audio toolkit's AudioController: keeps the sounds playing, the current music
// and a volume per category (1 until set). No sound is made.
using System.Collections.Generic;
using UnityEngine;

public static class AudioController
{
    public static readonly List<string> playing = new List<string>();
    public static string music;
    static readonly Dictionary<string, float> volumes = new Dictionary<string, float>();

    static AudioController() { Engine.reset += () => { playing.Clear(); music = null; volumes.Clear(); }; }

    public static void Play(string name) { if (!playing.Contains(name)) playing.Add(name); }
    public static void Play(string name, Transform parent) => Play(name);
    public static void Stop(string name) { playing.Remove(name); if (music == name) music = null; }
    public static void PlayMusic(string name) => music = name;
    public static void StopMusic(float fadeOut) => music = null;
    public static void StopAll() { playing.Clear(); music = null; }
    public static bool IsPlaying(string name) => music == name || playing.Contains(name);
    public static void SetCategoryVolume(string category, float volume) => volumes[category] = volume;
    public static float GetCategoryVolume(string category) => volumes.TryGetValue(category, out var v) ? v : 1f;
}
