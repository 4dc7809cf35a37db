/*
 * Keeps the cell's child named "Content" in step with the cell's type each time CellBuilder calls
 * UpdateContent, which happens after the corner flags are computed. The type handled last decides
 * whether content is respawned from the "CellsContent" pool or adjusted in place. Empty content
 * only toggles its four corner objects, while soil content has its mesh reshaped through
 * MeshSetter. A TNT or mineral core is attached only by CreateSoilContent, and the in-place soil
 * path strips the core from any type other than plain Soil. _previousCellType is cleared on
 * despawn so that a reused cell starts over with a fresh build.
 */
using Config;
using PathologicalGames;
using UnityEngine;

namespace Gameplay
{
    /// <summary>
    /// Spawns and updates the pooled visual under the cell, named "Content", plus any TNT or
    /// mineral placed inside it. It compares the new type against the last one and recreates
    /// content only when switching between empty and soil, or to or from grass.
    /// </summary>
    public class CellContentBuilder : MonoBehaviour
    {
        private Cell _cell;

        /// <summary>
        /// Null means no content exists yet, so there is nothing to despawn before the first
        /// creation.
        /// </summary>
        private CellType? _previousCellType;
        /// <summary>
        /// Copy of CellBuilder.roundedCorners taken on each update. IsCornerRounded and MeshSetter
        /// read this copy.
        /// </summary>
        private RoundedCorners? _roundedCorners;

        private void Awake()
        {
            _cell = GetComponent<Cell>();
        }

        public void UpdateContent()
        {
            CellType type = _cell.cellInfo.CellType;  
            
            if (type.Equals(CellType.Empty))
            {
                // Entering the empty state, or building for the first time, creates new empty
                // content. Staying empty only toggles the corners of the existing content.
                if (!_previousCellType.HasValue || !_previousCellType.Equals(CellType.Empty))
                {
                    if (_previousCellType.HasValue)
                    {
                        DestroyContent();
                    }

                    CreateEmptyContent();
                }
                else
                {
                    _roundedCorners = GetComponent<CellBuilder>().roundedCorners;
                    // Relies on the "Content" child that an earlier empty build created.
                    UpdateEmptyContentCorners(transform.Find("Content"));
                }
            }
            else
            {
                _roundedCorners = GetComponent<CellBuilder>().roundedCorners;
                
                // Soil content is rebuilt when coming from empty, on first build, or when grass comes
                // or goes (another prefab); other soil-to-soil changes only reshape the mesh.
                if (!_previousCellType.HasValue || _previousCellType.Equals(CellType.Empty) ||
                    _previousCellType.Equals(CellType.SoilWithGrass) != type.Equals(CellType.SoilWithGrass))
                {
                    // On a first build there is no old content, so the despawn is skipped.
                    if (_previousCellType.HasValue)
                    {
                        DestroyContent();
                    }

                    CreateSoilContent();
                }
                else
                {
                    // Example: going from Soil to Soil_VHalf_Left gives false != false, and the
                    // previous type is not Empty, so the existing Content is reshaped instead of
                    // respawned.
                    Transform content = transform.Find("Content");

                    content.GetComponent<MeshSetter>().UpdateMesh(type, _roundedCorners);

                    // Only plain Soil keeps its TNT or mineral. On this in-place path, any other
                    // type has its core despawned.
                    if (!_cell.cellInfo.CellType.Equals(CellType.Soil))
                    {
                        RemoveCoreContent();
                    }
                }
            }
            
            // Recorded last, so the next call compares against the type that was just built.
            _previousCellType = type;
        }

        private void CreateSoilContent()
        {
            CellInfo cellInfo = _cell.cellInfo;
            
            // Grass uses its own prefab and rotation. Only the plain Soil prefab has its mesh
            // shaped from the corner flags.
            string prefabName = cellInfo.CellType.Equals(CellType.SoilWithGrass) ? "SoilGrass" : "Soil";
            Quaternion rotate = prefabName.Equals("SoilGrass") ? Quaternion.Euler(0, 180, 0) : Quaternion.Euler(0, 0, -45);

            Transform content = 
                PoolManager.Pools["CellsContent"].Spawn(prefabName, Vector3.zero, rotate);
            
            content.name = "Content";

            content.GetComponent<MaterialSetter>().UpdateMaterial(cellInfo.CellType, cellInfo.LayerType);

            if (prefabName.Equals("Soil"))
            {
                content.GetComponent<MeshSetter>().UpdateMesh(cellInfo.CellType, _roundedCorners);
            }

            // Because worldPositionStays is false, the zero position and the rotation passed to
            // Spawn become local values relative to the cell.
            content.SetParent(transform, false); 
            
            // TNT takes precedence when both flags are set. When neither is set, the core is
            // explicitly marked Empty.
            if (cellInfo.HasTnt)
            {
                GenerateTnt();
            }
            else if (cellInfo.HasMineral)
            {
                GenerateMineral();
            }
            else
            {
                _cell.core = CellCore.Empty;
            }
        }
        
        /// <summary>
        /// Must run after Content is parented (see CreateSoilContent), because the Tnt object is
        /// attached through transform.Find("Content"). The components are added to the cell's own
        /// GameObject, not to the content.
        /// </summary>
        private void GenerateTnt()
        {
            _cell.gameObject.AddComponent<TntNeighbours>();
            _cell.gameObject.AddComponent<Tnt>();

            _cell.core = CellCore.Tnt;
            
            Transform mineral = PoolManager.Pools["Minerals"].Spawn("Tnt"); 
            mineral.rotation = Quaternion.Euler(0, 0, 45);
            mineral.name = "Tnt";
            mineral.SetParent(transform.Find("Content"), false);
            // Same local rotation and z offset as a mineral, so both kinds of core sit at the same
            // spot on the content.
            mineral.localPosition = new Vector3(0, 0, -0.51f);
        }

        private void RemoveCoreContent()
        {
            _cell.DespawnMineral();
            _cell.DespawnTnt();
        }
        
        /// <summary>
        /// A mineral is spawned from a prefab chosen by MineralId and recorded on the cell. If the
        /// cell is flagged as shining, its animation is started and the mineral is marked as a
        /// shining item.
        /// </summary>
        private void GenerateMineral()
        {
            _cell.core = CellCore.Mineral;
            
            string prefabName = GetMineralPrefabName();
        
            Transform mineral = PoolManager.Pools["Minerals"].Spawn(prefabName); 
            mineral.rotation = Quaternion.Euler(0, 0, 45);
            mineral.name = "Mineral";
            mineral.SetParent(transform.Find("Content"), false);
            mineral.localPosition = new Vector3(0, 0, -0.51f);
        
            _cell.Mineral = mineral.GetComponent<Mineral>();
            
            if (_cell.cellInfo.IsShiningMineral)
            {
                _cell.Mineral.ShowShiningAnim();
                _cell.Mineral.isShiningItem = true;
            }
        }

        private string GetMineralPrefabName()
        {
            return Mineral.MineralIdToPrefabName(_cell.cellInfo.MineralId);
        }

        private void DestroyContent()
        {
            _cell.DespawnContent();
        }
        
        private void CreateEmptyContent()
        {
            // Read before the corners are toggled, because UpdateEmptyContentCorners goes through
            // IsCornerRounded.
            _roundedCorners = GetComponent<CellBuilder>().roundedCorners;
            Transform content = 
                PoolManager.Pools["CellsContent"].Spawn("EmptySoil");
            content.name = "Content";
            
            UpdateEmptyContentCorners(content);
            
            content.SetParent(transform, false);
            
            LayerType layerType = _cell.cellInfo.LayerType;
            // A missing next-row layer falls back to the cell's own layer. The top corner always
            // uses the cell's own layer, and the other three use the next row's layer.
            LayerType nextLayerType = _cell.cellInfo.NextRowLayerType != null ? 
                                               (LayerType)_cell.cellInfo.NextRowLayerType : layerType;

            content.Find("cornerTop").GetComponent<MeshRenderer>().sharedMaterial = Layers.Instance.GetMaterial(layerType);
            content.Find("cornerRight").GetComponent<MeshRenderer>().sharedMaterial = Layers.Instance.GetMaterial(nextLayerType);
            content.Find("cornerBottom").GetComponent<MeshRenderer>().sharedMaterial = Layers.Instance.GetMaterial(nextLayerType);
            content.Find("cornerLeft").GetComponent<MeshRenderer>().sharedMaterial = Layers.Instance.GetMaterial(nextLayerType);            
        }

        private void UpdateEmptyContentCorners(Transform content)
        {
            content.Find("cornerTop").gameObject.SetActive(IsCornerRounded(RoundedCorners.Top));
            content.Find("cornerRight").gameObject.SetActive(IsCornerRounded(RoundedCorners.Right));
            content.Find("cornerBottom").gameObject.SetActive(IsCornerRounded(RoundedCorners.Bottom));
            content.Find("cornerLeft").gameObject.SetActive(IsCornerRounded(RoundedCorners.Left));
        }

        /// <summary>
        /// Nullable flag test. If _roundedCorners is null the &amp; result is null, which never
        /// equals the corner, so every corner stays hidden. Example: Top | Left &amp; Right gives
        /// None, which is not Right, so the result is false.
        /// </summary>
        private bool IsCornerRounded(RoundedCorners corner)
        {
            return (_roundedCorners & corner).Equals(corner);
        }

        /// <summary>
        /// After reuse, the next update counts as a first build and does not try to despawn content
        /// that is gone.
        /// </summary>
        private void OnDespawned()
        {
            _previousCellType = null;
        }
    }
}
