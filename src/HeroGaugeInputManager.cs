/*
 * Stores the instance that last ran Awake in a static property and turns a pointer-down on its UI
 * object into GaugePointerDownEvent; the empty default handler lets the event fire with no
 * subscribers.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class HeroGaugeInputManager : MonoBehaviour, IPointerDownHandler
{
    public event System.Action GaugePointerDownEvent = () => { };

    private void Awake()
    {
        Instance = this;
    }

    public static HeroGaugeInputManager Instance { get; set; }

    public void OnPointerDown(PointerEventData pointerEventData)
    {
        GaugePointerDownEvent();
    }

}
