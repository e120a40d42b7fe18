using UnityEngine;
using GameWorld.Characters;

public class AudioOnAwake : MonoBehaviour
{
    [SerializeField] public AudioClipsGroup audioClipsGroup;

    // Start is called before the first frame update
    private void Start()
    {
        // Only the group's clip is used; its pitch, volume and position ranges are ignored for
        // music.
        AudioManager.Instance.PlayMusic(audioClipsGroup.sound);
    }
}
