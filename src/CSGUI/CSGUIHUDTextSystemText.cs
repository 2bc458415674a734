/*
 * Renders HUD text through a UnityEngine.UI Text component, passing text and color straight to it.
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
using UnityEngine.UI;

namespace CSGUI
{
    //using System Text to implement the string
    public class CSGUIHUDTextSystemText : CSGUIHUDText
    {
        public Text mText;

        /// <summary>
        /// Unlike the base, this ignores the kerning table and leaves mKerning unassigned.
        /// </summary>
        public override void Initialize(Dictionary<char, Dictionary<char, float>> k)
        {
            if (this_rectTransform == null)
            {
                this_rectTransform = GetComponent<RectTransform>();
            }
        }

        /// <summary>
        /// mText must be assigned in the inspector, or SetText and SetColor throw.
        /// </summary>
        public override void SetText(string text)
        {
            mText.text = text;
        }

        public override void SetColor(Color color)
        {
            mText.color = color;
        }
    }
}
