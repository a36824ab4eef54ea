using UnityEngine;

public class ButtonClickSound : MonoBehaviour {

    //The source of click sound
    private AudioSource audioSource;

    void Awake ( )
    {
        audioSource = gameObject.GetComponent<AudioSource>();
    }

    //Play(not loop) click sound
    public void Play ( )
    {
        audioSource.Stop();
        audioSource.Play();
    }
}
