/*
 * Plays the game's music and one-shot sound effects from AssetLoader assets. Music runs on the
 * single menuAudioSource. PlayMenu or PlayInGame picks a clip and sets lastPlayingMusic to reset;
 * LateUpdate then fades the source out, stops it and clears its clip, and afterwards loads the new
 * clip and fades it in toward musicVolume. Each effect method creates a temporary GameObject with
 * its own AudioSource, plays the clip and destroys the object after a fixed delay, except nitro,
 * which stays until StopNitroSound finds it by name. The StaticValues settings musicOn,
 * enviromentSound and carSound decide which sounds play.
 */
using UnityEngine;

public class GameSoundController : MonoBehaviour {

	/// <summary>
	/// This is a Lerp factor applied once per LateUpdate, not per second, so the fade-in speed
	/// depends on frame rate; for example, going from 0 toward 0.3, the first frame reaches 0.015.
	/// </summary>
	const float BackgroundMusicFadeSpeed = 0.05f;
	
	public AssetLoader menuMusic;
	public AssetLoader inGameMusic;
	public AssetLoader click1;
	public AssetLoader click2;
	public AssetLoader upgrade;
	public AssetLoader carBrowsingSound;
	public AssetLoader carPurchaseSound;
	public AssetLoader afterCrashSound;
	public AssetLoader afterCrashResume;
	public AssetLoader changeCameraSound;
	public AssetLoader threeTwoOne;
	public AssetLoader finishInfo;
	public AssetLoader startRace;
	public AssetLoader nitro;
    public AssetLoader HUDSlide;
    public AssetLoader personalizeSound;
    public AssetLoader pauseSound;
    public AssetLoader missionPurchaseSound;

    [Header("Customize Sounds")]
    public AssetLoader customizeIntriorSound;
    public AssetLoader customizeColorSound;
    public AssetLoader customizeDecalSound;
    public AssetLoader customizeRimSound;

    [Space(10)]
    public AssetLoader checkPointSound;
    public AssetLoader nearMissSound;
    public AssetLoader knockOutSound;
    public AssetLoader collisionSound;
    public AssetLoader perfectShiftSound;
	
	/// <summary>
	/// Set by PlayMenu and PlayInGame; LateUpdate loads it into menuAudioSource only after a switch
	/// has cleared the old clip.
	/// </summary>
	private AudioClip currentMusic;
	/// <summary>
	/// A single source is shared by menu and in-game music; LateUpdate sets its volume, clip and
	/// playback every frame.
	/// </summary>
	public AudioSource menuAudioSource;
	/// <summary>
	/// Target volume for the fade-in. PlayAfterCrash and PlayAfterCrashResume set it to 0, and only
	/// SetMusicVolume raises it again; PlayMenu calls SetMusicVolume with 0.3.
	/// </summary>
	private float musicVolume = 0.3f;

	public enum Playing
	{
		/// <summary>
		/// reset is never assigned to playingMusic; it only makes lastPlayingMusic differ, so that
		/// LateUpdate starts a switch.
		/// </summary>
		menu,inGame,reset
	}
	
	/// <summary>
	/// Both start as menu, the enum's zero value, so LateUpdate begins in the playing branch, and
	/// no clip plays until currentMusic is set.
	/// </summary>
	private Playing playingMusic, lastPlayingMusic;

	void Start () {

	}
	
	void LateUpdate () {

		// A mismatch means a track change is pending, so the current audio fades out before
		// anything new is loaded.
		if (lastPlayingMusic != playingMusic) {
			// Each frame moves the volume 10% of the way to 0; starting at 0.3, it falls below
			// 0.08 after 13 frames (0.3 × 0.9^13 ≈ 0.076).
			menuAudioSource.volume = Mathf.Lerp (menuAudioSource.volume, 0, 0.1f);

			if(menuAudioSource.volume < 0.08f)
			{
				// Because the switch is marked done here and the clip is cleared, the next frame
				// takes the else branch, loads currentMusic and fades up from the low volume.
				lastPlayingMusic = playingMusic;
				menuAudioSource.Stop();
				menuAudioSource.clip = null;
			}
		} else {
            // A musicOn value of on means music is allowed; any other value keeps the music silent.
            if (StaticValues.musicOn == Setting.onOrOff.on)
            {
                menuAudioSource.volume = Mathf.Lerp(menuAudioSource.volume, this.musicVolume, BackgroundMusicFadeSpeed);
            }
            else
            {
                menuAudioSource.volume = 0;
            }

			// The clip is assigned only when the source is empty, so a new currentMusic takes
			// effect only after a switch has cleared the old clip.
			if(menuAudioSource.clip == null && currentMusic != null)
			{
				menuAudioSource.clip = currentMusic;
			}
			// Play is called again whenever the clip stops, so the music repeats. With music off
			// it keeps playing at volume 0.
			if(!menuAudioSource.isPlaying)
			{
				menuAudioSource.Play();
			}
		}

    }


	public void PlayMenu()
	{
		lastPlayingMusic = Playing.reset;
		playingMusic = Playing.menu;
		currentMusic = menuMusic.GetAsset<AudioClip>();
		// Restores the target after a crash sound has zeroed it; PlayInGame leaves musicVolume as
		// it is.
		SetMusicVolume (0.3f);
	}

	public void PlayInGame()
	{
		lastPlayingMusic = Playing.reset;
		playingMusic = Playing.inGame;
		currentMusic = inGameMusic.GetAsset<AudioClip>();
	}

	public void PlayCarBrowsing()
	{
        // Each guard of this kind returns before a GameObject is created, so a muted sound leaves
        // nothing behind to destroy.
        if (StaticValues.enviromentSound == Setting.onOrOff.off)
            return;

		GameObject go = new GameObject ("broswing car sound");
		AudioSource asource = go.AddComponent<AudioSource> ();
		asource.clip = carBrowsingSound.GetAsset<AudioClip> ();
		asource.Play ();
		// spatialBlend 0 makes the source fully 2D, and priority 0 is the most important level, so
		// this sound is the last one Unity drops when voices run short.
		asource.spatialBlend = 0;
		asource.priority = 0;
		asource.volume = 1;

		// The delayed Destroy removes the object and its source after 2 seconds; any part of the
		// clip that runs longer is cut off.
		GameObject.Destroy (go, 2);
	}

	public void PlayChangeCamera()
	{
        if (StaticValues.enviromentSound == Setting.onOrOff.off)
            return;

		GameObject go = new GameObject ("change camera sound");
		AudioSource asource = go.AddComponent<AudioSource> ();
		asource.clip = changeCameraSound.GetAsset<AudioClip> ();
		asource.Play ();
		asource.spatialBlend = 0;
		asource.priority = 0;
		asource.volume = 1;

		GameObject.Destroy (go, 2);
	}

	public void PlayPurchaseCar()
	{
        if (StaticValues.enviromentSound == Setting.onOrOff.off)
            return;

		GameObject go = new GameObject ("purchase car sound");
		AudioSource asource = go.AddComponent<AudioSource> ();
		asource.clip = carPurchaseSound.GetAsset<AudioClip> ();
		asource.Play ();
		asource.spatialBlend = 0;
		asource.priority = 0;
		asource.volume = 1;
		
		GameObject.Destroy (go, 2);
	}

	
	public void PlayAfterCrash()
	{
		// Unlike the other effects, this checks musicOn. When music is off, the sound does not
		// play and the music volume stays unchanged.
		if (StaticValues.musicOn == Setting.onOrOff.off) {
			return;
		}
		GameObject go = new GameObject ("after crash sound");
		AudioSource asource = go.AddComponent<AudioSource> ();
		asource.clip = afterCrashSound.GetAsset<AudioClip> ();
		asource.Play ();
		asource.spatialBlend = 0;
		asource.priority = 0;
		asource.volume = 1;
		// Zeroing both the target and the current volume keeps LateUpdate from fading the music
		// back in until SetMusicVolume raises the target.
		musicVolume = 0;
		menuAudioSource.volume = 0;
		// Kept for 8 seconds, the longest delay among the timed effects.
		GameObject.Destroy (go, 8);
	}
	
	public void PlayAfterCrashResume()
	{
		if (StaticValues.musicOn == Setting.onOrOff.off) {
			return;
		}
		GameObject go = new GameObject ("after crash resume sound");
		AudioSource asource = go.AddComponent<AudioSource> ();
		asource.clip = afterCrashResume.GetAsset<AudioClip> ();
		asource.Play ();
		asource.spatialBlend = 0;
		asource.priority = 0;
		asource.volume = 1;
		musicVolume = 0;
		menuAudioSource.volume = 0;
		GameObject.Destroy (go, 3);
	}
	
	
	/// <summary>
	/// Sets only the target. LateUpdate eases the real volume toward it by BackgroundMusicFadeSpeed
	/// each frame while music is on and no switch is pending.
	/// </summary>
	public void SetMusicVolume(float v)
	{
		musicVolume = v;
	}
	
	public void PlayUpgrade()
	{
        if (StaticValues.enviromentSound == Setting.onOrOff.off)
            return;

		GameObject go = new GameObject ("upgrade sound");
		AudioSource asource = go.AddComponent<AudioSource> ();
		asource.clip = upgrade.GetAsset<AudioClip> ();
		asource.Play ();
		asource.volume = 1;
		
		GameObject.Destroy (go, 1);
	}
	
	public void Play321()
	{
        if (StaticValues.enviromentSound == Setting.onOrOff.off)
            return;

		GameObject go = new GameObject ("321 sound");
		AudioSource asource = go.AddComponent<AudioSource> ();
		asource.clip = threeTwoOne.GetAsset<AudioClip> ();
		asource.Play ();
		// The countdown plays at volume 0.3 and lives 5 seconds.
		asource.volume = 0.3f;
		
		GameObject.Destroy (go, 5);
	}
	
	public void PlayFinishInfo()
	{
        if (StaticValues.enviromentSound == Setting.onOrOff.off)
            return;

		GameObject go = new GameObject ("finish info sound");
		AudioSource asource = go.AddComponent<AudioSource> ();
		asource.clip = finishInfo.GetAsset<AudioClip> ();
		asource.Play ();
		asource.volume = 1;
		
		GameObject.Destroy (go, 2);
	}
	
	public void PlayClick1()
	{
        if (StaticValues.enviromentSound == Setting.onOrOff.off)
            return;

		GameObject go = new GameObject ("click1 sound");
		AudioSource asource = go.AddComponent<AudioSource> ();
		asource.clip = click1.GetAsset<AudioClip> ();
		asource.Play ();
		asource.spatialBlend = 0;
		asource.priority = 0;
		asource.volume = 1f;
		
		GameObject.Destroy (go, 2);
	}

	public void PlayClick2()
	{
        if (StaticValues.enviromentSound == Setting.onOrOff.off)
            return;

		GameObject go = new GameObject ("click2 sound");
		AudioSource asource = go.AddComponent<AudioSource> ();
		asource.clip = click2.GetAsset<AudioClip> ();
		asource.Play ();
		asource.volume = 1;
		
		GameObject.Destroy (go, 2);
	}

    public void PlayPerfectShift()
    {
        if (StaticValues.enviromentSound == Setting.onOrOff.off)
            return;

        GameObject go = new GameObject("gear notification sound");
        AudioSource asource = go.AddComponent<AudioSource>();
        asource.clip = perfectShiftSound.GetAsset<AudioClip>();
        asource.Play();
        asource.volume = 1;

        GameObject.Destroy(go, 2);
    }

	public void PlayStartRace()
	{
        if (StaticValues.enviromentSound == Setting.onOrOff.off)
            return;

		GameObject go = new GameObject ("start race sound");
		// DontDestroyOnLoad keeps this sound through a scene load; the delayed Destroy still
		// removes it after 4 seconds.
		DontDestroyOnLoad (go);
		AudioSource asource = go.AddComponent<AudioSource> ();
		asource.clip = startRace.GetAsset<AudioClip> ();
		asource.Play ();
		asource.volume = 1;

		GameObject.Destroy (go, 4);
	}

	public void PlayNitroSound(string carName)
	{
		if (StaticValues.carSound == Setting.onOrOff.off) {
			return;		
		}
		// StopNitroSound finds the object by this exact name. There is no delayed Destroy, so the
		// sound lasts across scenes until it is stopped. Two calls for the same car create two
		// objects with the same name.
		GameObject go = new GameObject (carName + " nitro sound");
		DontDestroyOnLoad (go);
		AudioSource asource = go.AddComponent<AudioSource> ();
		asource.clip = nitro.GetAsset<AudioClip> ();
		asource.Play ();
		asource.volume = 1;
	}

	public void StopNitroSound(string carName)
	{
		// GameObject.Find searches active objects by exact name and returns one of them; if none
		// is found, nothing happens.
		GameObject go = GameObject.Find (carName + " nitro sound");
		if (go) {
			Destroy (go);
		}
	}

	public void PlayNearMiss(Vector3 nearMissPosition)
	{
        if (StaticValues.enviromentSound == Setting.onOrOff.off)
            return;

		GameObject go = new GameObject ("near miss sound");
		AudioSource asource = go.AddComponent<AudioSource> ();
		asource.clip = nearMissSound.GetAsset<AudioClip> ();
		asource.spatialBlend = 0;
		go.transform.position = nearMissPosition;
		asource.Play ();
		// Base 0.2, plus 0.1 each when carSound and musicOn are on, for a top of 0.4.
		asource.volume = 0.2f;

		if (StaticValues.carSound == Setting.onOrOff.on) {
			asource.volume += 0.1f;
		}
		if (StaticValues.musicOn == Setting.onOrOff.on) {
			asource.volume += 0.1f;
		}
		GameObject.Destroy (go, 2);
	}
	
	public void PlayKnockOut(Vector3 knockoutPosition)
	{
        if (StaticValues.enviromentSound == Setting.onOrOff.off)
            return;

		GameObject go = new GameObject("knockout sound");
		AudioSource asource = go.AddComponent<AudioSource>();
		asource.clip = knockOutSound.GetAsset<AudioClip>();
		asource.spatialBlend = 0;
		go.transform.position = knockoutPosition;
		asource.Play();
		asource.volume = 1;
		
		GameObject.Destroy(go, 3);
	}
	
	public void PlayCollision(Vector3 collisionPosition)
	{
        if (StaticValues.enviromentSound == Setting.onOrOff.off)
            return;

		GameObject go = new GameObject("knockout sound");
		AudioSource asource = go.AddComponent<AudioSource>();
		asource.clip = collisionSound.GetAsset<AudioClip>();
		// spatialBlend 1 makes this source fully 3D, so its loudness depends on the distance from
		// collisionPosition to the listener, unlike the near miss and knockout sounds.
		asource.spatialBlend = 1;
		go.transform.position = collisionPosition;
		asource.Play();
		asource.volume = 1;
		
		GameObject.Destroy(go, 3);
	}

    public void PlaySlide()
    {
        if (StaticValues.enviromentSound == Setting.onOrOff.off)
            return;

        GameObject go = new GameObject("hud slide sound");
        AudioSource asource = go.AddComponent<AudioSource>();
        asource.clip = HUDSlide.GetAsset<AudioClip>();
        asource.spatialBlend = 0;
        asource.Play();
        asource.volume = 1;

        GameObject.Destroy(go, 3);
    }

    public void PlayCounterTick()
    {
        if (StaticValues.enviromentSound == Setting.onOrOff.off)
            return;

        GameObject go = new GameObject("counter Sound");
        AudioSource asource = go.AddComponent<AudioSource>();
        // Uses the personalizeSound clip; there is no separate field for a counter clip.
        asource.clip = personalizeSound.GetAsset<AudioClip>();
        asource.spatialBlend = 0;
        asource.Play();
        asource.volume = 1;

        GameObject.Destroy(go, 1.5f);
    }

    public void PlayPause()
    {
        if (StaticValues.enviromentSound == Setting.onOrOff.off)
            return;

        GameObject go = new GameObject("Pause Sound");
        AudioSource asource = go.AddComponent<AudioSource>();
        asource.clip = pauseSound.GetAsset<AudioClip>();
        asource.spatialBlend = 0;
        asource.Play();
        asource.volume = 1;

        GameObject.Destroy(go, 1.5f);
    }

    public void PlayMissionPurchase()
    {
        if (StaticValues.enviromentSound == Setting.onOrOff.off)
            return;

        GameObject go = new GameObject("Mission Purchase Sound");
        AudioSource asource = go.AddComponent<AudioSource>();
        asource.clip = missionPurchaseSound.GetAsset<AudioClip>();
        asource.spatialBlend = 0;
        asource.Play();
        asource.volume = 1;

        GameObject.Destroy(go, 1.5f);
    }
	
	#region CustomizeSound
	/// <summary>
	/// The four customize methods differ only in their clip and object name; each is gated by
	/// enviromentSound and destroyed after 1.5 seconds.
	/// </summary>
	public void PlayCustomizeColor(){
        if (StaticValues.enviromentSound == Setting.onOrOff.off)
            return;

        GameObject go = new GameObject("Customize Color Sound");
        AudioSource asource = go.AddComponent<AudioSource>();
        asource.clip = customizeColorSound.GetAsset<AudioClip>();
        asource.spatialBlend = 0;
        asource.Play();
        asource.volume = 1;

        GameObject.Destroy(go, 1.5f);
    }

    public void PlayCustomizeIntrior()
    {
        if (StaticValues.enviromentSound == Setting.onOrOff.off)
            return;

        GameObject go = new GameObject("Customize Intrior Sound");
        AudioSource asource = go.AddComponent<AudioSource>();
        asource.clip = customizeIntriorSound.GetAsset<AudioClip>();
        asource.spatialBlend = 0;
        asource.Play();
        asource.volume = 1;

        GameObject.Destroy(go, 1.5f);
    }

    public void PlayCustomizeRim()
    {
        if (StaticValues.enviromentSound == Setting.onOrOff.off)
            return;

        GameObject go = new GameObject("Customize Rim Sound");
        AudioSource asource = go.AddComponent<AudioSource>();
        asource.clip = customizeRimSound.GetAsset<AudioClip>();
        asource.spatialBlend = 0;
        asource.Play();
        asource.volume = 1;

        GameObject.Destroy(go, 1.5f);
    }

    public void PlayCustomizeDecal()
    {
        if (StaticValues.enviromentSound == Setting.onOrOff.off)
            return;

        GameObject go = new GameObject("Customize Decal Sound");
        AudioSource asource = go.AddComponent<AudioSource>();
        asource.clip = customizeDecalSound.GetAsset<AudioClip>();
        asource.spatialBlend = 0;
        asource.Play();
        asource.volume = 1;

        GameObject.Destroy(go, 1.5f);
    }
	#endregion

    /// <summary>
    /// Follows the same pattern as the customize sounds, using checkPointSound.
    /// </summary>
    public void PlayCheckPointSound()
    {
        if (StaticValues.enviromentSound == Setting.onOrOff.off)
            return;

        GameObject go = new GameObject("Check Point Sound");
        AudioSource asource = go.AddComponent<AudioSource>();
        asource.clip = checkPointSound.GetAsset<AudioClip>();
        asource.spatialBlend = 0;
        asource.Play();
        asource.volume = 1;

        GameObject.Destroy(go, 1.5f);
    }
	
}
