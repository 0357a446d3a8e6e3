/*
 * Buffers events meant for the view and releases them in order through EventDispatcher, with a
 * pause counter that lets view-side listeners halt playback. Next plays queued events until the
 * queue empties or a listener pauses, bracketing a run with GameEventProcess and GameEventFinish.
 * A GameMessageNext message decrements the pause and ends the run if nothing is left. PlayerEvent
 * messages are forwarded into the game system.
 */
using System.Collections.Generic;
using MyCore;
namespace MyCardCore
{
    public class GameMessager
    {
        public GameSystem m_System;

        int m_PauseCount;

        List<EventData> m_ListEventData = new List<EventData>();

        public GameMessager()
        {
            EventDispatcher.AddListener(E_Message.GameMessagePause, () => { m_PauseCount++; });
            EventDispatcher.AddListener(E_Message.GameMessageNext, () => {
                m_PauseCount--;
                // The run finishes only when nothing is queued; with events still queued, playback
                // resumes only on the next call to Next.
                if (m_PauseCount ==0 && m_ListEventData.Count==0)
                {
                    m_IsProcess = false;
                    EventDispatcher.TriggerEvent(E_Message.GameEventFinish);
                }
            });


            EventDispatcher.AddListener<EventData>(E_Message.PlayerEvent, SendPlayerEvent);
        }
        private void SendPlayerEvent(EventData data)
        {
            m_System.SendEvent(data);
        }
        public void SendEventToView(EventData data)
        {
            m_ListEventData.Add(data);
        }
        public void Clear()
        {
            m_ListEventData.Clear();
            m_PauseCount = 0;
        }

        private bool m_IsProcess;
        public void Next()
        {
            if (m_ListEventData.Count==0)
            {
                return;
            }
            if (m_PauseCount > 0)
            {
                return;
            }

            // GameEventProcess fires once per run, not once per event.
            if (!m_IsProcess)
            {
                m_IsProcess = true;
                EventDispatcher.TriggerEvent(E_Message.GameEventProcess);
            }


            do
            {

                // The event is removed after dispatch, so listeners still see it at the head of
                // the queue. A listener that pauses stops the loop with the rest still queued.
                EventDispatcher.TriggerEvent(E_Message.GameEvent, m_ListEventData[0]);
                m_ListEventData.RemoveAt(0);

                if (m_PauseCount > 0)
                {
                    return;
                }

            }
            while (m_ListEventData.Count > 0);

            m_IsProcess = false;
            EventDispatcher.TriggerEvent(E_Message.GameEventFinish);
        }

    }
}
