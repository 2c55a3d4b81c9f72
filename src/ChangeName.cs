/*
 * Names each new block after PlayerPrefs "TL", its index in Build's list, advancing TL during
 * loading, and moves blocks at y -1 to -0.99.
 */
using UnityEngine;

[System.Serializable]
public class ChangeName : MonoBehaviour
{
    public virtual void Start()
    {
        name = PlayerPrefs.GetInt("TL").ToString();
        if (PlayerPrefs.GetInt("Loading") == 1)
        {
            PlayerPrefs.SetInt("TL", PlayerPrefs.GetInt("TL") + 1);
        }
        if (transform.position.y == -1)
        {
            Vector3 position = transform.position;
            position.y = -0.99f;
            transform.position = position;
        }
    }
}
