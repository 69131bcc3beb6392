/*
 * A list-backed first-in, first-out queue of StoryDialogs that ignores duplicates: Enqueue skips a
 * dialog already present. Peek returns null when the queue is empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoryDialogQueue : MonoBehaviour
{

    [SerializeField] private List<StoryDialog>            m_dialogQueue = new List<StoryDialog>();

    public int Count
    {
        get { return this.m_dialogQueue.Count; }
    }

    public void Enqueue(StoryDialog dialog)
    {
        if (this.m_dialogQueue.Contains(dialog))
        {
            return;
        }
        this.m_dialogQueue.Add(dialog);
    }

    public StoryDialog Dequeue()
    {
        // Throws on an empty list, so callers must check Count or Peek first.
        StoryDialog val = this.m_dialogQueue[0];
        this.m_dialogQueue.RemoveAt(0);
        return val;
    }

    public StoryDialog Peek()
    {
        return (this.m_dialogQueue.Count > 0) ? this.m_dialogQueue[0] : null;
    }

    public void Clear()
    {
        this.m_dialogQueue.Clear();
    }
}
