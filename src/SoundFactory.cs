/*
 * Plays named music and sound effects from AudioSource arrays set in the inspector, which Start
 * indexes by GameObject name, so every other call depends on Start having run first. Awake
 * publishes the static instance and keeps its object across scene loads. Each sound name plays at
 * most once at a time. It stays in currentlyPlayedSounds until a coroutine sees the source stop,
 * or until StopSound or StopAllSounds ends it, and its optional callback runs at that point.
 * Started music sources are collected in a list so StopMusic can stop them together.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoundFactory : MonoBehaviour {
    public static SoundFactory instance;
    public AudioSource[] sources_music;
    public AudioSource[] sources_sound;

    Dictionary<string, AudioSource> m_sources_sound;
    Dictionary<string, AudioSource> m_sources_music;

    List<AudioSource> currentlyPlayedMusic;
    Dictionary<string, AudioSource> currentlyPlayedSounds;

    Dictionary<string, OnSoundPlayed> currentlyPlayedSoundDelegates;
    string currentlyPlayMusic;

    public delegate void OnSoundPlayed();
    bool m_musicEnabled = true;
    bool m_soundEnabled = true;
    private void Awake() {
        instance = this;

        DontDestroyOnLoad(this);
    }

    public bool MusicEnabled {
        get {
            return m_musicEnabled;
        }
        set {
            m_musicEnabled = value;
            OnMusicEnabled();
        }
    }
    public bool SoundEnabled {
        get {
            return m_soundEnabled;
        }
        set {
            m_soundEnabled = value;
            OnSoundEnabled();
        }
    }

    void Start () {
        m_sources_music = new Dictionary<string, AudioSource>();
        m_sources_sound = new Dictionary<string, AudioSource>();

        currentlyPlayedMusic = new List<AudioSource>();
        currentlyPlayedSoundDelegates = new Dictionary<string, OnSoundPlayed>();
        currentlyPlayedSounds = new Dictionary<string, AudioSource>();

        foreach (AudioSource s in sources_music) {
            // On a name clash the first source keeps the key and later ones are only reported.
            if (m_sources_music.ContainsKey(s.name)) {
                Debug.LogWarning("duplicated Name found in music : " + s);
            } else {
                m_sources_music.Add(s.name, s);
            }
        }
        foreach (AudioSource s in sources_sound) {
            if (m_sources_sound.ContainsKey(s.name)) {
                Debug.LogWarning("duplicated Name found in sounds : " + s);
            } else {
                m_sources_sound.Add(s.name, s);
            }
        }
    }
    /// <summary>
    /// Unknown names are ignored, and replaying the same name adds the source to the list again,
    /// which StopMusic tolerates.
    /// </summary>
    public void PLayMusic(string name) {
        if (m_sources_music.ContainsKey(name)) {
            m_sources_music[name].Play();
            currentlyPlayedMusic.Add(m_sources_music[name]);
        }
    }
    public void StopMusic() {
        foreach (AudioSource currentlyPlayed in currentlyPlayedMusic) {
            currentlyPlayed.Stop();
        }
        currentlyPlayedMusic.Clear();
    }

    public void PlaySound(string name, OnSoundPlayed callback = null) {
        // A sound that is still playing is not restarted, and the new callback is dropped without
        // being called.
        if (currentlyPlayedSounds.ContainsKey(name)) {
            return;
        }

        if (m_sources_sound.ContainsKey(name)) {
            AudioSource audio = m_sources_sound[name];
            audio.Play();
            currentlyPlayedSounds.Add(name, m_sources_sound[name]);
            if (callback != null) {
                currentlyPlayedSoundDelegates.Add(name, callback);
            }
            StartCoroutine(WaitForEndOfSound(audio));
        } else {
            // When the name is unknown, the callback is invoked immediately so a caller waiting
            // for the end of the sound is not left hanging.
            if (callback != null) {
                callback();
            }
        }
    }

    /// <summary>
    /// Removes both entries, so the pending WaitForEndOfSound coroutine later finds no keys and
    /// does nothing more.
    /// </summary>
    internal void StopSound(string sourceName) {
        if (currentlyPlayedSounds.ContainsKey(sourceName)) {
            currentlyPlayedSounds[sourceName].Stop();
            currentlyPlayedSounds.Remove(sourceName);
        }
        if (currentlyPlayedSoundDelegates.ContainsKey(sourceName)) {
            if (currentlyPlayedSoundDelegates[sourceName] != null) {
                currentlyPlayedSoundDelegates[sourceName]();
            }
            currentlyPlayedSoundDelegates.Remove(sourceName);
        }
    }
    internal void StopAllSounds() {
        foreach (AudioSource s in currentlyPlayedSounds.Values) {
            s.Stop();
            // Looking up by s.name works because each source was registered under its own name in
            // Start.
            if (currentlyPlayedSoundDelegates.ContainsKey(s.name)) {
                if (currentlyPlayedSoundDelegates[s.name] != null) {
                    currentlyPlayedSoundDelegates[s.name]();
                }
                currentlyPlayedSoundDelegates.Remove(s.name);
            }
        }
        // The maps are cleared only after the loop, because removing from currentlyPlayedSounds
        // while enumerating its Values would throw.
        currentlyPlayedSoundDelegates.Clear();
        currentlyPlayedSounds.Clear();
    }

    void OnMusicEnabled() {
        foreach (AudioSource s in m_sources_music.Values) {
            // Muting leaves tracked playback running silently, so re-enabling resumes audio
            // without replaying anything.
            s.mute = !m_musicEnabled;
        }
    }
    void OnSoundEnabled() {
        foreach (AudioSource s in m_sources_sound.Values) {
            s.mute = !m_soundEnabled;
        }
    }


    IEnumerator WaitForEndOfSound(AudioSource source) {
        // Checks once per frame until the source stops on its own or is stopped elsewhere.
        while (source.isPlaying) {
            yield return null;
        }

        if (currentlyPlayedSounds.ContainsKey(source.name)) {
            currentlyPlayedSounds.Remove(source.name);
        }

        if (currentlyPlayedSoundDelegates.ContainsKey(source.name)) {
            if (currentlyPlayedSoundDelegates[source.name] != null) {
                currentlyPlayedSoundDelegates[source.name]();
            }
            currentlyPlayedSoundDelegates.Remove(source.name);
        }
    }
}
