/*
 * Keeps the last awoken manager as Instance, and hands its BottomCamera to any canvas passed to
 * SetCanvasCameraToBottom.
 */
using UnityEngine;

namespace CSGUI
{
    public class CSGUIManager : MonoBehaviour
    {
        public static CSGUIManager Instance { get; private set; }

        // the bottom UI camera
        public Camera BottomCamera;

        private void Awake()
        {
            Instance = this;
        }

        public void SetCanvasCameraToBottom(Canvas canvas)
        {
            canvas.worldCamera = BottomCamera;
        }
    }
}
