using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using FenroTor.Sound;
using ZentaRa;
using DG.Tweening;
using FenroTor.Values;

public class SoundManager : MonoBehaviour
{
    private const string tracePrefix = "<color=#F71755FF><b>[SOUND MANAGER]</b></color> ";
       
    public static SoundManager Instance { get; private set; }

    //---------------------------------------------------------------
    // MUSIC VARS
    //---------------------------------------------------------------
    private Music musicTheme;
    private AudioSource musicSource;
	private float musicTime;

    private static bool MusicIsBlocked { get { return !DataStorage.gameSettings.Music; } }
    public static bool MusicIsPlaying { get { return Instance.musicSource.isPlaying; } }

    //---------------------------------------------------------------
    // SOUNDS VARS
    //---------------------------------------------------------------
    private Dictionary<FenroTor.Sound.Sound, AudioClip> loadedSounds;

    public static bool SoundIsBlocked { get { return !DataStorage.gameSettings.Sound; } }

    //---------------------------------------------------------------
    // METHODS
    //---------------------------------------------------------------
    void Awake()
    {
        // Only the first instance survives across scenes. Later copies destroy themselves, but the
        // dictionary below is still assigned on them.
        if (Instance == null)
        {
            DontDestroyOnLoad(this);
            Instance = this;

            musicSource = transform.GetOrAddComponent<AudioSource>();
            musicSource.loop = true;
            musicTheme = Music.None;
            // -1 marks that no paused position has been saved yet, so the first fade-in starts
            // from the beginning.
            musicTime = -1f;
        }
        else { Destroy(gameObject); }

        // Sound effects are keyed by enum, and each key holds one instantiated clip. Scene changes
        // rebuild this set in CompareAndLoadSceneSounds.
        loadedSounds = new Dictionary<FenroTor.Sound.Sound, AudioClip>();
    }
        
    void OnLevelWasLoaded(int level)
    {
        // Cargamos los sonidos de la escena
        CompareAndLoadSceneSounds(FenroTor.Scenes.Scenes.IndexToScene(level));

        // Música (se ha cargado el prefab)
        if (DataStorage.IsLoggedIn)
        {
            // Guardamos la música actual
            var _musicTheme = (int)musicTheme;

            // Dependiendo del usuario, elegimos tema
            GetUserMusic();

            // Comprobamos si son diferentes (solo puede estar en el mismo tema en luk)
            if (_musicTheme != (int)musicTheme)
            {
                // Recargar pista de audio
                LoadMusicTrack();
            }
        }
        // Si no está logueado, no hay música
        else { musicTheme = Music.None; }
        
        // Si la scena bloquea la música
        if (SceneBlocksMusic(level))
        {
            // Si la música está sonando
            if (musicSource.isPlaying)
            {
                // Fundimos el Audio a silencio
                FadeOutMusic(0.5f);
            }
        }
        // Si no lo bloquea, la música "debería" estar sonando
        else
        {
            // Actualizamos el estado de la música siguiendo las reglas
            UpdateMusic();
        }
    }

    /// <summary>
    /// Maps the logged-in user's league to a music theme. Any unlisted league falls back to the
    /// pirate theme.
    /// </summary>
    private void GetUserMusic()
    {
        switch (ZentaRa.ConnectionManager.ConnectionHelper<ZentaRa.ConnectionManager.UserHelper>.Instance.userInfo.LeagueTypeEnum)
        {
            case ZentaRa.Model.LeagueType.C: { musicTheme = Music.Pirate; break; }
            case ZentaRa.Model.LeagueType.D: { musicTheme = Music.Gangster; break; }
            case ZentaRa.Model.LeagueType.H: { musicTheme = Music.Medieval; break; }
            case ZentaRa.Model.LeagueType.S: { musicTheme = Music.Western; break; }
            default: { musicTheme = Music.Pirate; break; }
        }
    }

    /// <summary>
    /// Unloads the previous clip's audio data before replacing it, so only one music track stays in
    /// memory.
    /// </summary>
    private void LoadMusicTrack()
    {
        // Descargamos los datos del audio activo
        if(musicSource.clip != null)
        {
            AudioClip oldAudioClip = musicSource.clip;
            musicSource.clip = null;
            oldAudioClip.UnloadAudioData();
            oldAudioClip = null;
        }

        // Cargamos el audio de la música
        musicSource.clip = AudioClip.Instantiate(Resources.Load<AudioClip>("Audio/Music/" + SoundValues.GetMusicPath(musicTheme)));
    }

    /// <summary>
    /// Scenes listed here fade out any playing music instead of starting it.
    /// </summary>
    private bool SceneBlocksMusic(int _sceneIndex)
    {
        var _scene = FenroTor.Scenes.Scenes.IndexToScene(_sceneIndex);

        switch(_scene)
        {
            case FenroTor.Scenes.SceneBridge.Learning:
            case FenroTor.Scenes.SceneBridge.MasterLobby:
            case FenroTor.Scenes.SceneBridge.Bidding:
            case FenroTor.Scenes.SceneBridge.Cardplay: { return true; }
            default: { return false; }
        }
    }
            
    public void UpdateMusic()
    {
        // Llamamos a la espera de la carga del audio
        StartCoroutine(UpdateMusicDelayed());
    }

    /// <summary>
    /// Waits for the clip's audio data to load before fading, then reconciles playback with the
    /// music setting. It only starts music when stopped and allowed, and only stops it when playing
    /// and blocked.
    /// </summary>
    private IEnumerator UpdateMusicDelayed()
    {
        // Si tenemos un audioClip asignado
        if (musicSource.clip != null)
        {
            // Esperamos a que se cargue el recurso de audio
            while (musicSource.clip.loadState != AudioDataLoadState.Loaded) { yield return null; }

            // Si la música no está sonando y no está bloqueada
            if (!MusicIsPlaying && !SoundManager.MusicIsBlocked)
            {
                // Fade In
                FadeInMusic(0.5f);
            }
            // Si la música está sonando pero está bloqueada
            else if (MusicIsPlaying && SoundManager.MusicIsBlocked)
            {
                // Fade Out
                FadeOutMusic(0.5f);
            }
        }
        else { ZentaRa.Debug.LogError(tracePrefix + "musicSource.clip is NULL. Music can't be updated"); }
    }

    /// <summary>
    /// Resumes from the time saved by the last fade-out when there is one. Playback starts at
    /// volume 0 and fades up to the theme's volume.
    /// </summary>
    private void FadeInMusic(float _fadeDuration)
    {
        // Si la música tenía un tiempo de pausa
		if(musicTime != -1f)
		{
		    // Actualizamos el tiempo
			musicSource.time = musicTime;
		}
        
        // El volumen a 0
        musicSource.volume = 0f;
        
        // Comezamos a sonar
        musicSource.Play();
		
        // Comenzamos el fundido
        musicSource.DOFade(SoundValues.GetMusicVolume(musicTheme), _fadeDuration).SetEase(Ease.OutSine);
    }

    /// <summary>
    /// Saves the playback time and stops only after the fade completes, so the next fade-in resumes
    /// where this one ended.
    /// </summary>
    private void FadeOutMusic(float _fadeDuration)
    {
        // Comenzamos el fundido con parada
        musicSource.DOFade(0f, _fadeDuration).SetEase(Ease.OutSine).OnComplete(
            // Resetear música tras el fundido, hasta ser llamada de nuevo
            () => { musicTime = musicSource.time; musicSource.Stop(); });
    }
    
    /// <summary>
    /// Unloads clips the new scene doesn't list, then loads the missing ones. Sounds shared by both
    /// scenes stay loaded. Any exception is logged, which can leave the set partly updated.
    /// </summary>
    public void CompareAndLoadSceneSounds(FenroTor.Scenes.SceneBridge _scene)
    {
        try
        {
            // Sonidos de la scena
            List<FenroTor.Sound.Sound> _sceneSounds = SoundValues.GetSceneSounds(_scene);

            // Lista de sonidos cargados (hacer copia por si se modifica en el proceso)
            List<FenroTor.Sound.Sound> _loadedSounds = loadedSounds.Keys.ToList();

            // Comparamos ambos
            for (int i = 0; i < _loadedSounds.Count; i++)
            {
                // Si no se van a usar
                if(!_sceneSounds.Contains(_loadedSounds[i]))
                {
                    // Eliminamos el audio
                    UnloadSound(_loadedSounds[i]);
                }
            }

            // Comparamos ambos
            for (int i = 0; i < _sceneSounds.Count; i++)
            {
                // Si es un sonido que hay que añadir
                if(!loadedSounds.ContainsKey(_sceneSounds[i]))
                {
                    // Cargamos el audio
                    LoadSound(_sceneSounds[i]);                    
                }
            }
        }
        catch(Exception e) { ZentaRa.Debug.LogError(tracePrefix + "Error on CompareAndLoadSceneSounds. " + e.ToString()); }
    }

    /// <summary>
    /// Dictionary.Add throws if the sound is already loaded, so callers check ContainsKey first.
    /// </summary>
    public void LoadSound(FenroTor.Sound.Sound _sound)
    {
        loadedSounds.Add(_sound, AudioClip.Instantiate(Resources.Load<AudioClip>("Audio/Fx/" + SoundValues.GetSoundPath(_sound))));
    }

    public void UnloadSound(FenroTor.Sound.Sound _sound)
    {
        if(loadedSounds.ContainsKey(_sound))
        {
            loadedSounds[_sound].UnloadAudioData();
            loadedSounds.Remove(_sound);
        }
        else { ZentaRa.Debug.LogError(tracePrefix + "Error unloading sound [" + _sound.ToString() + "]. Sound is not loaded"); }
    }

    /// <summary>
    /// Returns null and logs when the sound isn't loaded for the current scene.
    /// </summary>
    public AudioClip GetLoadedSound(FenroTor.Sound.Sound _sound)
    {
        if(loadedSounds.ContainsKey(_sound)) { return loadedSounds[_sound]; }
        else { ZentaRa.Debug.LogError(tracePrefix + "Error getting sound [" + _sound.ToString() + "]. Sound hasn't been loaded"); return null; }
    }

    /// <summary>
    /// A volume of -1 means use the sound's default volume. Nothing plays while sound is turned off
    /// in settings.
    /// </summary>
    public void PlaySound(FenroTor.Sound.Sound _sound, float _volume = -1f)
    {
        try
        {
            // Si el sonido, no está bloqueado
            if (!SoundManager.SoundIsBlocked)
            {
                PlaySoundFix(_sound, _volume == -1f ? SoundValues.GetSoundVolume(_sound) : _volume);
            }
        }
        catch(Exception e) { ZentaRa.Debug.LogError(tracePrefix + "Error on PlaySound for sound [" + _sound.ToString() + "] " + e.ToString()); }
    }

    /// <summary>
    /// Spawns a pooled "sound" object, which despawns itself once the clip has played.
    /// </summary>
    void PlaySoundFix(FenroTor.Sound.Sound _sound, float _volume)
    {
        var effect_go = PathologicalGames.PoolManager.Pools["SoundPool"].Spawn("sound");
        SoundLogic soundLogic = effect_go.GetComponent<SoundLogic>();
        
        soundLogic.PlaySound(GetLoadedSound(_sound), _volume);
    }
}
