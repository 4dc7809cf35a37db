/*
 * Exposes pointer-down on its object as a plain C# event, and the empty default handler keeps
 * Invoke from hitting null.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UINamespace
{
    public class ButtonDownHandler : MonoBehaviour, IPointerDownHandler
    {
        public event Action PointerDownEvent = () => { };
        public void OnPointerDown(PointerEventData eventData)
        {
            PointerDownEvent.Invoke();
        }
    }
}
