/*
 * Describes a collectable item on a prefab: its inspector data, an unlock check against saved shop
 * state, a shining particle taken from the "Particles" pool, and a static map from MineralId to
 * prefab name. ExtractMineralData copies the fields into a plain MineralData, with Reward replaced
 * by the effective reward.
 */
using PathologicalGames;
using Profile;
using UnityEngine;

namespace Gameplay
{
    public class Mineral : MonoBehaviour
    {
        public Sprite icon;
        public MineralId id;
        /// <summary>
        /// This field hides the inherited Object.name, so it holds its own value, separate from the
        /// GameObject's name.
        /// </summary>
        public string name;
        /// <summary>
        /// Base reward; GetReward gives the effective value.
        /// </summary>
        public int Reward;
        /// <summary>
        /// Shining doubles the reward; the rare and new flags are only copied through to
        /// MineralData.
        /// </summary>
        public bool isShiningItem;
        public bool isRareItem;
        public bool isNewItem;

        /// <summary>
        /// Holds the particle spawned by ShowShiningAnim until DestroyShiningAnim returns it.
        /// </summary>
        private Transform _shiningItemParticle;
        
        /// <summary>
        /// Read from GameState on every access, not stored.
        /// </summary>
        public bool IsUnlocked => GameState.Instance.ShopStates.IsUnlocked(id);

        public MineralData ExtractMineralData()
        {
            // Reward goes through GetReward, so a shining item with Reward 50 yields data with
            // Reward 100.
            return new MineralData()
            {
                icon = icon,
                id = id,
                name = name,
                Reward = GetReward(),
                isShiningItem = isShiningItem,
                isRareItem = isRareItem,
                isNewItem = isNewItem
            };
        }

        public void ShowShiningAnim()
        {
            // Spawned under this transform, and local position is zeroed so the particle sits on
            // the item.
            _shiningItemParticle = PoolManager.Pools["Particles"].Spawn("ShiningItem", transform);
            _shiningItemParticle.localPosition = Vector3.zero;
        }
        
        public void DestroyShiningAnim()
        {
            // Returns the particle from the last ShowShiningAnim to the pool's group; the field is
            // only set there, so ShowShiningAnim must come first.
            PoolManager.Pools["Particles"].Despawn(_shiningItemParticle, PoolManager.Pools["Particles"].group);
        }

        public int GetReward()
        {
            return isShiningItem ? Reward * 2 : Reward;
        }

        /// <summary>
        /// Every id maps to its own enum name except BigCoral, which maps to "BigRuby"; ids not
        /// listed fall back to "Crystal".
        /// </summary>
        public static string MineralIdToPrefabName(MineralId mineralId)
        {
            switch (mineralId)
            {
                case MineralId.BigCrystal: { return "BigCrystal"; }
                case MineralId.BigEmerald: { return "BigEmerald"; }
                case MineralId.BigCoral: { return "BigRuby"; }
                case MineralId.Bone: { return "Bone"; }
                case MineralId.Bottle: { return "Bottle"; }
                case MineralId.DinoSkull: { return "DinoSkull"; }
                case MineralId.Fishbone: { return "Fishbone"; }
                case MineralId.GreekVase: { return "GreekVase"; }
                case MineralId.HumanSkull: { return "HumanSkull"; }
                case MineralId.OldDagger: { return "OldDagger"; }
                case MineralId.Papyrus: { return "Papyrus"; }
                case MineralId.Radium: { return "Radium"; }
                case MineralId.Sapphire: { return "Sapphire"; }
                case MineralId.SnailFossil: { return "SnailFossil"; }
                case MineralId.TrashCan: { return "TrashCan"; }
                case MineralId.Uranium: { return "Uranium"; }
                case MineralId.Radio: { return "Radio"; }
                case MineralId.OldCassette: { return "OldCassette"; }
                case MineralId.Walkman: { return "Walkman"; }
                case MineralId.Skate: { return "Skate"; }
                case MineralId.Coin: { return "Coin"; }
                case MineralId.DoubleCoin: { return "DoubleCoin"; }
                case MineralId.ClayPot: { return "ClayPot"; }
                case MineralId.TV: { return "TV"; }
                case MineralId.Diamond1: { return "Diamond1"; }
                case MineralId.Diamond2: { return "Diamond2"; }
                case MineralId.Diamond3: { return "Diamond3"; }
                case MineralId.Diamond4: { return "Diamond4"; }
                case MineralId.Crystal: { return "Crystal"; }
                case MineralId.Emerald: { return "Emerald"; }
                case MineralId.Coral: { return "Coral"; }
                case MineralId.Copper1: { return "Copper1"; }
                case MineralId.Copper2: { return "Copper2"; }
                case MineralId.Copper3: { return "Copper3"; }
                case MineralId.Copper4: { return "Copper4"; }
                case MineralId.Gold1: { return "Gold1"; }
                case MineralId.Gold2: { return "Gold2"; }
                case MineralId.Gold3: { return "Gold3"; }
                case MineralId.Gold4: { return "Gold4"; }
                case MineralId.Iron1: { return "Iron1"; }
                case MineralId.Iron2: { return "Iron2"; }
                case MineralId.Iron3: { return "Iron3"; }
                case MineralId.Iron4: { return "Iron4"; }
                case MineralId.Obsidian1: { return "Obsidian1"; }
                case MineralId.Obsidian2: { return "Obsidian2"; }
                case MineralId.Obsidian3: { return "Obsidian3"; }
                case MineralId.Obsidian4: { return "Obsidian4"; }
                case MineralId.Platinum1: { return "Platinum1"; }
                case MineralId.Platinum2: { return "Platinum2"; }
                case MineralId.Platinum3: { return "Platinum3"; }
                case MineralId.Platinum4: { return "Platinum4"; }
                case MineralId.Silver1: { return "Silver1"; }
                case MineralId.Silver2: { return "Silver2"; }
                case MineralId.Silver3: { return "Silver3"; }
                case MineralId.Silver4: { return "Silver4"; }
                case MineralId.Zinc1: { return "Zinc1"; }
                case MineralId.Zinc2: { return "Zinc2"; }
                case MineralId.Zinc3: { return "Zinc3"; }
                case MineralId.Zinc4: { return "Zinc4"; }
                case MineralId.Ruby1: { return "Ruby1"; }
                case MineralId.Ruby2: { return "Ruby2"; }
                case MineralId.Ruby3: { return "Ruby3"; }
                case MineralId.Ruby4: { return "Ruby4"; }
                case MineralId.Amber: { return "Amber"; }

                default: return "Crystal";
            }
        }
    }

    /// <summary>
    /// A plain copy of a Mineral's fields with no scene object behind it. When made by
    /// ExtractMineralData, Reward is the effective reward.
    /// </summary>
    public class MineralData
    {
        public Sprite icon;
        public MineralId id;
        public string name;
        public int Reward;
        public bool isShiningItem;
        public bool isRareItem;
        public bool isNewItem;
    }
}
