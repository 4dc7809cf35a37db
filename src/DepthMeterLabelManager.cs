/*
 * Shows a depth number on two text meshes, a main one and a shadow one, kept in step, and switches
 * between a full meter and a half-line marker.
 */
using UnityEngine;

public class DepthMeterLabelManager : MonoBehaviour
{
    public TextMesh txtMain;
    public TextMesh txtShadow;

    public MeshRenderer meshMain;
    public MeshRenderer meshShadow;
    public Transform meterContainer;
    public Transform line;
    public Transform halfLine;

    private void Awake()
    {
        // Sorting is set once in Awake, so it holds before Init first writes any text.
        SetMeshRendererSortingLayer();
    }

    public void Init(int depth)
    {
        txtMain.text = depth.ToString();
        txtShadow.text = depth.ToString();
    }

    public void ShowMeterPanel(bool showMeter)
    {
        meterContainer.gameObject.SetActive(showMeter);
        line.gameObject.SetActive(showMeter);
        halfLine.gameObject.SetActive(!showMeter);
    }

    public void ShowArrowIcon()
    {
        // Appends to whatever text is already there, so a second call gives "12mm"; Init resets
        // the text.
        txtMain.text = txtMain.text + "m";
        txtShadow.text = txtShadow.text + "m";
    }

    private void SetMeshRendererSortingLayer()
    {
        meshMain.sortingLayerName = "Default";
        meshShadow.sortingLayerName = "Default";
        meshMain.sortingOrder = 15;
        meshShadow.sortingOrder = 15;
    }
}
