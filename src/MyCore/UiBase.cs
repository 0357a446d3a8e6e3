/*
 * Base class for screens that carry an id, a layer and the layers to hide when the screen is
 * shown. Show and Hide switch the object through SetActive and then call the OnShow or OnHide
 * hooks. While UiManager reports this id as shown, Update calls OnUpdata every frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
namespace MyCore
{
    public class UiBase : UguiExtend
    {

        E_UiId m_id;
        E_UiLayer m_layer;
        /// <summary>
        /// 显示时关闭的图层
        /// </summary>
        List<E_UiLayer> m_LayerHideOnShow;
        public List<E_UiLayer> LayerHideOnShow
        {
            get => m_LayerHideOnShow;
            set => m_LayerHideOnShow = value;
        }
        public E_UiId Id
        {
            get => m_id;
            set => m_id = value;
        }
        public E_UiLayer Layer
        {
            get => m_layer;
            set => m_layer = value;
        }
        void Awake()
        {
            // The list is created before base.Awake runs, replacing any list assigned earlier.
            m_LayerHideOnShow = new List<E_UiLayer>();
            base.Awake();
        }
        private void Update()
        {
            // Unity calls Update only while the object is active and enabled, and UiManager must
            // also report the id as shown.
            if (UnitySingleton<UiManager>.Instance.IsShow(m_id))
            {
                OnUpdata();
            }
        }
        protected virtual void OnUpdata()
        {

        }
        /// <summary>
        /// 显示
        /// </summary>
        public void Show()
        {
            SetActive(true, true);
            // OnShow runs after SetActive, and OnHide below follows the same order.
            OnShow();
        }
        /// <summary>
        /// 隐藏
        /// </summary>
        public void Hide()
        {
            SetActive(false, true);
            OnHide();
        }
        protected virtual void OnShow()
        {

        }
        protected virtual void OnHide()
        {

        }
    }


}
