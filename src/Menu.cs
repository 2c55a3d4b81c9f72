/*
 * Counts launches by adding one to PlayerPrefs "TimeOpened" whenever Start runs.
 */
using UnityEngine;

[System.Serializable]
public class Menu : MonoBehaviour
{
    public virtual void Start()
    {
        PlayerPrefs.SetInt("TimeOpened", PlayerPrefs.GetInt("TimeOpened") + 1);
    }
}
