/*
 * Plays terrainSound when an object whose name contains "Wheel" hits, at a random pitch from 0.7
 * to 0.85 and the effects volume.
 */
using UnityEngine;
using System;

public class TerrainSound : MonoBehaviour
{
    public AudioClip terrainSound;

    public void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.name.IndexOf("Wheel") != -1)
        {
            audio.pitch = UnityEngine.Random.Range(0.7f, 0.85f);
            audio.PlayOneShot(terrainSound, GUISettingss.volumeFX);
        }
    }
}
