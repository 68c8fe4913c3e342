/*
 * Copies the music and sound volumes from GameManager into two sliders on enable. Music changes
 * apply to the audio source immediately, and both values are written back on disable.
 */
using Spine;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SettingUI : MonoBehaviour
{ 
    [SerializeField] Slider musicVol;
    [SerializeField] Slider audioVol;
  
    private void OnEnable()
    {
        musicVol.value = GameManager.Instance.musicVol;
        audioVol.value = GameManager.Instance.audioVol;
        musicVol.onValueChanged.AddListener(OnMusicVolChanged);
    }

    private void OnDisable()
    {
        musicVol.onValueChanged.RemoveListener(OnMusicVolChanged);
        GameManager.Instance.musicVol = musicVol.value;
        GameManager.Instance.audioVol = audioVol.value;
    }

    void OnMusicVolChanged(float vol) {
        GameManager.Instance.audioInstance.volume = vol;
    }
}
