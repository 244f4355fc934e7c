/*
 * Keeps this object's AudioSource volume at one fifth of GUISettingss.volumeFX, refreshed every
 * frame.
 */
using System;
using UnityEngine;

[Serializable]
public class ListenerController : MonoBehaviour
{
    private AudioSource myAudio;

    public void Start()
    {
        myAudio = audio;
    }

    public void Update()
    {
        myAudio.volume = GUISettingss.volumeFX * 0.2f;
    }
}
