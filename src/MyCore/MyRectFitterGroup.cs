/*
 * Adds one MyRectFitter component to this object per target and records each fitter under its
 * target RectTransform.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MyCore
{
    public class MyRectFitterGroup : MonoBehaviour
    {
        Dictionary<RectTransform, MyRectFitter> m_DicMyRectFitter;
        /// <summary>
        /// 管理的target
        /// </summary>
        public Dictionary<RectTransform, MyRectFitter> DicMyRectFitter
        {
            get
            {
                // The dictionary is created on first access.
                if (m_DicMyRectFitter == null)
                {
                    m_DicMyRectFitter = new Dictionary<RectTransform, MyRectFitter>();
                }
                return m_DicMyRectFitter;
            }
        }
        public MyRectFitter SetTarget(RectTransform target, E_FitterType fitterType, Vector2? offsetSize = null,
            Vector2? clampOffset = null)
        {
            var fitter = gameObject.AddComponent<MyRectFitter>();
            fitter.SetTarget(target, fitterType, offsetSize, clampOffset);
            // A duplicate target makes Dictionary.Add throw, after the new fitter is already
            // attached and has resized the target.
            DicMyRectFitter.Add(target, fitter);
            return fitter;
        }

    }
}
