/*
 * Holds a row and column pair of integers on a GameObject.
 */
using UnityEngine;

public class Position : MonoBehaviour {

    public int row, col;
}
