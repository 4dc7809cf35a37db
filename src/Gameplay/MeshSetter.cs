/*
 * Picks and assigns a cell's mesh from its type and rounded-corner flags. Soil, Empty and the
 * three half types build a key from a prefix plus a letter for each rounded side, then fetch it
 * from Layers. Other types use Layers' special meshes.
 */
using System.Text;
using UnityEngine;

namespace Gameplay
{
    public class MeshSetter : MonoBehaviour
    {
        /// <summary>
        /// Set by each UpdateMesh call and read while the key is built; null means no side is
        /// rounded.
        /// </summary>
        private RoundedCorners? _roundedCorners;

        // Use this for initialization
        void Start()
        {
        }

        public void UpdateMesh(Config.CellType cellType, RoundedCorners? corners)
        {
            Mesh mesh;
            
            _roundedCorners = corners;
            
            switch (cellType)
            {
                case Config.CellType.Empty:
                case Config.CellType.Soil:
                {
                    mesh = Layers.Instance.GetMesh(GetSoilMeshName());
                    break;
                }
                case Config.CellType.Soil_VHalf_Left:
                {
                    mesh = Layers.Instance.GetMesh(GetSoilMeshName("tile_half_left_"));
                    break;
                }
                case Config.CellType.Soil_VHalf_Right:
                {
                    mesh = Layers.Instance.GetMesh(GetSoilMeshName("tile_half_right_"));
                    break;
                }
                case Config.CellType.Soil_HHalf_Bottom:
                {
                    mesh = Layers.Instance.GetMesh(GetSoilMeshName("tile_half_bottom_"));
                    break;
                }
                default:
                {
                    mesh = Layers.Instance.GetSpecialMesh(cellType);
                    break;
                }
            }

            GetComponent<MeshFilter>().mesh = mesh;
        }

        private string GetSoilMeshName(string prefix = "tile_")
        {
            var builder = new StringBuilder(prefix);

            // Letters always follow T, R, B, L order, so Top plus Left gives "tile_TL", never
            // "tile_LT".
            if (IsCornerRounded(RoundedCorners.Top))
            {
                builder.Append("T");
            }

            if (IsCornerRounded(RoundedCorners.Right))
            {
                builder.Append("R");
            }

            if (IsCornerRounded(RoundedCorners.Bottom))
            {
                builder.Append("B");
            }

            if (IsCornerRounded(RoundedCorners.Left))
            {
                builder.Append("L");
            }

            // If both extra flags are set, "extra" is appended twice.
            if (IsCornerRounded(RoundedCorners.V_Left_Extra))
            {
                builder.Append("extra");
            }

            if (IsCornerRounded(RoundedCorners.V_Right_Extra))
            {
                builder.Append("extra");
            }

            return builder.ToString();
        }

        private bool IsCornerRounded(RoundedCorners corner)
        {
            // True only when every bit of corner is set. With null flags the lifted & yields null,
            // which never equals corner, so every test is false.
            return (_roundedCorners & corner).Equals(corner);
        }
    }
}
