using UnityEngine;

public class music : MonoBehaviour
{
    public AudioClip mymusic;
    private AudioSource musicSource;

    public float volume;

    // Start is called before the first frame update
    void Start()
    {
        // This reads the value that playmusic saves. Without a saved key it returns 0, so playback
        // starts silent.
        volume = PlayerPrefs.GetFloat("volume");
        musicSource = GetComponent<AudioSource>();
        musicSource.clip = mymusic;
        musicSource.loop = true;
        musicSource.volume = volume;
        musicSource.Play();
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
