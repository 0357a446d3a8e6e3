/*
 * Persistent singleton that owns the UI canvas, one child per UI layer, and every panel by id.
 * Panels are created lazily from GameDefine.DicUiInitInfo on the first ShowUi and then reused.
 * Showing a panel first hides the panels on the layers it lists, and panels implementing
 * I_ClickBack join a stack that Escape takes from the newest end. Show and hide calls are also
 * recorded per frame, so other code can ask whether a panel changed this frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

//设计:需要显示隐藏连动的设计为面板，弹窗设计为弹窗
namespace MyCore
{
    public class UiManager : UnitySingleton<UiManager>
    {
        private GameObject m_CanvasPrefab;
        private Canvas m_Canvas;
        public Canvas Canvas { get => m_Canvas; }

        private RectTransform m_CanvasRect;
        public RectTransform CanvasRect { get => m_CanvasRect; }


        //本帧执行Show与Hide的记录,LateUpdate清空
        private List<E_UiId> m_ShowUiOnUpdate = new List<E_UiId>();
        private List<E_UiId> m_HideUiOnUpdate = new List<E_UiId>();

        //记录所有面板,显示面板
        private Dictionary<E_UiId, UiBase> m_DicAllUi = new Dictionary<E_UiId, UiBase>();
        private Dictionary<E_UiId, UiBase> m_DicShowUi = new Dictionary<E_UiId, UiBase>();

        private Dictionary<E_UiLayer, Transform> m_DicLayer = new Dictionary<E_UiLayer, Transform>();


        //esc关闭UI
        private List<I_ClickBack> m_ListBack = new List<I_ClickBack>();
        private void Awake()
        {
            // The canvas comes from a prefab in Resources and survives scene loads, and so do the
            // panels parented under it.
            m_CanvasPrefab = Resources.Load<GameObject>("Canvas");
            m_Canvas = GameObject.Instantiate(m_CanvasPrefab).GetComponent<Canvas>();
            m_CanvasRect = m_Canvas.GetComponent<RectTransform>();
            DontDestroyOnLoad(m_Canvas);

            //创建层级方便管理
            foreach (E_UiLayer layer in Enum.GetValues(typeof(E_UiLayer)))
            {
                // Layers are created in enum value order, and later siblings render on top, so
                // higher layers draw over lower ones. Each layer stretches to fill the canvas.
                GameObject _layer = new GameObject(layer.ToString());
                _layer.transform.SetParent(m_Canvas.transform);
                _layer.transform.localScale = Vector3.one;
                var rect = _layer.AddComponent<RectTransform>();
                rect.anchorMax = Vector2.one;
                rect.anchorMin = Vector2.zero;
                rect.offsetMax = Vector2.zero;
                rect.offsetMin = Vector2.zero;

                m_DicLayer.Add(layer, _layer.transform);
            }
        }
        private void LateUpdate()
        {
            // Cleared each frame, so IsShowUiOnUpdate and IsHideUiOnUpdate report only calls made
            // since the last LateUpdate.
            m_ShowUiOnUpdate.Clear();
            m_HideUiOnUpdate.Clear();
        }
        public void ShowUi(E_UiId uiId)
        {
            if (m_DicShowUi.ContainsKey(uiId)) return;

            UiBase toShow = GetUi(uiId);
            m_ShowUiOnUpdate.Add(uiId);

            // Layers are hidden before this panel joins m_DicShowUi, so a panel that lists its own
            // layer closes its peers but not itself.
            foreach (var layer in toShow.LayerHideOnShow)
            {
                HideLayerUi(layer);
            }

            m_DicShowUi.Add(uiId, toShow);

            AddBackUi(toShow as I_ClickBack);

            toShow.Show();
        }
        public void HideLayerUi(E_UiLayer hideLayer)
        {
            // Copied because HideUi removes entries from m_DicShowUi during the loop.
            List<UiBase> listHide = new List<UiBase>(m_DicShowUi.Values);

            foreach (var ui in listHide)
            {
                if (hideLayer == ui.Layer)
                {
                    HideUi(ui.Id);
                }
            }

        }
        private UiBase GetUi(E_UiId uiId)
        {
            if (m_DicAllUi.ContainsKey(uiId))
            {
                return m_DicAllUi[uiId];
            }
            else
            {
                var info = GameDefine.DicUiInitInfo[uiId];
                // Instantiated under Lowest, then moved to its configured layer once the script
                // has set it.
                var go = GameObject.Instantiate(Resources.Load<GameObject>(info.prefabPath), m_DicLayer[E_UiLayer.Lowest]);
                var uiBase = go.AddComponent(info.script) as UiBase;
                uiBase.Id = uiId;
                uiBase.Layer = info.layer;

                if (info.layerHideOnShow != null)
                {
                    uiBase.LayerHideOnShow = info.layerHideOnShow;
                }
                // hideSelfLayer makes the panel close the others on its own layer when shown.
                if (info.hideSelfLayer)
                {
                    uiBase.LayerHideOnShow.Add(uiBase.Layer);
                }
                go.transform.SetParent(m_DicLayer[uiBase.Layer]);
                m_DicAllUi.Add(uiId, uiBase);

                return uiBase;
            }

        }
        public void HideUi(E_UiId uiId)
        {
            // Unknown or already hidden panels are ignored, so repeated calls do nothing.
            if (!m_DicAllUi.ContainsKey(uiId)) return;
            if (!m_DicShowUi.ContainsKey(uiId)) return;

            m_HideUiOnUpdate.Add(uiId);
            var ui = m_DicAllUi[uiId];
            ui.Hide();
            m_DicShowUi.Remove(uiId);
            RemoreBackUi(ui as I_ClickBack);
        }

        public bool IsShow(E_UiId id)
        {
            return m_DicShowUi.ContainsKey(id);
        }
        public bool IsShowUiOnUpdate(E_UiId id)
        {
            return m_ShowUiOnUpdate.Contains(id);
        }
        public bool IsHideUiOnUpdate(E_UiId id)
        {
            return m_HideUiOnUpdate.Contains(id);
        }
        public Transform GetLayerTransform(E_UiLayer layer)
        {
            // Returns null for a layer with no transform.
            m_DicLayer.TryGetValue(layer, out var value);
            return value;
        }

        private void Update()
        {
            // Escape targets only the most recently shown back-capable panel, since AddBackUi
            // inserts at the front.
            if (Input.GetKeyDown(KeyCode.Escape) && m_ListBack.Count > 0)
            {
                m_ListBack[0].ClickBack();
            }
        }
        public void AddBackUi(I_ClickBack ui)
        {
            if (ui == null) return;
            m_ListBack.Insert(0, ui);
        }
        public void RemoreBackUi(I_ClickBack ui)
        {
            if (ui == null) return;
            m_ListBack.Remove(ui);
        }
    }

}
