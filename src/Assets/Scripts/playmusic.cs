/*
 * Plays looping music and ties its volume to a slider, saving it every frame under the "volume"
 * key that music reads.
 */
using UnityEngine;
using UnityEngine.UI;

public class playmusic : MonoBehaviour
{
    public AudioClip music;
    private AudioSource musicSource;
    public Slider slider;

    public float volume = 0.5f;

    // Start is called before the first frame update
    void Start()
    {
        musicSource = GetComponent<AudioSource>();
        musicSource.clip = music;
        musicSource.loop = true;
        musicSource.volume = volume;
        musicSource.Play();
        // The saved value, or 0.5 if none exists, reaches the source through the slider on the
        // first Update.
        volume = PlayerPrefs.GetFloat("volume", volume);
        slider.value = volume;
    }

    // Update is called once per frame
    void Update()
    {
        volume = slider.value;
        Debug.Log(slider.value);
        musicSource.volume = volume;
        PlayerPrefs.SetFloat("volume", volume);
    }
}
