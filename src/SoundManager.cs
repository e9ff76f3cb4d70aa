/*
 * Plays sound effects and music through three AudioSource components on this object. Effect
 * methods fire clips with PlayOneShot, mostly on the shared effects source. PlayMusic swaps the
 * looping clip on the music source. MusicSwitch steps a counter through four tracks and a silent
 * step. Start fetches the sources and begins track 1.
 */
using UnityEngine;

/*
 * Contains methods you can call from other scripts to play certain sounds
 * such as: SoundManager.instance.PlayClick();
 */ 


[RequireComponent(typeof(AudioSource))]
public class SoundManager : MonoBehaviour
{
	public 	AudioClip 	ClickSound,
						MusicSound,Music2Sound,Music3Sound,Music4Sound,ActionMusicSound,
						DeathSound,ReloadingSound,
						MagnumPistolSound,M1CarbineSound,PistolSound,ShotgunSound,TommyGunSound,BodyHitSound,CarHonkSound,
						BulletImpact_ConcreteSound,BulletImpact_GlassSound,BulletImpact_MetalSound,
						MissionFinishSound,EarnedMoneySound,EnterCarSound,FootStepsSound,LowEnergySound,LevelUpSound,BuyItemSound,EquipWeaponSound,
						PhoneBoothRingingSound,AmmoPickupSound,
						Gangster_1_Sound,Gangster_2_Sound;
	
	/// <summary>
	/// The effects, footstep and music sources, in that order from GetComponents in Start.
	/// </summary>
	private	AudioSource   AS,ASfootsteps,ASmusic;
	
	/// <summary>
	/// Set by MusicSwitch, and false only after its final step stops the music.
	/// </summary>
	private		bool MusicPlaying = true;
	/// <summary>
	/// Position of MusicSwitch, from 0 to 4. Start plays track 1 and leaves this at 1, so the first
	/// switch moves to track 2.
	/// </summary>
	private		int  MusicSwitchINT = 1;

	void Start()
	{
		// RequireComponent guarantees only one AudioSource, but three are indexed here, so the
		// object needs at least three. Their component order fixes their roles.
		AudioSource[] AudioSources = GetComponents<AudioSource>();
		
		AS  		= AudioSources[0];
		ASfootsteps = AudioSources[1];
		ASmusic 	= AudioSources[2];
		
		PlayMusic(1);
	}
	
	public void PlayClick()
	{
		AS.PlayOneShot(ClickSound);
		// Each effect method sets its source volume back to full after starting its clip.
		AS.volume = 1f;
	}
	
	/// <Guns>
	public void PlayMagnumPistol()
	{
		AS.PlayOneShot(MagnumPistolSound);
		AS.volume = 1f;
	}
	
	public void PlayPistolSound()
	{
		AS.PlayOneShot(PistolSound);
		AS.volume = 1f;
	}
	
	public void PlayTommyGunSound()
	{
		AS.PlayOneShot(TommyGunSound);
		AS.volume = 1f;
	}
	
	public void PlayShotgunSound()
	{
		AS.PlayOneShot(ShotgunSound);
		AS.volume = 1f;
	}
	
	public void PlayM1Carbine()
	{
		AS.PlayOneShot(M1CarbineSound);
		AS.volume = 1f;
	}
	/// </Guns>
	
	public void PlayBodyHit()
	{
		AS.PlayOneShot(BodyHitSound);
		AS.volume = 1f;
	}
	
	public void PlayCarHonk()
	{
		// The honk plays at 0.2 of the source volume.
		AS.PlayOneShot(CarHonkSound, 0.2f);
		AS.volume = 1f;
	}
	
	public void PlayBulletImpactConcrete()
	{
		AS.PlayOneShot(BulletImpact_ConcreteSound);
		AS.volume = 1f;
	}
	
	public void PlayBulletImpactGlass()
	{
		AS.PlayOneShot(BulletImpact_GlassSound);
		AS.volume = 1f;
	}
	
	public void PlayBulletImpactMetal()
	{
		AS.PlayOneShot(BulletImpact_MetalSound);
		AS.volume = 1f;
	}
	
	public void PlayMissionFinish()
	{
		AS.PlayOneShot(MissionFinishSound);
		AS.volume = 1f;
	}
	
	public void PlayEarnedMoney()
	{
		AS.PlayOneShot(EarnedMoneySound);
		AS.volume = 1f;
	}
	
	public void PlayEnterCar()
	{
		AS.PlayOneShot(EnterCarSound);
		AS.volume = 1f;
	}
	
	public void PlayFootSteps()
	{
		// Footsteps go to their own source, separate from the other effects.
		ASfootsteps.PlayOneShot(FootStepsSound);
		ASfootsteps.volume = 1f;
	}
	
	public void PlayLowEnergy()
	{
		AS.PlayOneShot(LowEnergySound);
		AS.volume = 1f;
	}
	
	public void PlayLevelUp()
	{
		AS.PlayOneShot(LevelUpSound);
		AS.volume = 1f;
	}
	
	public void PlayBuyItem()
	{
		AS.PlayOneShot(BuyItemSound);
		AS.volume = 1f;
	}
	
	public void PlayEquipWeapon()
	{
		AS.PlayOneShot(EquipWeaponSound);
		AS.volume = 1f;
	}
	
	public void PlayReloading()
	{
		AS.PlayOneShot(ReloadingSound);
		AS.volume = 1f;
	}
	
	public void PlayDeath()
	{
		AS.PlayOneShot(DeathSound);
		AS.volume = 1f;
	}
	
	public void PlayPhoneBoothRinging()
	{
		AS.PlayOneShot(PhoneBoothRingingSound);
		AS.volume = 1f;
	}
	
	public void PlayAmmoPickup()
	{
		AS.PlayOneShot(AmmoPickupSound);
		AS.volume = 1f;
	}
	
	public void PlayerGangster_1()
	{
		AS.PlayOneShot(Gangster_1_Sound);
		AS.volume = 1f;
	}
	
	public void PlayerGangster_2()
	{
		AS.PlayOneShot(Gangster_2_Sound);
		AS.volume = 1f;
	}
	
	
	/// <summary>
	/// Songs 1 to 4 select those tracks, and any other value, such as 0 or 5, plays the action
	/// music. Assigning the clip and calling Play replaces whatever track was playing.
	/// </summary>
	public void PlayMusic(int Song)
	{
		if(Song == 1)
		{
			Debug.Log("Starting Game music 1.");
			ASmusic.clip = MusicSound;
			ASmusic.loop = true;
			ASmusic.Play();
		}
		else if(Song == 2)
		{
			Debug.Log("Starting Game music 2.");
			ASmusic.clip = Music2Sound;
			ASmusic.loop = true;
			ASmusic.Play();
		}
		else if(Song == 3)
		{
			Debug.Log("Starting Game music 3.");
			ASmusic.clip = Music3Sound;
			ASmusic.loop = true;
			ASmusic.Play();
		}
		else if(Song == 4)
		{
			Debug.Log("Starting Game music 4.");
			ASmusic.clip = Music4Sound;
			ASmusic.loop = true;
			ASmusic.Play();
		}
		else
		{
			Debug.Log("Starting Action music.");
			ASmusic.clip = ActionMusicSound;
			ASmusic.loop = true;
			ASmusic.Play();
		}
	}
	
	public void StopMusic()
	{
		ASmusic.Stop();
	}

	public void MusicSwitch()
	{
		// Each call advances one step: 1 plays track 2, 2 plays track 3, 3 plays track 4, 4 stops
		// the music and wraps to 0, and 0 plays track 1 again.
		if(MusicSwitchINT == 0)
		{
			MusicSwitchINT ++;
			
			MusicPlaying = true;
			
			PlayMusic(1);
		}
		else if(MusicSwitchINT == 1)
		{
			MusicSwitchINT ++;
			
			MusicPlaying = true;
			
			PlayMusic(2);
		}
	    else if(MusicSwitchINT == 2)
		{
			MusicSwitchINT ++;
			
			MusicPlaying = true;
						
			PlayMusic(3);
		}
		else if(MusicSwitchINT == 3)
		{
			MusicSwitchINT ++;
			
			MusicPlaying = true;
						
			PlayMusic(4);
		}
		else if(MusicSwitchINT == 4)
		{
			MusicSwitchINT = 0;
			
			MusicPlaying = false;
			
			StopMusic();
		}
	}
}
