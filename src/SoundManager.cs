/*
 * Plays one-shot sound effects, two looping movement sounds and a single looping music track, with
 * crossfades between tracks. Initialize must run first, because it sets the content manager, the
 * caches and the movement loops. Update, called once per frame, drives the music fade, starts or
 * stops the water and grass loops when their flags change, and disposes finished effects. Effects
 * are looked up by name through GetSound, which caches them per sound tree and can read .wav files
 * from custom or workshop folders.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

namespace Grand_Class_Melee
{
    public static class SoundManager
    {
        private static bool fastTrans = false;
        /// <summary>
        /// Halves the music sent to the playing track; sound effects are not affected.
        /// </summary>
        public static bool HalfVolume = false;

        /// <summary>
        /// Volumes are whole numbers divided by 10 when applied, so 10 is full volume.
        /// </summary>
        public static int MasterVolume = 10;
        private static int masterVolume = MasterVolume;
        public static int SoundVolume = 10;
        private static int musicVolume = 7;
        /// <summary>
        /// Music volume actually applied, as a fraction; Update moves it toward MaxMusicVolume, or
        /// down to zero during a track change.
        /// </summary>
        private static float currentMusicVolume = 0;

        /// <summary>
        /// Effect cache keyed by the tree name followed by the sound name: tree "Default" with
        /// sound "Select" gives "DefaultSelect". The getter creates it on first access if
        /// Initialize has not run.
        /// </summary>
        private static Dictionary<string, SoundEffect> m_sounds;
        public static Dictionary<string, SoundEffect> Sounds
        {
            get {
                if (m_sounds == null)
                {
                    m_sounds = new Dictionary<string, SoundEffect>();
                }

                return m_sounds;
            }
        }

        /// <summary>
        /// Separate cache indexed by GameSound, used by LoadSound(GameSound); it shares no entries
        /// with the dictionary.
        /// </summary>
        private static SoundEffect[] sounds;
        private static SoundEffectInstance[] musicInstances;
        private static GameMusic currentSongInstance;
        private static GameMusic currentSong;
        /// <summary>
        /// Track to switch to once the current one has faded out; None when no change is pending.
        /// </summary>
        private static GameMusic nextSong;

        private static List<SoundEffectInstance> currentSoundEffects = new List<SoundEffectInstance>();

        private static SoundEffectInstance grassMove, waterMove;
        private static bool previousPlayWater, previousPlayGrass;

        public static int MusicVolume
        {
            get { return musicVolume; }
            set
            {
                musicVolume = value;
                // Setting the volume jumps the applied volume straight to value / 10, without the
                // master volume; Update then eases it toward MaxMusicVolume.
                currentMusicVolume = value / 10.0f;
            }
        }


        public static float MaxMusicVolume
        {
            get
            {
                // Example: music 7 with master 10 gives 0.7, and with master 5 gives 0.35.
                return ((MusicVolume / 10.0f) * (MasterVolume / 10.0f));
            }
        }
        public static float MaxSoundVolume
        {
            get
            {
                return (SoundVolume / 10.0f) * (MasterVolume / 10.0f);
            }
        }

        public static bool PlayGrass { get; set; }
        public static bool PlayWater { get; set; }

        private static ContentManager Content;

        public static void Initialize(Game game)
        {
            Content = game.Content;
            // Replaces any dictionary created earlier, dropping sounds cached before Initialize.
            m_sounds = new Dictionary<string, SoundEffect>();
            sounds = new SoundEffect[(int)GameSound.Count];
            musicInstances = new SoundEffectInstance[(int)GameMusic.Count];

            currentSong = nextSong = GameMusic.None;

            // The movement loops are created once and reused; Update only plays and stops them.
            waterMove = LoadSound(GameSound.Water).CreateInstance();
            waterMove.IsLooped = true;
            grassMove = LoadSound(GameSound.Grass).CreateInstance();
            grassMove.IsLooped = true;
        }

        public static void Update(GameTime gameTime)
        {
            if (nextSong != GameMusic.None)
            {
                // The fade-out drops 0.05 per update, so from 0.7 the old track is silent after
                // about 14 updates, whatever the frame time. The new track then starts at zero and
                // fades in.
                currentMusicVolume -= 0.05f;
                if (currentMusicVolume > 0)
                {
                    musicInstances[(int)currentSongInstance].Volume = currentMusicVolume;
                }
                else
                {
                    // The biome tracks, Ruin and before, restart from the beginning next time.
                    // Later tracks are paused, so they resume where they left off.
                    if (currentSongInstance <= GameMusic.Ruin)
                    {
                        musicInstances[(int)currentSongInstance].Stop();
                    }
                    else
                    {
                        musicInstances[(int)currentSongInstance].Pause();
                    }
                    currentMusicVolume = 0;

                    StartSongInstance(nextSong);
                }
            }
            else
            {
                // The fast path moves 0.01 per update and ends once the volume equals the target
                // exactly.
                if (fastTrans)
                {
                    if (currentMusicVolume < MaxMusicVolume)
                    {
                        currentMusicVolume = Math.Min(currentMusicVolume + 0.01f, MaxMusicVolume);
                    }

                    if (currentMusicVolume > MaxMusicVolume)
                    {
                        currentMusicVolume = Math.Max(currentMusicVolume - 0.01f, MaxMusicVolume);
                    }

                    if (currentMusicVolume == MaxMusicVolume)
                    {
                        fastTrans = false;
                    }
                }
                else
                {

                // The normal fade-in rises 0.001 per update, so reaching 0.7 from zero takes about
                // 700 updates. Lowering, for example after the volume setting drops, goes at 0.002
                // per update.
                if (currentMusicVolume < MaxMusicVolume)
                {
                    currentMusicVolume = Math.Min(currentMusicVolume + 0.001f, MaxMusicVolume);
                }

                if (currentMusicVolume > MaxMusicVolume)
                {
                    currentMusicVolume = Math.Max(currentMusicVolume - 0.002f, MaxMusicVolume);
                }
                }

                // HalfVolume halves only what is sent to the instance. The tracked volume keeps
                // its full value, so clearing the flag restores the volume at once.
                if (musicInstances[(int)currentSongInstance] != null)
                {
                    musicInstances[(int)currentSongInstance].Volume = currentMusicVolume * (HalfVolume ? 0.5f : 1);
                }
            }

            // Loops are started or stopped only when a flag changes, so setting the same value
            // every frame does not restart them.
            if (PlayWater != previousPlayWater)
            {
                if (PlayWater)
                {
                    waterMove.Play();
                }
                else
                {
                    waterMove.Stop();
                }
            }

            if (PlayGrass != previousPlayGrass)
            {
                if (PlayGrass)
                {
                    grassMove.Play();
                }
                else
                {
                    grassMove.Stop();
                }
            }

            previousPlayWater = PlayWater;
            previousPlayGrass = PlayGrass;


            // Finished effects are collected first and removed after the loop, because a list
            // cannot be changed while foreach walks it.
            List<SoundEffectInstance> toRemove = new List<SoundEffectInstance>();
            foreach (var instance in currentSoundEffects)
            {
                if (instance.State == SoundState.Stopped)
                {
                    instance.Dispose();
                    toRemove.Add(instance);
                }
            }
            foreach (var instance in toRemove)
            {
                currentSoundEffects.Remove(instance);
            }
        }

        public static void PlaySound(GameSound gameSound, bool shiftPitch = true, string treeName = "Default")
        {

            // Menu sounds keep their normal pitch.
            if (gameSound == GameSound.Select || gameSound == GameSound.Move || gameSound == GameSound.Back)
            {
                shiftPitch = false;
            }

            if (gameSound != GameSound.None)
            {
                PlaySound(gameSound.ToString(), shiftPitch, treeName);
            }
        }

        public static void PlaySound(string gameSound, bool shiftPitch = true, string treeName = "Default")
        {
            if (string.IsNullOrEmpty(gameSound)) return;

            SoundEffect sound;
            if (GetSound(gameSound, out sound, treeName))
            {
                SoundEffectInstance soundInstance = sound.CreateInstance();
                soundInstance.IsLooped = false;
                soundInstance.Volume = MaxSoundVolume;
                if (shiftPitch)
                {
                    // Pitch follows game speed: GameSpeed 1 gives 0, 3 gives 0.5 and 5 gives 1.
                    soundInstance.Pitch = Options.GameSpeed / 4.0f - 0.25f;
                }
                soundInstance.Play();
                // Tracked so that Update can dispose of it once it stops.
                currentSoundEffects.Add(soundInstance);
            }
        }

        /// <summary>
        /// Preloads a sound into the cache; the sound and the success flag are discarded.
        /// </summary>
        public static void LoadSound(string soundName, string treeName = "Default")
        {
            SoundEffect sound;
            GetSound(soundName, out sound, treeName);
        }

        public static bool GetSound(string soundName, out SoundEffect outSound, string treeName = "Default")
        {
            // Lookup order: the cache, then built-in content for any GameSound name, then a .wav
            // file in the custom or workshop folder for the tree, then the Default tree.
            string treeSoundName = treeName + soundName;
            if (Sounds.ContainsKey(treeSoundName))
            {
                outSound = Sounds[treeSoundName];
                return true;
            }

            GameSound gameSound;
            if (Enum.TryParse<GameSound>(soundName, out gameSound))
            {
                // Built-in sounds are stored under the requested tree's key, so each tree that
                // asks gets its own cache entry for the same sound.
                outSound = Content.Load<SoundEffect>("Sounds/" + soundName);
                Sounds.Add(treeSoundName, outSound);
                return true;
            }

            if (treeName == "Custom")
            {
                DirectoryInfo sound_dir = new DirectoryInfo(@"Content/Data/Custom/");
                var fileInfos = sound_dir.GetFiles();

                for (int i = 0; i < fileInfos.Length; ++i)
                {

                    FileInfo fi = fileInfos[i];
                    // A file matches when its name is exactly the sound name plus its extension,
                    // compared case-sensitively, and that extension is ".wav".
                    if (fi.Name == soundName + fi.Extension && ValidExtension(fi.Extension))
                    {
                        using (FileStream filestream = File.OpenRead(fi.FullName))
                        {
                            try
                            {
                                outSound = SoundEffect.FromStream(filestream);
                                Sounds.Add(treeSoundName, outSound);
                                return true;
                            }
                            catch (ArgumentException e)
                            {
                                // A matching file that cannot be decoded ends the search with
                                // false; the Default tree is not tried.
                                Console.WriteLine(e);
                                outSound = null;
                                return false;
                            }
                        }
                    }
                }
            }
            else
            {
                // A tree without a workshop folder returns false here without the Default
                // fallback, while a folder without a matching file does fall back.
                if (Directory.Exists(@"Content/Data/Workshop/" + treeName))
                {
                    DirectoryInfo sound_dir = new DirectoryInfo(@"Content/Data/Workshop/" + treeName);
                    var fileInfos = sound_dir.GetFiles();
                    for (int i = 0; i < fileInfos.Length; ++i)
                    {

                        FileInfo fi = fileInfos[i];
                        if (fi.Name == soundName + fi.Extension && ValidExtension(fi.Extension))
                        {
                            using (FileStream filestream = File.OpenRead(fi.FullName))
                            {
                                try
                                {
                                    outSound = SoundEffect.FromStream(filestream);
                                    Sounds.Add(treeSoundName, outSound);
                                    return true;
                                }
                                catch (ArgumentException e)
                                {
                                    Console.WriteLine(e);
                                    outSound = null;
                                    return false;
                                }
                            }
                        }
                    }
                }
                else
                {
                    outSound = null;
                    return false;
                }
            }

            if (treeName != "Default")
            {
                // The retry looks in the cache, the built-in content and the Workshop/Default
                // folder.
                return GetSound(soundName, out outSound, "Default");
            }

            outSound = null;
            return false;
        }

        public static SoundEffect LoadSound(GameSound gameSound)
        {
            // Loaded on the first request and reused after that.
            SoundEffect sound = sounds[(int)gameSound];
            if (sound == null)
            {
                sound = Content.Load<SoundEffect>("Sounds/" + gameSound);
                sounds[(int)gameSound] = sound;
            }
            return sound;
        }

        public static void PauseMusic()
        {
            // Also clears both movement flags, so the next Update stops their loops.
            musicInstances[(int)currentSongInstance].Pause();
            PlayWater = false;
            PlayGrass = false;
        }

        public static void PlayMusic()
        {
            musicInstances[(int)currentSongInstance].Play();
        }

        public static void ChangeSong(GameMusic gameMusic)
        {
            // With nothing playing yet, the track starts at once with no fade-out.
            if (currentSong == GameMusic.None)
            {
                StartSongInstance(gameMusic);
            }
            else
            {
                if (currentSong != gameMusic)
                {
                    nextSong = gameMusic;
                }
                else
                {
                    // Asking for the track still playing drops a change that is still fading.
                    nextSong = GameMusic.None;
                }
            }
        }

        public static void ChangeSong(Biome biome)
        {
            // Biome values map to the music value one below: biome value 1 gives GameMusic value
            // 0.
            ChangeSong((GameMusic)(biome - 1));
        }

        private static void StartSongInstance(GameMusic gameMusic)
        {
            if (gameMusic != GameMusic.None)
            {
                currentSong = gameMusic;
                nextSong = GameMusic.None;
                currentSongInstance = gameMusic;
                // Each track's instance is created once, set to loop and kept for reuse.
                if (musicInstances[(int)currentSongInstance] == null)
                {
                    musicInstances[(int)currentSongInstance] = Content.Load<SoundEffect>("Music/" + gameMusic).CreateInstance();
                    musicInstances[(int)currentSongInstance].IsLooped = true;
                }
                // Starts silent so that Update's normal branch fades it in.
                currentMusicVolume = 0;
                musicInstances[(int)currentSongInstance].Volume = currentMusicVolume;
                musicInstances[(int)currentSongInstance].Play();
            }
        }

        private static bool ValidExtension(string extension)
        {
            string[] valids = { ".wav" };

            for (int i = 0; i < valids.Length; ++i)
            {
                if (extension == valids[i])
                {
                    return true;
                }
            }
            return false;
        }
    }
}
