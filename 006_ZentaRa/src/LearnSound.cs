/*
 * Plays an audio clip through a pooled sound object as a lesson step and keeps that object, so
 * skip, Forward and Stop can cut it off.
 */
using UnityEngine;
using PathologicalGames;

public class LearnSound : LearnTask
{
    private AudioClip sound;
    private float volume;
    private SoundLogic soundLogic;

    public LearnSound(AudioClip _sound, float _volume = 1f, bool _waitForCompletion = true)
    {
        action = LearnAction.PlayAudio;
        overlap = false;
        waitForCompletion = _waitForCompletion;
        // Waiting time is the clip length plus a 0.25 s margin, so a 2 s clip gives 2.25 s; a
        // non-waiting sound takes 0 s.
        timeForCompletion = _waitForCompletion ? _sound.length + 0.25f : 0f;
        timeForForwarding = 0f;

        sound = _sound;
        volume = _volume;
    }

    public override void Execute()
    {
        soundLogic = PathologicalGames.PoolManager.Pools["SoundPool"].Spawn("sound").GetComponent<SoundLogic>();
        soundLogic.PlaySound(sound, volume);
    }

    public override void ExecuteImmediately()
    {
        // Before Execute no sound object exists, so this check makes skipping a no-op.
        if (soundLogic != null)
        {
            soundLogic.StopSound();
        }
    }

    public override void Forward()
    {
        if (soundLogic != null)
        {
            soundLogic.StopSound();
        }
    }

    public override void Stop()
    {
        if (soundLogic != null)
        {
            soundLogic.StopSound();
        }
    }
}
