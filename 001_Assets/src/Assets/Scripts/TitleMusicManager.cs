/*
 * Holds an inspector-assigned audio source and an array of title song clips.
 */
using UnityEngine;

public class TitleMusicManager : MonoBehaviour {
    public AudioSource soundSource;

    public AudioClip[] titleSongs;

    int random;
}
