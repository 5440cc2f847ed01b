/*
 * Holds AudioClips for one scene, keyed by Sound. loadSceneSound takes every name listed for the
 * scene and loads it from fxSoundPath plus "tap/".
 */
using UnityEngine;
using System.Collections.Generic;
using FenroTor.Values;

namespace ZentaRa.SoundManager.Definitions
{
    public class SceneSounds
    {
        public Dictionary<Sound,AudioClip> sceneSounds;

        public string fxSoundPath = "Audio/Fx/";

        public SceneSounds()
        {
            sceneSounds = new Dictionary<Sound, AudioClip>();
        }

        public void loadSceneSound(SoundScenes scene)
        {
            foreach (KeyValuePair<Sound, string> entry in ScenesSoundsDefinitions.getSceneSounds(scene))
            {
                loadSound(entry.Key, entry.Value);
            }
        }

        public void loadSound(Sound sound, string audioclip)
        {            
            AudioClip clip = Resources.Load<AudioClip>(fxSoundPath+"tap/"+audioclip);
            // Dictionary.Add throws on a key that is already present, so loading the same scene
            // twice into one instance throws.
            sceneSounds.Add(sound,(AudioClip)Resources.Load(fxSoundPath + "tap/" + audioclip));            
        }

        public AudioClip getSound(Sound sound)
        {
            // Throws KeyNotFoundException for a sound that has not been loaded.
            return sceneSounds[sound];            
        }
    }
}
