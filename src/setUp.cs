/*
 * A settings panel binds music, sound, word-sound and sentence controls to gameManager. OnEnable
 * copies the stored values into the sliders and toggles. Each handler then writes its control's
 * value back to gameManager, and all but the sentence handler persist it through a matching Save
 * call. Flags use 0 for on, so a checked toggle stores 0 and an unchecked one stores 1.
 */
using UnityEngine;

public class setUp : BaseGUI
{
	public UIToggle music;
	public UIToggle sentense;
	public UISlider musicV;
	public UIToggle sound;	
	public UISlider soundV;
    public UISlider soundWordV;
	public MainMenu parent;
	// Use this for initialization
	void Start ()
	{
		
	}
	
	void OnEnable()
	{
		musicV.value = gameManager.MusicVolum;
		soundV.value = gameManager.SoundVolum;
        soundWordV.value = gameManager.SoundWord;
		// A stored flag of 0 shows as a checked toggle; any other value shows unchecked.
		music.value = (gameManager.MusicFlag == 0);
		sound.value = (gameManager.SoundFlag == 0);
        sentense.value = (gameManager.SentenseFlag == 0);
	}
	
	void Awake ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
    public void OnSentenToggoleChanged()
    {
        Debug.Log("OnMusicToggleChanged");
        // The sentence flag is applied straight away by SetSentenseDisplay, and this handler makes
        // no Save call.
        gameManager.SentenseFlag = (sentense.value) ? 0 : 1;
        gameManager.SetSentenseDisplay(gameManager.SentenseFlag);
        
    }
    public void OnMusicToggleChanged ()
	{
		Debug.Log("OnMusicToggleChanged");
		gameManager.MusicFlag = (music.value) ? 0 : 1;
		
		// The new flag is already on gameManager before PlayMusic and the save run.
		parent.PlayMusic(0);
		gameManager.SaveMusicFlag( gameManager.MusicFlag );
	}
	
	public void OnMusicSliderChanged()
	{
		gameManager.MusicVolum = musicV.value;
		// The parent's music volume changes immediately, and the value is then saved.
		parent.SetMusicVolume( gameManager.MusicVolum );
		gameManager.SaveMusicVolum(gameManager.MusicVolum);
	}
	
	public void OnBattleSoundToggleClicked ()
	{
		// The battle sound flag is only stored and saved; nothing here changes audio that is
		// already playing.
		gameManager.SoundFlag = (sound.value) ? 0 : 1;
		
		gameManager.SaveSoundFlag( gameManager.SoundFlag );
	}
	
	public void OnBattleSoundSliderChanged()
	{
		gameManager.SoundVolum = soundV.value;
		
		gameManager.SaveSoundVolum(gameManager.SoundVolum);
	}

    public void OnWordSoundSliderChanged()
    {
        gameManager.SoundWord = soundWordV.value;

        gameManager.SaveSoundWord(gameManager.SoundWord);
    }
	

}
