/*
 * Maps Sound values to clip file names. getSceneSounds returns the single static topbarSounds
 * dictionary for any scene, so every caller shares that instance.
 */
using System.Collections.Generic;

namespace ZentaRa.SoundManager.Definitions
{
    public class ScenesSoundsDefinitions
    {
        public ScenesSoundsDefinitions()
        {
        }

        public static Dictionary<Sound, string> topbarSounds = new Dictionary<Sound, string>(){{Sound.Tap,"tap-mellow"},{Sound.Woosh,"comedy_swipe_or_swoosh_002"}};

        public static Dictionary<Sound, string> getSceneSounds(SoundScenes scene)
        {
            return topbarSounds;
        }
    }
}
