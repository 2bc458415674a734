/*
 * Base for HUD text widgets: Initialize caches the RectTransform and a kerning table keyed by
 * character pair, while SetText and SetColor do nothing here, so a subclass must override them to
 * show anything.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using AdvancedInspector;
using Helpers;
using LuaInterface;
using UnityCommon;
using UpdateSystem;
using GameCore;
using DG.Tweening;
using PoolSystem;

namespace CSGUI
{
	public class CSGUIHUDText : MonoBehaviour
	{
		public RectTransform this_rectTransform;

		public float TextWidth = 0;

		public RectTransform parent_rectTranform;

		protected Dictionary<char, Dictionary<char, float>> mKerning;

		internal Color BaseColor = Color.white;

		public virtual void Initialize(Dictionary<char, Dictionary<char, float>> k)
		{
			// When no RectTransform was assigned in the inspector, it is fetched from this
			// GameObject.
			if (this_rectTransform == null)
			{
				this_rectTransform = GetComponent<RectTransform>();
			}
			mKerning = k;
		}

		public virtual void SetText(string text)
		{
		}

		public virtual  void SetColor(Color color)
		{
		}
	}// CSGUIHUDText
}
