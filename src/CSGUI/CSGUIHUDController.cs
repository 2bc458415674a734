/*
 * Drives one pooled damage number. SetText swaps each character that CharRemapping holds and
 * passes the result to HUDText, SetBornPosition places it, and SetDirection stores the offset.
 * StartTween, called after those, activates the object and tweens its anchored position to born
 * position plus direction over Duration seconds. When the tween completes, Despawn kills any tween
 * still held and returns the object through PooledAsset to its pool.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using PoolSystem;

namespace CSGUI
{
    // One floating HUD number: shown at its born position, moved along its direction, then back to its pool
    public class CSGUIHUDController : PooledAsset
    {
        public RectTransform this_rectTransform;

        public CSGUIHUDText HUDText;

        public float Duration = 1f;

        public Dictionary<char, char> CharRemapping;

        protected Vector3 mBornPosition;

        protected Vector3 mDirection;

        protected Tween mTween;

        public void SetText(string text)
        {
            var chars = text.ToCharArray();
            if (CharRemapping != null)
            {
                for (int i = 0; i < chars.Length; i++)
                {
                    char c;
                    if (CharRemapping.TryGetValue(chars[i], out c))
                        chars[i] = c;
                }
            }
            HUDText.SetText(new string(chars));
        }

        public void SetBornPosition(Vector3 position)
        {
            mBornPosition = position;
            this_rectTransform.anchoredPosition = position;
        }

        public void SetDirection(Vector3 direction)
        {
            mDirection = direction;
        }

        public void StartTween()
        {
            gameObject.SetActive(true);
            // Example: born at (0, 24) with direction (0, 60), it ends at (0, 84).
            mTween = this_rectTransform.DOAnchorPos(mBornPosition + mDirection, Duration).OnComplete(Despawn);
        }

        public override void Despawn()
        {
            if (mTween != null)
                mTween.Kill(false);
            base.Despawn();
        }
    }
}
