/*
 * Keeps a sound toggle button's icon in step with the saved sound preference. Start sets the icon
 * from PlayerPrefsManager and hooks the click handler. Each click then flips the stored setting,
 * the audio state and the icon together.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiSoundButtonScript : MonoBehaviour {

	public Sprite SoundOn;
	public Sprite SoundOff;
	public Image SoundImg;
	public Button SoundBtn;

	void Start () {
		ChangeSoundBtnSprite(PlayerPrefsManager.IfSoundTurnOn());
		SoundBtn.onClick.AddListener(SoundBtnClicked);
	}
	
	public void ChangeSoundBtnSprite(bool sound){
		if(sound){
			SoundImg.sprite = SoundOn;
		}
		else{
			SoundImg.sprite = SoundOff;
		}
	}
	
	public void SoundBtnClicked(){
		MenuAudioSource.Instance.PlayButtonClicked();
		if(PlayerPrefsManager.IfSoundTurnOn()){
			AudioManager.TurnOnSounds(false);
			PlayerPrefsManager.SetSound(false);
			SoundImg.sprite = SoundOff;
		}
		else{
			AudioManager.TurnOnSounds(true);
			PlayerPrefsManager.SetSound(true);
			SoundImg.sprite = SoundOn;
		}
	}
}
