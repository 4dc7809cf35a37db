/*
 * Every mineral and find, with no explicit values, so each value follows from its place in the
 * list. Inserting or reordering a name renumbers all entries after it, which changes any value
 * kept as a number.
 */
namespace Gameplay
{
    public enum MineralId
    {
        Amber, BigCoral, BigCrystal, BigEmerald, Bone, Bottle, ClayPot, Coin, Coral, Crystal,
        Copper1, Copper2, Copper3, Copper4,
        Diamond1, Diamond2, Diamond3, Diamond4,
        DinoSkull, DoubleCoin, Emerald, Fishbone,
        Gold1, Gold2, Gold3, Gold4,
        GreekVase, HumanSkull,
        Iron1, Iron2, Iron3, Iron4,
        Obsidian1, Obsidian2, Obsidian3, Obsidian4,
        OldCassette, OldDagger, Papyrus,
        Platinum1, Platinum2, Platinum3, Platinum4,
        Radio, Radium,
        Ruby1, Ruby2, Ruby3, Ruby4,
        Sapphire,
        Silver1, Silver2, Silver3, Silver4,
        Skate, SnailFossil, TV, TrashCan, Uranium, Walkman,
        Zinc1, Zinc2, Zinc3, Zinc4
    }
}
