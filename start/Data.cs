/*
 * Builds the data assets the scenes hand to the game. These are an audio mixer with one group per
 * SoundType name, an AudioInfo with two sounds, difficulty settings spread over Missions levels,
 * and the contents of a Database. The mixer is built on first use and the same object is returned
 * afterwards. Fill adds level names, maps, towers, enemies, projectiles, effects, abilities and
 * flag ships.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using WelbeVel.Audio;

namespace Start
{
    // The data assets the scenes hand to the game, in their plainest working form.
    public static partial class Data
    {
        /// <summary>
        /// Sets the level-name count, the difficulty's LevelAmount and the end of the reward band.
        /// </summary>
        public const int Missions = 30;

        static AudioMixer mixer;
        public static AudioMixer Mixer
        {
            get
            {
                // Only the first read builds the mixer; later reads return the same one.
                if (mixer != null) return mixer;
                mixer = new AudioMixer { name = "Master" };
                var groups = new List<AudioMixerGroup>();
                // Enum.GetNames returns the names in the order of the enum's values, so the groups
                // follow that order.
                foreach (var n in System.Enum.GetNames(typeof(SoundType))) groups.Add(new AudioMixerGroup { name = n, audioMixer = mixer });
                mixer.Groups = groups.ToArray();
                return mixer;
            }
        }

        public static AudioInfo Audio()
        {
            var info = ScriptableObject.CreateInstance<AudioInfo>();
            // The sounds are identified by the ids "MenuMusic" and "Click", with clips that carry
            // the same names.
            info.Sounds.Add(new SoundIdSettings { Id = "MenuMusic", SoundType = SoundType.Music, AudioClip = Build.Clip("MenuMusic") });
            info.Sounds.Add(new SoundIdSettings { Id = "Click", SoundType = SoundType.UI, AudioClip = Build.Clip("Click") });
            return info;
        }

        // Waves, currency and strength grow with the level number, up to level 30.
        public static void Difficulty(LevelDifficulty d)
        {
            // Each pair gives the value at level 1 and the value at LevelAmount, which is 30 here.
            d.LevelAmount = Missions;
            d.CurrentLevel = 1;
            d.MinimalWaves = 3; d.MaximalWaves = 20;
            d.MinimalCurrency = 300; d.MaximalCurrency = 1000;
            d.MinimalStartWeight = 2; d.MaximalStartWeight = 20;
            d.MinimalStartWeightIncrese = 1; d.MaximalStartWeightIncrese = 5;
            d.MinimalStartExponentialWeightIncrese = 1; d.MaximalStartExponentialWeightIncrese = 1.2f;
            d.MinimalStartStat = 1; d.MaximalStartStat = 3;
            d.MinimalStartStatIncrese = 0.05f; d.MaximalStartStatIncrese = 0.2f;
            d.MinimalReward = 50; d.MaximalReward = 500;
            d.EndlessStartReward = 100; d.EndlessRewardIncrese = 50; d.EndlessRewardExponentional = 20;
            // Level 1's data, as GetDifficultyData leaves it: a level opened without a mission picked.
            d.LevelData = new LevelDifficultyInfo { WaveAmount = 3, CurrencyAmount = 300, StartWeight = 3, WeightIncrese = 1, ExponentialWeightIncrese = 1, StartStat = 1, StatIncrese = 0.05f };
            // A single reward band runs from level 1 to 31, that is Missions + 1, with a base of
            // 100 and a multiplier of 1.1.
            d.RewardInformation.Add(new RewardData { StartLevel = 1, Endlevel = Missions + 1, BaseReward = 100, Multiplier = 1.1f });
        }

        public static void Fill(Database db)
        {
            // This gives names "Level 1" to "Level 30", then "Arena" at index 30, for 31 names in
            // all.
            for (int i = 1; i <= Missions; i++) db.LevelNames.Add("Level " + i);
            db.LevelNames.Add("Arena");
            for (int i = 1; i <= Levels; i++) db.LevelMaps.Add(LevelMap(i));
            db.towerData = Towers();
            db.enemyData = Enemies();
            // Projectiles are added in the order Bullets, then Rocket.
            db.Projectiles.Add(Projectile(ProjectileType.Bullets, 80));
            db.Projectiles.Add(Projectile(ProjectileType.Rocket, 50));
            db.ParticleEffects.Add(Effect(FX.SmallExplotion));
            db.ParticleEffects.Add(Effect(FX.BigExplotion));
            db.abilityData = Abilities();
            db.Abilities.Add(ArtilleryShell());
            db.Abilities.Add(Mine());
            db.FlagShipData = FlagShips();
            db.FlagShips = FlagShipPrefabs();
        }
    }
}
