using UnityEngine;

/// <summary>
/// Plays the game's short sounds, asked by SendMessage from the screens. Silent while the player
/// has turned sound off in the settings (PlayerPrefs "Sound" 0).
/// </summary>
public class SoundManager : MonoBehaviour
{
	private AudioClip selector, deselector, kiss, condominflating, coingold;

	void Awake()
	{
		selector        = (AudioClip)Resources.Load("Sounds/selector");
		deselector      = (AudioClip)Resources.Load("Sounds/deselector");
		kiss            = (AudioClip)Resources.Load("Sounds/kiss");
		condominflating = (AudioClip)Resources.Load("Sounds/condominflating");
		coingold        = (AudioClip)Resources.Load("Sounds/coingold");
	}

	void Play(AudioClip clip)
	{
		if(PlayerPrefs.GetInt("Sound") == 1)
			GetComponent<AudioSource>().PlayOneShot(clip);
	}

	void playSelectorSound()        { Play(selector); }
	void PlayDeselectorSound()      { Play(deselector); }
	void PlayKissSound()            { Play(kiss); }
	void playcondominflatingSound() { Play(condominflating); }
	void playcoingoldSound()        { Play(coingold); }
}
