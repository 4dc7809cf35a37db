/*
 * Builds a row of collected-mineral tiles from a list, adding one every 0.05 s through a
 * coroutine. A repeated id raises the count on its existing tile. A new id gets a tile one element
 * width left of the previous one and is unlocked in the shop if needed, and then every tile shifts
 * right so the row stays laid out. OnPopupHided destroys the tiles and clears the lists and the
 * index so Init can run again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Gameplay;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace UINamespace
{
    public class DiscoveredMineralPanelManager : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake, so it holds only the last instance to awaken.
        /// </summary>
        public static DiscoveredMineralPanelManager Instance;
        public GameObject discoveredElementPrefabGO;
        private List<MineralData> _discoveredMineralsList, _specialMineralsList;
        private Dictionary<MineralId, CollectedItemTopBar> _discoveredItemsList;
        private RectTransform _discoveredUIRect;
        private float _elementWidth;
        private int _maxElementsCount;

        /// <summary>
        /// Counts distinct tiles, not minerals processed. It drives both where a tile is placed and
        /// how far the row shifts.
        /// </summary>
        private int _itemIndex;


        private void Awake()
        {
            Instance = this;
        }

        public void Init(List<MineralData> minerals)
        {
            _specialMineralsList = new List<MineralData>();
            // The caller's list is kept by reference, so ResetValues later clears that same list.
            _discoveredMineralsList = minerals;
            _discoveredItemsList = new Dictionary<MineralId, CollectedItemTopBar>();
            _elementWidth = discoveredElementPrefabGO.GetComponent<RectTransform>().sizeDelta.x;
            // Truncated: a 1080 px wide screen with 100 px elements gives 10.
            _maxElementsCount = (int) (Screen.width / _elementWidth);
            
            
            
            StartCoroutine(CreateDiscoveredElementsForUI());
        }

        private IEnumerator CreateDiscoveredElementsForUI()
        {
            for (int i = 0; i < _discoveredMineralsList.Count; i++)
            {
                yield return new WaitForSeconds(0.05f);
                
                CreateElement(i);
            }
        }

        private void CreateElement(int mineralIndex)
        {
            MineralData mineral = _discoveredMineralsList[mineralIndex];

            if (_discoveredItemsList.ContainsKey(mineral.id))
            {
                _discoveredItemsList[mineral.id].IncreaseItemCount();
            }
            else
            {
                GameObject prefab = Instantiate(discoveredElementPrefabGO);
                prefab.transform.SetParent(transform, false);
                prefab.GetComponent<RectTransform>().anchoredPosition = GetElementPosition();

                CollectedItemTopBar element = prefab.GetComponent<CollectedItemTopBar>();
                // Init runs before CollectNewItems unlocks the mineral, so the tile still sees it
                // as locked and shows its new tag.
                element.Init(mineral);
                
                CollectNewItems(mineral);
                
                _discoveredItemsList.Add(mineral.id, element);

                _itemIndex++;
                Sequence sequence = DOTween.Sequence();
                sequence.Append(prefab.transform.DOScale(1.4f, 0.09f));
                sequence.Append(prefab.transform.DOScale(1.1f, 0.03f));
                sequence.Play();

                //Update other elements postions
                if (_discoveredItemsList.Count > 1)
                {
                    foreach (var item in _discoveredItemsList)
                    {
                        RectTransform itemTransform = item.Value.GetComponent<RectTransform>();
                        // A shift still running is finished first, so this one starts from its end.
                        itemTransform.DOKill(true);
                        float paddingItemX = itemTransform.anchoredPosition.x;
                        // Until _itemIndex reaches _maxElementsCount, each tile moves half a
                        // width, which keeps the row centered. With a width of 100, the first tile
                        // goes from 0 to 50 and the second from -100 to -50. From then on tiles
                        // move a full width, so the row slides right one slot for each new
                        // mineral.
                        int value = _itemIndex >= _maxElementsCount ? 1 : 2;
                        float newPosX = paddingItemX + _elementWidth / value;
                        item.Value.GetComponent<RectTransform>().DOAnchorPosX(newPosX, 0.1f).Play();
                    }
                }
            }
        }

        private Vector3 GetElementPosition()
        {
            if (_itemIndex == 0)
            {
                return Vector2.zero;
            }
            
            // The previous tile is the one added at _itemIndex - 1. Its move is completed first,
            // so the new tile is placed relative to where that tile ends up.
            CollectedItemTopBar item = _discoveredItemsList.Values.ElementAt(_itemIndex - 1);
            item.GetComponent<RectTransform>().DOKill(true);
            float itemX = item.GetComponent<RectTransform>().anchoredPosition.x;

            return new Vector2(itemX - _elementWidth, 0);
        }

        private void CollectNewItems(MineralData mineral)
        {
            if (!Profile.GameState.Instance.ShopStates.IsUnlocked(mineral.id))
            {
                Profile.GameState.Instance.ShopStates.Unlock(mineral.id);
                // Minerals unlocked here are marked as new and kept for GetSpecialMinerals.
                mineral.isNewItem = true;
                _specialMineralsList.Add(mineral);
            }
        }

        public List<MineralData> GetSpecialMinerals()
        {
            // Returns the live list, which ResetValues empties when the popup hides.
            return _specialMineralsList;
        }

        public void OnPopupHided()
        {
            DestroyUIElements();
            ResetValues();
        }

        private void DestroyUIElements()
        {
            foreach (var item in _discoveredItemsList)
            {
                Destroy(item.Value.gameObject);
            }
        }

        private void ResetValues()
        {
            _discoveredMineralsList.Clear();
            _discoveredItemsList.Clear();
            _specialMineralsList.Clear();
            _itemIndex = 0;
        }
    }

}
