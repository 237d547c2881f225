/*
 * Restores the saved master volume into an audio mixer and a slider at start, and stores each
 * value passed to ChangeMasterVolume.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public class SettingsHandler : MonoBehaviour
{
    public AudioMixer master;

    public Slider volumeSlider;

    [HideInInspector]
    public float volume;


# region Settings

    void Start()
    {
        volume = PlayerPrefs.GetFloat("Korkenrimpa-Volume");
        // GetFloat returns 0 when the key is absent, so 0 means nothing was saved.
        if (volume != 0)
        {
            ChangeMasterVolume(volume);
            volumeSlider.value = volume;
        }
    }

    public void ChangeMasterVolume(float value)
    {
        

        master.SetFloat("masterVolume", value);


        master.GetFloat("masterVolume", out _);
        PlayerPrefs.SetFloat("Korkenrimpa-Volume", value);
        PlayerPrefs.Save();

    }
#endregion
}
