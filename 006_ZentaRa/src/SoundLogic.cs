/*
 * A pooled one-shot audio player. PlaySound plays the clip and schedules its own despawn into
 * "SoundPool"; StopSound cuts it short and despawns at once if it is still spawned.
 */
using UnityEngine;

public class SoundLogic : MonoBehaviour
{
    private const string tracePrefix = "[SOUND LOGIC] ";

    public AudioSource audioSource;

    public void PlaySound(AudioClip _sound, float _volume)
    {
        audioSource.PlayOneShot(_sound, _volume);

        // The delay is 1.25 times the clip length, so a 2 s clip returns to the pool after 2.5 s.
        PathologicalGames.PoolManager.Pools["SoundPool"].Despawn(transform, _sound.length * 1.25f);
    }

    public void StopSound()
    {
        if(audioSource.isPlaying) { audioSource.Stop(); }

        if(PathologicalGames.PoolManager.Pools["SoundPool"].IsSpawned(transform))
        {
            PathologicalGames.PoolManager.Pools["SoundPool"].Despawn(transform);
        }
    }

    # region Pool callbacks
    void OnSpawned(PathologicalGames.SpawnPool pool)
    {
    }

    /// <summary>
    /// Clears the clip and reparents under the pool, so the object leaves whatever parent it had
    /// while playing.
    /// </summary>
    void OnDespawned(PathologicalGames.SpawnPool pool)
    {
        audioSource.clip = null;

        transform.SetParent(PathologicalGames.PoolManager.Pools["SoundPool"].transform, false);
    }
    #endregion
}
