/*
 * Image that also acts as a pointer target, relaying down, click, up and exit each to its own
 * serializable UnityEvent, so listeners can be wired in the inspector or from code.
 */
using UnityCommon;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;
using Loaders;

namespace CSGUI 
{
    public class CSGUIImageClicker : Image, IPointerDownHandler, IPointerClickHandler, IPointerUpHandler, IPointerExitHandler
    {
        [System.Serializable]
        public class OnDownHandler : UnityEvent { }

        [System.Serializable]
        public class OnClickHandler : UnityEvent { }

        [System.Serializable]
        public class OnEventHandler : UnityEvent { }

        /// <summary>
        /// Created at field initialization, so each Invoke works even with no listeners.
        /// </summary>
        public OnDownHandler OnDownEvent = new OnDownHandler();
        public OnClickHandler OnClickEvent = new OnClickHandler();
        public OnEventHandler OnUpEvent = new OnEventHandler();
        public OnEventHandler OnExitEvent = new OnEventHandler();

        public void OnPointerDown(PointerEventData eventData)
        {
            OnDownEvent.Invoke();
        }

        /// <summary>
        /// Unity raises click only when press and release hit the same object, so dragging off the
        /// image fires down and exit but no click.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            OnClickEvent.Invoke();
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            OnUpEvent.Invoke();
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            OnExitEvent.Invoke();
        }
    }    
}
