/*
 * Represents one ground cell: its content (core, cellInfo, Mineral), its clearing effects and its
 * pooled children. InstantlyCleanCell raises CellDestroyEvent while the content is still set,
 * plays particles, a floater and haptics while cellInfo still reports mineral or TNT, and only
 * then empties the cell. When the pool despawns the cell, OnDespawned wipes its state and returns
 * the Content, Mineral and Tnt children to their pools.
 */
using  System;
using Config;
using DG.Tweening;
using PathologicalGames;
using UnityEngine;

namespace Gameplay
{
    public class Cell : MonoBehaviour
    {
        public CellInfo cellInfo;
        public  Action<Cell> CellDestroyEvent = delegate {  };
    
        public  CellCore core;
        public Mineral Mineral{ get; set; }
        /// <summary>
        /// Gives 0 when no Mineral is attached; Unity's bool conversion also treats a destroyed
        /// Mineral as absent.
        /// </summary>
        public int Reward { get { return Mineral ? Mineral.GetReward() : 0; } }
        public int Col;
        public int Row;

        /// <summary>
        /// Leaves cellInfo.CellType unchanged; InstantlyCleanCell sets that separately.
        /// </summary>
        public void RemoveCore()
        {
            core = CellCore.Empty;
            cellInfo.HasMineral = false;
            cellInfo.HasTnt = false;
            Mineral = null;
        
        }

        public void InstantlyCleanCell(bool hasHaptics, float hapticsDelay = 0)
        {
            // The order matters. Listeners see the cell before its core is cleared, and the
            // effects read HasMineral and HasTnt before RemoveCore resets them.
            CellDestroyEvent(this);
            ShowCollectAnimation(hasHaptics, hapticsDelay);
            RemoveCore();
            cellInfo.CellType = CellType.Empty;
        }


        private void ShowCollectAnimation(bool hasHaptics, float hapticsDelay = 0)
        {
            ShowGroundParticle();

            if (cellInfo.HasMineral)
            {
                ShowMineralParticle();
                ShowMineralFloater();
            }

            if (hasHaptics)
            {
                TriggerHaptics(hapticsDelay);
            }
        }

        private void TriggerHaptics(float hapticsDelay)
        {
            // A light impact by default and a heavy one for a mineral or TNT. A zero delay fires
            // at once, and any other delay goes through a DOTween delayed call.
            var type = iOSHapticFeedback.iOSFeedbackType.ImpactLight;

            if (cellInfo.HasMineral || cellInfo.HasTnt)
            {
                type = iOSHapticFeedback.iOSFeedbackType.ImpactHeavy;
            }

            if(hapticsDelay == 0)
            {
                iOSHapticFeedback.Instance.Trigger(type);
            }
            else
            {
                DOVirtual.DelayedCall(hapticsDelay, () =>
                {
                    iOSHapticFeedback.Instance.Trigger(type);
                }).Play();
            }
        }


        private void ShowMineralParticle()
        {
            var particlePrefab = PoolManager.Pools["Particles"].Spawn(GetMineralParticleTexture());
            // Placed 0.3 below the cell at z -0.9, then returned to the Particles pool once one
            // cycle of its main duration has passed.
            particlePrefab.transform.position = new Vector3(transform.position.x, transform.position.y - 0.3f, -0.9f);
            particlePrefab.GetComponent<ParticleSystem>().Play();
            var particle = particlePrefab.GetComponent<ParticleSystem>();
            PoolManager.Pools["Particles"].Despawn(particlePrefab, particle.main.duration, PoolManager.Pools["Particles"].group);
        }

        private void ShowGroundParticle()
        {
            // The prefab name ends with the layer's integer value; for example, layer value 2
            // gives "CellDestroyingLayer2".
            var particlePrefab = PoolManager.Pools["Particles"].Spawn("CellDestroyingLayer" + (int)cellInfo.LayerType);
            particlePrefab.transform.position = new Vector3(transform.position.x, transform.position.y, 0.5f);
            particlePrefab.transform.localEulerAngles = new Vector3(45, 90, -90);
            particlePrefab.GetComponent<ParticleSystem>().Play();
            var particle = particlePrefab.GetComponent<ParticleSystem>();
            PoolManager.Pools["Particles"].Despawn(particlePrefab, particle.main.duration,
                PoolManager.Pools["Particles"].group);
        }

        private void ShowMineralFloater()
        {
            Vector2 pos;
            RectTransform floater = Instantiate(Resources.Load<RectTransform>("Prefabs/Floater"));
            // Converts the cell's world position to a screen point and then to local coordinates
            // in the game UI's rect. The floater is instantiated, not pooled.
            Vector2 viewportPoint = Camera.main.WorldToScreenPoint(transform.position);
         
            RectTransformUtility.ScreenPointToLocalPointInRectangle(
                UINamespace.GameUIManager.Instance.GetComponent<RectTransform>(), viewportPoint,
                Camera.main, out pos);
            floater.anchoredPosition = pos;
            floater.GetComponent<FloaterAnimation>().ShowAnimation(this);
        }

        private string GetMineralParticleTexture()
    {
        // Maps each mineral id to a particle prefab name in the Particles pool. Ids not listed
        // fall back to the crystal effect.
        switch (Mineral.id)
        {
            case MineralId.Bone:
            case MineralId.Bottle:
            case MineralId.DinoSkull:
            case MineralId.Fishbone:
            case MineralId.GreekVase:
            case MineralId.HumanSkull:
            case MineralId.OldDagger:
            case MineralId.Papyrus:
            case MineralId.Radium:
            case MineralId.SnailFossil:
            case MineralId.TrashCan:
            case MineralId.Uranium:
            case MineralId.Radio:
            case MineralId.Walkman:
            case MineralId.Skate:
            case MineralId.OldCassette:
            case MineralId.ClayPot:
            case MineralId.TV:
            case MineralId.Gold1:
            case MineralId.Gold2:
            case MineralId.Gold3:
            case MineralId.Gold4:
                return "ItemDestroyingGold";

            case MineralId.BigCrystal:
            case MineralId.Crystal:
            case MineralId.Diamond1:
            case MineralId.Diamond2:
            case MineralId.Diamond3:
            case MineralId.Diamond4:
                return "ItemDestroyingCrystal";

            case MineralId.BigEmerald:
            case MineralId.Emerald:
                return "ItemDestroyingEmerald";

            case MineralId.Copper1:
            case MineralId.Copper2:
            case MineralId.Copper3:
            case MineralId.Copper4:
                return "ItemDestroyingCopper";

            case MineralId.Iron1:
            case MineralId.Iron2:
            case MineralId.Iron3:
            case MineralId.Iron4:
                return "ItemDestroyingIron";

            case MineralId.Obsidian1:
            case MineralId.Obsidian2:
            case MineralId.Obsidian3:
            case MineralId.Obsidian4:
                return "ItemDestroyingObsidian";

            case MineralId.Platinum1:
            case MineralId.Platinum2:
            case MineralId.Platinum3:
            case MineralId.Platinum4:
                return "ItemDestroyingPlatinum";

            case MineralId.Silver1:
            case MineralId.Silver2:
            case MineralId.Silver3:
            case MineralId.Silver4:
                return "ItemDestroyingSilver";

            case MineralId.Zinc1:
            case MineralId.Zinc2:
            case MineralId.Zinc3:
            case MineralId.Zinc4:
                return "ItemDestroyingZinc";

            case MineralId.BigCoral:
            case MineralId.Coral:
            case MineralId.Ruby1:
            case MineralId.Ruby2:
            case MineralId.Ruby3:
            case MineralId.Ruby4:
                return "ItemDestroyingRuby";

            case MineralId.Sapphire:
                return "ItemDestroyingSapphire";
            default:
                return "ItemDestroyingCrystal";
        }
    }
        public void DespawnMineral()
        {
            var mineral = transform.Find("Content/Mineral");

            if (mineral)
            {
                var mineralObj = mineral.GetComponent<Mineral>();
                // Stops the shine before returning the object to the pool, so a reused mineral
                // does not carry that state.
                if(mineralObj.isShiningItem)
                {
                    mineralObj.DestroyShiningAnim();
                    mineralObj.isShiningItem = false;
                }
                PoolManager.Pools["Minerals"].Despawn(mineral, PoolManager.Pools["Minerals"].group);
            }
        }
        public void DespawnTnt()
        {
            var tnt = transform.Find("Content/Tnt");

            if (tnt)
            {
                // The Tnt and TntNeighbours components sit on the cell itself, so they are
                // destroyed here while the Tnt child object goes back to the Minerals pool.
                Destroy(GetComponent<Tnt>());
                Destroy(GetComponent<TntNeighbours>());
                PoolManager.Pools["Minerals"].Despawn(tnt, PoolManager.Pools["Minerals"].group);
            }
        }

        public void DespawnContent()
        {
            // Children are returned to their own pools before Content is despawned with them still
            // attached.
            DespawnMineral();
            DespawnTnt();

            var content = transform.Find("Content");

            if (content)
            {
                PoolManager.Pools["CellsContent"].Despawn(content, PoolManager.Pools["CellsContent"].group);
            }
        }

        /// <summary>
        /// A pool callback. cellInfo becomes null, so a reused cell needs a new cellInfo before
        /// RemoveCore or the effects run, and its CellBuilder stays disabled until something
        /// enables it.
        /// </summary>
        void OnDespawned()
        {
            core = CellCore.Empty;
            Mineral = null;
            cellInfo = null;
            transform.GetComponent<CellBuilder>().enabled = false;
            DespawnContent();
        }
    }
}
