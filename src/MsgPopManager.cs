/*
 * Pools pop-up message objects by runtime type, with shown ones in a list per type and stored ones
 * in a stack per type. MsgOnPop registers an instance as shown. NewMsg takes a stored instance,
 * registers it and activates it, and MsgOnStore moves a shown one back and deactivates it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MyCore;

public class MsgPopManager : MyCore.UnitySingleton<MsgPopManager>
{
    Dictionary<System.Type, List<BaseMsgPop>> m_DicMsgOnPop = new Dictionary<System.Type, List<BaseMsgPop>>();
    Dictionary<System.Type, Stack<BaseMsgPop>> m_DicMsgOnStore = new Dictionary<System.Type, Stack<BaseMsgPop>>();

    void Awake()
    {
        
    }
    public void ClearMsgText()
    {
        try
        {
            // Iterates over a copy because MsgOnStore removes items from the live list. The catch
            // covers the case where no text pop-up has been registered.
            foreach (BaseMsgPop item in new List<BaseMsgPop>(m_DicMsgOnPop[typeof(MsgPopOnlyText)]))
            {
                item.Close();
                MsgOnStore<BaseMsgPop>(item);
            }
        }
        catch
        {

        }
    }

    public void MsgOnStore<T>(T obj) where T : BaseMsgPop
    {
        var type = obj.GetType();
        if (!m_DicMsgOnStore.ContainsKey(type))
        {
            m_DicMsgOnStore.Add(type, new Stack<BaseMsgPop>());
        }
        // An object that is not currently shown is ignored, so storing it twice pushes it only
        // once.
        if (!m_DicMsgOnPop[type].Contains(obj))
        {
            return;
        }
        m_DicMsgOnStore[type].Push(obj);
        m_DicMsgOnPop[type].Remove(obj);
        obj.SetActive(false, true);
    }

    public void MsgOnPop<T>(T obj) where T : BaseMsgPop
    {
        var type = obj.GetType();
        if (!m_DicMsgOnPop.ContainsKey(type))
        {
            m_DicMsgOnPop.Add(type, new List<BaseMsgPop>());
        }
        m_DicMsgOnPop[type].Add(obj);
    }

    /// <summary>
    /// Returns null when nothing of type T is stored, because a missing key or an empty stack
    /// throws and is caught.
    /// </summary>
    public T NewMsg<T>() where T : BaseMsgPop
    {
        try
        {
            var obj = m_DicMsgOnStore[typeof(T)].Pop();
            MsgOnPop<BaseMsgPop>(obj);
            obj.SetActive(true, true);
            return (T)obj;
        }
        catch
        {
        }
        return default(T);
    }
}
