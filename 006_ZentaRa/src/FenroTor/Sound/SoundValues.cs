/*
 * Static tables map music themes and sound effects to a resource name and playback volume, and
 * decide which effects each scene needs. The getters read the two definition tables directly.
 * GetSceneSounds builds a scene's effect list in three steps: it expands the scene's sound blocks
 * through BlockSoundsDefinitions, drops repeats, and merges the result into the scene's own list
 * from ScenesSoundsDefinitions. All tables are static fields filled by their initializers before
 * the class is first used, and nothing here replaces them afterwards.
 */
using System;
using System.Collections.Generic;
using FenroTor.Scenes;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace FenroTor.Sound
{
    /// <summary>
    /// Pairs a resource name with a playback volume. Both properties are set only by the
    /// constructor, so an instance keeps its values after creation.
    /// </summary>
    public class SoundDefinition
    {
        public string soundPath { get; private set; }
        public float soundVolume { get; private set; }

        public SoundDefinition(string _soundPath,float _soundVolume)
        {
            soundPath = _soundPath;
            soundVolume = _soundVolume;
        }
    }

    public class SoundValues
    {
        /// <summary>
        /// Folder prefixes for effects and music, each ending in a slash. The names stored in the
        /// tables below carry no folder and no extension.
        /// </summary>
        public const string fxSoundPath = "Audio/Fx/";
        public const string musicSoundPath = "Audio/Music/";

        /// <summary>
        /// Fade lengths are shared by every music theme; unlike volume, they are not stored per
        /// theme.
        /// </summary>
        public const float musicFadeInTime = .5f;
        public const float musicFadeOutTime = .5f;

        /// <summary>
        /// Entries for four themes, all playing at 0.75 volume. A theme without an entry makes
        /// GetMusicPath and GetMusicVolume throw KeyNotFoundException.
        /// </summary>
        public static Dictionary<Music, SoundDefinition> MusicDefinitions = new Dictionary<Music, SoundDefinition>
        {
            {Music.Pirate, new SoundDefinition("PirateBridgeRoughRevision2", 0.75f)},
            {Music.Gangster, new SoundDefinition("ChicagoSwingFull", 0.75f)},
            {Music.Medieval, new SoundDefinition("MedievalDanceFull", 0.75f)},
            {Music.Western, new SoundDefinition("WesternThemeFullRough", 0.75f)}
        };

        /// <summary>
        /// Most effects play at full volume 1; Tap plays at 0.5 and OpenSuit at 0.3. Resource names
        /// do not follow the enum member names, so renaming a member leaves its file name
        /// unchanged.
        /// </summary>
        public static Dictionary<Sound, SoundDefinition> SoundsDefinitions = new Dictionary<Sound, SoundDefinition>
        {
            {Sound.Tap, new SoundDefinition("bbfx_Tap", .5f)},
            {Sound.Woosh, new SoundDefinition("bbfx_Woosh", 1f)},
            {Sound.Error, new SoundDefinition("bbfx_Error", 1f)},
            {Sound.Cancel, new SoundDefinition("botonaco", 1f)},
            {Sound.GameStart, new SoundDefinition("bbfx_GameStart", 1f)},
            {Sound.Swipe, new SoundDefinition("swipe", 1f)},
            {Sound.CounterPass, new SoundDefinition("counterPass", 1f)},
            {Sound.PlayBidcard, new SoundDefinition("button-47", 1f)},
            {Sound.OpenSuit, new SoundDefinition("OpenSuit", .3f)},
            {Sound.PlayCard, new SoundDefinition("cardplayed", 1f)},
            {Sound.PlusOne, new SoundDefinition("plusone", 1f)},
            {Sound.MinusOne, new SoundDefinition("minusone", 1f)},
            {Sound.ClearTrick, new SoundDefinition("collect_trick", 1f)},
            {Sound.WinTrick, new SoundDefinition("bbfx_WinTrick", 1f)},
            {Sound.LostTrick, new SoundDefinition("bbfx_LostTrick", 1f)},
            {Sound.ContractFullfill, new SoundDefinition("contract_won", 1f)},
            {Sound.SlamReached, new SoundDefinition("slam_won", 1f)},
            {Sound.Claim, new SoundDefinition("bbfx_Claim", 1f)},
            {Sound.GoodResult, new SoundDefinition("bbfx_GoodResult", 1f)},
            {Sound.AverageResult, new SoundDefinition("bbfx_AverageResult", 1f)},
            {Sound.BadResult, new SoundDefinition("bbfx_BadResult", 1f)}
        };

        /// <summary>
        /// Named groups of effects that several scenes share, so a scene can list a block instead
        /// of repeating its effects. Blocks may overlap (Tap is in all three), and
        /// GetSceneBlockSounds removes the repeats.
        /// </summary>
        public static Dictionary<SoundBlock,List<Sound>> BlockSoundsDefinitions = new Dictionary<SoundBlock, List<Sound>>
        {
            {
                SoundBlock.Topbar, new List<Sound>
                {
                    Sound.Tap,
                    Sound.Woosh
                }
            },
            {
                SoundBlock.ReviewHand, new List<Sound>
                {
                    Sound.Tap
                }
            },
            {
                SoundBlock.Common, new List<Sound>
                {
                    Sound.Tap,
                    Sound.Woosh,
                    Sound.Error
                }
            }
        };       

        /// <summary>
        /// Private map from scene to the blocks it uses, read only by GetSceneBlockSounds. None and
        /// Splash use no blocks; MiniResults, MasterLobby and LeagueResults use ReviewHand
        /// alongside Topbar, and every other listed scene uses Topbar alone. A scene missing here
        /// makes GetSceneSounds throw KeyNotFoundException, even if the scene appears in
        /// ScenesSoundsDefinitions.
        /// </summary>
        static Dictionary<SceneBridge,List<SoundBlock>> ScenesBlockSoundsDefinitions = new Dictionary<SceneBridge, List<SoundBlock>>
        {
            {   
                SceneBridge.None, 
                new List<SoundBlock> {}
            },
            {   
                SceneBridge.Splash,
                new List<SoundBlock> {}
            },
            {
                SceneBridge.Main, 
                new List<SoundBlock> {SoundBlock.Topbar}
            },
            {
                SceneBridge.Home, 
                new List<SoundBlock> {SoundBlock.Topbar}
            },
            {
                SceneBridge.Credits, 
                new List<SoundBlock> {SoundBlock.Topbar}
            },
            {
                SceneBridge.TopBandits, 
                new List<SoundBlock> {SoundBlock.Topbar}
            },
            {
                SceneBridge.Lessons, 
                new List<SoundBlock> {SoundBlock.Topbar}
            },
            {
                SceneBridge.Learning, 
                new List<SoundBlock> {SoundBlock.Topbar}
            },
            {
                SceneBridge.MiniResults,
                new List<SoundBlock> {SoundBlock.Topbar,SoundBlock.ReviewHand}
            },
            {
                SceneBridge.MasterResults,
                new List<SoundBlock> {SoundBlock.Topbar}
            },
            {
                SceneBridge.MasterLobby,
                new List<SoundBlock> {SoundBlock.Topbar,SoundBlock.ReviewHand}
            },
            {
                SceneBridge.LeagueResults,
                new List<SoundBlock> {SoundBlock.Topbar,SoundBlock.ReviewHand}
            },
            {
                SceneBridge.BlitzResults,
                new List<SoundBlock> {SoundBlock.Topbar}
            },
            {
                SceneBridge.Notifications,
                new List<SoundBlock> {SoundBlock.Topbar}
            },
            {
                SceneBridge.Profile,
                new List<SoundBlock> {SoundBlock.Topbar}
            },
            {
                SceneBridge.SystemSettings,
                new List<SoundBlock> {SoundBlock.Topbar}
            },
            {
                SceneBridge.Social,
                new List<SoundBlock> {SoundBlock.Topbar}
            },
            {
                SceneBridge.Players,
                new List<SoundBlock> {SoundBlock.Topbar}
            },
            {
                SceneBridge.Purchase,
                new List<SoundBlock> {SoundBlock.Topbar}
            },
            {
                SceneBridge.Bidding,
                new List<SoundBlock> {SoundBlock.Topbar}
            },
            {
                SceneBridge.Cardplay,
                new List<SoundBlock> {SoundBlock.Topbar}
            }
        };

        /// <summary>
        /// Effects each scene needs beyond those from its blocks. GetSceneSounds returns and
        /// extends these same lists, so after a call they also hold the block effects. Learning,
        /// Bidding and Cardplay carry the gameplay effects; None and Splash start empty.
        /// </summary>
        public static Dictionary<SceneBridge, List<Sound>> ScenesSoundsDefinitions = new Dictionary<SceneBridge, List<Sound>>
        {
            {   
                SceneBridge.None, 
                new List<Sound> {}
            },
            {
                SceneBridge.Splash, 
                new List<Sound> {}
            },
            {
                SceneBridge.Main,
                new List<Sound> {Sound.Tap, Sound.Error}
            },
            {
                SceneBridge.Home,
                new List<Sound> {Sound.Tap}
            },
            {   
                SceneBridge.Credits,
                new List<Sound> {Sound.Tap,Sound.Woosh}
            },
            {   
                SceneBridge.Social,
                new List<Sound> {Sound.Tap}
            },
            {
                SceneBridge.Profile,
                new List<Sound> {Sound.Tap,Sound.Cancel}
            },
            {
                SceneBridge.SystemSettings,
                new List<Sound> {Sound.Tap,Sound.Error}
            },
            {
                SceneBridge.BlitzResults,
                new List<Sound> {Sound.Tap,Sound.CounterPass}
            },
            {
                SceneBridge.MiniResults,
                new List<Sound> {Sound.Tap, Sound.CounterPass}
            },
            {
                SceneBridge.LeagueResults,
                new List<Sound> {Sound.Tap, Sound.CounterPass}
            },
            {
                SceneBridge.MasterResults,
                new List<Sound> {Sound.Tap, Sound.CounterPass}
            },
            {
                SceneBridge.MasterLobby,
                new List<Sound> {Sound.Tap, Sound.CounterPass, Sound.PlusOne, Sound.MinusOne}
            },
            {
                SceneBridge.Purchase,
                new List<Sound> {Sound.Tap,Sound.Error}
            },
            {
                SceneBridge.Players,
                new List<Sound> {Sound.Tap,Sound.CounterPass}
            },
            {
                SceneBridge.TopBandits,
                new List<Sound> {Sound.Tap,Sound.CounterPass}
            },
            {
                SceneBridge.Lessons,
                new List<Sound> {Sound.Tap}
            },
             {
                SceneBridge.Learning,
                new List<Sound> {Sound.GameStart, Sound.Swipe, Sound.Tap, Sound.Error, Sound.CounterPass, Sound.PlayBidcard,
                    Sound.OpenSuit, Sound.PlayCard, Sound.PlusOne, Sound.MinusOne,
                    Sound.ClearTrick, Sound.ContractFullfill, Sound.SlamReached, Sound.Claim, Sound.GoodResult, Sound.AverageResult, Sound.BadResult
                }
            },
            {   
                SceneBridge.Bidding, 
                new List<Sound> {Sound.GameStart, Sound.Swipe, Sound.Tap, Sound.Error, Sound.CounterPass, Sound.PlayBidcard, Sound.PlayCard}
            },
            {
                SceneBridge.Cardplay, 
                new List<Sound> {Sound.GameStart, Sound.Swipe, Sound.Tap, Sound.Error, Sound.OpenSuit, Sound.PlayCard,
                    Sound.PlusOne, Sound.MinusOne, Sound.ClearTrick, Sound.ContractFullfill, Sound.SlamReached, Sound.Claim,
                    Sound.GoodResult, Sound.AverageResult, Sound.BadResult
                }
            },
            {
                SceneBridge.Notifications,
                new List<Sound> {Sound.Tap}
            }
        };

        /// <summary>
        /// Reads the theme's entry; a theme that is absent throws KeyNotFoundException.
        /// </summary>
        public static string GetMusicPath(Music _theme)
        {
            return MusicDefinitions[_theme].soundPath;
        }

        /// <summary>
        /// The volume comes from the same entry as the path, and is 0.75 for every theme listed.
        /// </summary>
        public static float  GetMusicVolume(Music _theme)
        {
            return MusicDefinitions[_theme].soundVolume;
        }

        /// <summary>
        /// The effect getters mirror the music ones and throw KeyNotFoundException for any effect
        /// absent from SoundsDefinitions.
        /// </summary>
        public static string GetSoundPath(Sound _sound)
        {
            return SoundsDefinitions[_sound].soundPath;
        }

        public static float GetSoundVolume(Sound _sound)
        {
            return SoundsDefinitions[_sound].soundVolume;
        }

        /// <summary>
        /// Returns the stored list itself rather than a copy, so changing the result would change
        /// that block for every scene.
        /// </summary>
        static List<Sound> GetBlockSounds(SoundBlock _specialSound)
        {
            return BlockSoundsDefinitions[_specialSound];
        }

        /// <summary>
        /// Builds a fresh list by walking the scene's blocks in order and appending each effect the
        /// first time it appears. Example for MiniResults: Topbar gives Tap and Woosh; ReviewHand
        /// gives Tap, which is already present, so the result is Tap, Woosh. A scene with no
        /// blocks, such as Splash, yields an empty list.
        /// </summary>
        static List<Sound> GetSceneBlockSounds(SceneBridge _scene)
        {
            List<Sound> sounds = new List<Sound>();

            foreach (SoundBlock block in ScenesBlockSoundsDefinitions[_scene])
            {
                List<Sound> blockSounds = GetBlockSounds(block);
                foreach (Sound sound in blockSounds)
                {
                    // Contains is a linear scan, which is cheap for lists this short, and it keeps
                    // the effects in first-seen order.
                    if (!sounds.Contains(sound))
                    {
                        sounds.Add(sound);
                    }
                }
            }
            return sounds;
        }

        /// <summary>
        /// Merges the block effects into the scene's own list and returns that list. Example for
        /// MiniResults: the scene list Tap, CounterPass gains Woosh and becomes Tap, CounterPass,
        /// Woosh.
        /// </summary>
        public static List<Sound> GetSceneSounds(SceneBridge _scene)
        {
            List<Sound> sceneSpecialSounds = GetSceneBlockSounds(_scene);
            // This is the list object held in the static table, not a copy. The Add below
            // therefore changes the table entry itself, and every caller shares the same list. A
            // later call for the same scene finds all block effects already present and adds
            // nothing.
            List<Sound> sceneSounds = ScenesSoundsDefinitions[_scene];
           
            foreach (Sound s in sceneSpecialSounds)
            {
                if (!sceneSounds.Contains(s))
                {
                    sceneSounds.Add(s);
                }
            }

            return sceneSounds;
        }
    }
}
