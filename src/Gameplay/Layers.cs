/*
 * Scene-wide registry of cell meshes and layer materials, reached through the static Instance.
 * Start builds a name lookup from allMeshes. Eleven specific meshes are stored under the keys
 * MeshSetter composes, a prefix plus corner letters, and every other mesh keeps its own name.
 * GetMesh relies on Start having run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Gameplay
{
    public class Layers : MonoBehaviour
    {
        public static Layers Instance;

        // key = typeOfMesh prefix, value = the mesh
        private Dictionary<string, Mesh> meshes;

        public List<Material> layerMaterials;
        public List<Mesh> allMeshes;

        public Mesh SoilWithGrass;
        public Mesh Soil_3Quarter_L;
        public Mesh Soil_3Quarter_R;
        public Material rockLayerMaterial;

        private void Awake()
        {
            Instance = this;
        }

        private void Start()
        {
            meshes = new Dictionary<string, Mesh>();

            foreach (var mesh in allMeshes)
            {
                // "tile" becomes "tile_", the key GetSoilMeshName produces for a soil cell with no
                // rounded corners.
                if (mesh.name.Equals("tile"))
                {
                    meshes["tile_"] = mesh;
                    continue;
                }
                
                if (mesh.name.Equals("tile_half_L"))
                {
                    meshes["tile_half_left_"] = mesh;
                    continue;
                }
                
                if (mesh.name.Equals("tile_half_R"))
                {
                    meshes["tile_half_right_"] = mesh;
                    continue;
                }
                
                if (mesh.name.Equals("tile_half_B"))
                {
                    meshes["tile_half_bottom_"] = mesh;
                    continue;
                }
                
                // Example: a left-half cell with only Left rounded composes "tile_half_left_" +
                // "L" = "tile_half_left_L".
                if (mesh.name.Equals("tile_half_rounded_L"))
                {
                    meshes["tile_half_left_L"] = mesh;
                    continue;
                }

                if (mesh.name.Equals("tile_half_rounded_R"))
                {
                    meshes["tile_half_right_R"] = mesh;
                    continue;
                }
                
                if (mesh.name.Equals("tile_half_rounded_B"))
                {
                    meshes["tile_half_bottom_B"] = mesh;
                    continue;
                }
                
                // MeshSetter appends "extra" for the extra flags, giving keys such as
                // "tile_half_left_extra".
                if (mesh.name.Equals("tile_half_L_extra"))
                {
                    meshes["tile_half_left_extra"] = mesh;
                    continue;
                }
                
                if (mesh.name.Equals("tile_half_R_extra"))
                {
                    meshes["tile_half_right_extra"] = mesh;
                    continue;
                }
                
                if (mesh.name.Equals("tile_half_rounded_L_extra"))
                {
                    meshes["tile_half_left_Lextra"] = mesh;
                    continue;
                }
                
                if (mesh.name.Equals("tile_half_rounded_R_extra"))
                {
                    meshes["tile_half_right_Rextra"] = mesh;
                    continue;
                }
                
                // A composed key such as "tile_TR" is found only if a mesh has exactly that name.
                // When names repeat, the later mesh replaces the earlier.
                meshes[mesh.name] = mesh;
            }
        }

        public Material GetMaterial(Config.LayerType layerType)
        {
            if (layerType.Equals(Config.LayerType.Rock))
            {
                return rockLayerMaterial;
            }
            // Non-rock layer values index the list from 1: value 1 uses element 0.
            return layerMaterials[((int) layerType) - 1];
        }

        public Mesh GetMesh(string name)
        {
            try
            {
                // A missing key throws KeyNotFoundException, which is logged with the key and
                // rethrown, so callers still receive it.
                return meshes[name];
            }
            catch (Exception)
            {
                Debug.Log("Soil mesh with : " + name + " name was not found.");
                throw;
            }
        }

        public Mesh GetSpecialMesh(Config.CellType cellType)
        {
            if (cellType.Equals(Config.CellType.SoilWithGrass))
            {
                return SoilWithGrass;
            }
            else if (cellType.Equals(Config.CellType.Soil_3Quarter_Left))
            {
                return Soil_3Quarter_L;
            }
            else if (cellType.Equals(Config.CellType.Soil_3Quarter_Right))
            {
                return Soil_3Quarter_R;
            }

            // Any other cell type gives null, and MeshSetter assigns that as it is.
            return null;
        }
    }
}
