/*
 * Play switches to the scene named "Game" through LoadLevel.
 */
using UnityEngine;

[System.Serializable]
public class LevelLoader : MonoBehaviour
{
    public virtual void Play()
    {
        Application.LoadLevel("Game");
    }
}
