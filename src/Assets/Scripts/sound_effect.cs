using UnityEngine;

public class sound_effect : MonoBehaviour
{
    public AudioSource audioSrc;
    public AudioClip putchess;
    public static sound_effect musicInstance;

    // Start is called before the first frame update
    void Awake() {
        // YGameManager uses this static handle for the move sound. It is set in Awake so it exists
        // before any click.
        musicInstance = this;
    }

    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void PutChessMusic() {
        // PlayOneShot lets overlapping move sounds play without cutting each other off.
        audioSrc.PlayOneShot(putchess);
    }
}
