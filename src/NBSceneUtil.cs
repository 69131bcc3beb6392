/*
 * Static helpers that walk the scene's GameObject hierarchy and then search, count, enable,
 * disable or destroy what they find. Scene-wide queries start from GetRoots, expand each root with
 * the recursive GetAllChildGameObjects inside GetAllGameObjects, and filter that array by name or
 * component. The batch helpers take arrays, skip null entries, null out the slots they destroy and
 * return how many items they changed. No state is kept between calls, so every query rescans the
 * scene.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Linq;

public static class NBSceneUtil
{
    /// <summary>
    /// Roots are the objects with no parent. FindObjectsOfType without its include-inactive
    /// argument skips inactive objects, so inactive roots and everything below them are missing
    /// from the result.
    /// </summary>
    public static GameObject[] GetRoots()
    {
        GameObject[] objects = GameObject.FindObjectsOfType<GameObject>();
        List<GameObject> list = new List<GameObject>(0);

        for (int n = 0; n < objects.Length; n++)
        {
            if (objects[n].transform.parent == null)
            {
                list.Add(objects[n]);
            }
        }
        return list.ToArray();
    }

    /// <summary>
    /// Each root is pushed, then its descendants in depth-first order; Stack.ToArray returns the
    /// last pushed first, so the result is reversed. Example: roots A then B, with B having child
    /// C, yields C, B, A. The getInactive filter is applied only to descendants.
    /// </summary>
    public static GameObject[] GetAllGameObjects(bool getInactive = true)
    {
        Stack<GameObject> stack = new Stack<GameObject>(0);

        GameObject[] rootList = GetRoots();

        for (int n = 0; n < rootList.Length; n++)
        {
            stack.Push(rootList[n]);
            GameObject[] childList = GetAllChildGameObjects(rootList[n]);

            for (int i = 0; i < childList.Length; i++)
            {
                if (!getInactive && !childList[i].activeInHierarchy) { continue; }
                stack.Push(childList[i]);
            }
        }
        return stack.ToArray();
    }

    /// <summary>
    /// Returns the topmost inactive object of each inactive branch, meaning inactive with an active
    /// or missing parent. Example: active A with inactive child B, whose child C is inactive too,
    /// returns only B.
    /// </summary>
    public static GameObject[] GetAllInactiveParents()
    {
        List<GameObject> list = new List<GameObject>(0);
        GameObject[] all = NBSceneUtil.GetAllGameObjects();
        for (int i = 0; i < all.Length; i++)
        {
            if (all[i].activeInHierarchy == false)
            {
                if (all[i].transform.parent == null || all[i].transform.parent.gameObject.activeInHierarchy == true)
                {
                    list.Add(all[i]);
                }
            }
        }

        return list.ToArray();
    }

    //count all children of an object, all the way to the leaves (excluding the root object itself, of course :)
    public static int CountAllChildren(GameObject root)
    {
        // Starts at -1 so popping the root brings it to zero. Example: a root with two children,
        // one of which has a child, pops four objects and returns 3.
        int num = -1;
        Stack<GameObject> stack = new Stack<GameObject>(0);
        stack.Push(root);

        while(stack.Count > 0)
        {
            num++;
            GameObject gameObject = stack.Pop();
            for(int n = 0; n < gameObject.transform.childCount; n++)
            {
                stack.Push(gameObject.transform.GetChild(n).gameObject);
            }
        }
        return num;
    }

    /// <summary>
    /// Recursive pre-order walk: each child is added before its own descendants. The recursive
    /// calls never include their own root, so no object appears twice.
    /// </summary>
    public static GameObject[] GetAllChildGameObjects(GameObject root, bool includeRoot = false)
    {
        List<GameObject> list = new List<GameObject>(0);
        if (includeRoot) { list.Add(root); }

        for(int n = 0; n < root.transform.childCount; n++)
        {
            list.Add(root.transform.GetChild(n).gameObject);
            GameObject[] children = GetAllChildGameObjects(root.transform.GetChild(n).gameObject);
            for (int i = 0; i < children.Length; i++)
            {
                list.Add(children[i]);
            }
        }

        return list.ToArray();
    }

    /// <summary>
    /// Direct children only, in transform index order, with the root optionally placed first.
    /// </summary>
    public static GameObject[] GetImmediateChildGameObjects(GameObject root, bool includeRoot = false)
    {
        List<GameObject> list = new List<GameObject>(root.transform.childCount);
        if (includeRoot) { list.Add(root); }

        for (int n = 0; n < root.transform.childCount; n++)
        {
            list.Add(root.transform.GetChild(n).gameObject);
        }

        return list.ToArray();
    }


    /// <summary>
    /// GetComponent returns only the first T on each object, so an object holding several T
    /// contributes one.
    /// </summary>
    public static T[] GetAllComponents<T>() where T : Component
    {
        List<T> list = new List<T>(0);
        GameObject[] all = GetAllGameObjects();
        for (int n = 0; n < all.Length; n++)
        {
            T comp = all[n].GetComponent<T>();
            if (comp != null) { list.Add(comp); }
        }
        return list.ToArray();
    }

    /// <summary>
    /// Unity defers the actual destruction to the end of the frame; the caller's array slot is
    /// cleared at once and only non-null entries are counted.
    /// </summary>
    public static int DestroyAll(UnityEngine.Object[] objects)
    {
        int count = 0;
        for(int n = 0; n < objects.Length; n++)
        {
            if (objects[n] != null)
            {
                count++;
                UnityEngine.Object.Destroy(objects[n]);
                objects[n] = null;
            }
        }
        return count;
    }

    /// <summary>
    /// Destroys only the components, leaving their GameObjects in place.
    /// </summary>
    public static int DestroyAllComponents<T>(T[] objects) where T : UnityEngine.Component
    {
        int count = 0;
        for (int n = 0; n < objects.Length; n++)
        {
            if (objects[n] != null)
            {
                count++;
                UnityEngine.Object.Destroy(objects[n]);
                objects[n] = null;
            }
        }
        return count;
    }

    public static int DestroyAllGameObjects(GameObject[] objects)
    {
        int count = 0;
        for (int n = 0; n < objects.Length; n++)
        {
            if (objects[n] != null)
            {
                count++;
                UnityEngine.Object.Destroy(objects[n]);
                objects[n] = null;
            }
        }
        return count;
    }

    /// <summary>
    /// Destroys the GameObject owning each component, not just the component.
    /// </summary>
    public static int DestroyAllGameObjects<T>(T[] objects) where T : UnityEngine.Component
    {
        int count = 0;
        for (int n = 0; n < objects.Length; n++)
        {
            if (objects[n] != null)
            {
                count++;
                UnityEngine.Object.Destroy(objects[n].gameObject);
                objects[n] = null;
            }
        }
        return count;
    }

    /// <summary>
    /// Counts only objects whose own active flag actually changes; activeSelf is compared, so a
    /// child under an inactive parent still counts when switched.
    /// </summary>
    public static int ActivateAll(GameObject[] objects, bool enable = true)
    {
        int count = 0;
        for (int n = 0; n < objects.Length; n++)
        {
            if (objects[n] != null && objects[n].activeSelf != enable)
            {
                count++;
                objects[n].SetActive(enable);
            }
        }
        return count;
    }

    /// <summary>
    /// Toggles the enabled flag of behaviours, counting only real changes.
    /// </summary>
    public static int ActivateAll<T>(T[] objects, bool enable = true) where T : MonoBehaviour
    {
        int count = 0;
        for (int n = 0; n < objects.Length; n++)
        {
            if (objects[n] != null && objects[n].enabled != enable)
            {
                count++;
                objects[n].enabled = enable;
            }
        }
        return count;
    }


    /// <summary>
    /// Kept separate from the MonoBehaviour version because Collider does not derive from
    /// MonoBehaviour; the counting rule is the same.
    /// </summary>
    public static int ActivateAllColliders<T>(T[] objects, bool enable = true) where T : Collider
    {
        int count = 0;
        for (int n = 0; n < objects.Length; n++)
        {
            if (objects[n] != null && objects[n].enabled != enable)
            {
                count++;
                objects[n].enabled = enable;
            }
        }
        return count;
    }

    /// <summary>
    /// Sets every found component but counts only those whose enabled flag changed; with
    /// gameObjectsAlso the owning objects are toggled too, which does not affect the count.
    /// </summary>
    public static int ActivateComponentsOfType<T>(bool enable = true, bool gameObjectsAlso = false) where T : MonoBehaviour
    {
        int count = 0;
        T[] comps = GetAllComponents<T>();
        for (int n = 0; n < comps.Length; n++)
        {
            if (comps[n].enabled != enable) { count++; }
            comps[n].enabled = enable;

            if (gameObjectsAlso) { comps[n].gameObject.SetActive(enable); }
        }
        return count;
    }

    public static int ActivateCollidersOfType<T>(bool enable = true, bool gameObjectsAlso = false) where T : Collider
    {
        int count = 0;
        T[] comps = GetAllComponents<T>();
        for (int n = 0; n < comps.Length; n++)
        {
            if (comps[n].enabled != enable) { count++; }
            comps[n].enabled = enable;

            if (gameObjectsAlso) { comps[n].gameObject.SetActive(enable); }
        }
        return count;
    }

    /// <summary>
    /// Returns the number found, not the number destroyed so far; with gameObjectsAlso the whole
    /// owner is destroyed instead of the component.
    /// </summary>
    public static int DestroyComponentsOfType<T>(bool gameObjectsAlso = false) where T : Component
    {
        T[] comps = GetAllComponents<T>();
        int count = comps.Length;
        for (int n = 0; n < comps.Length; n++)
        {
            if (gameObjectsAlso)
            {
                UnityEngine.GameObject.Destroy(comps[n].gameObject);
                comps[n] = null;
            }
            else
            {
                UnityEngine.GameObject.Destroy(comps[n]);
                comps[n] = null;
            }
        }
        return count;
    }

    /// <summary>
    /// Whole-name match, case-insensitive ordinal by default.
    /// </summary>
    public static GameObject[] GetGameObjectsWithName(string search,
        StringComparison strComparison = StringComparison.OrdinalIgnoreCase)
    {
        List<GameObject> list = new List<GameObject>(0);

        GameObject[] all = GetAllGameObjects();
        for (int n = 0; n < all.Length; n++)
        {
            if (all[n].name.Equals(search, strComparison))
            {
                list.Add(all[n]);
            }
        }
        return list.ToArray();
    }

    /// <summary>
    /// Substring match through IndexOf; an empty search string matches every object.
    /// </summary>
    public static GameObject[] GetGameObjectsNameContains(string search,
        StringComparison strComparison = StringComparison.OrdinalIgnoreCase)
    {
        List<GameObject> list = new List<GameObject>(0);

        GameObject[] all = GetAllGameObjects();
        for (int n = 0; n < all.Length; n++)
        {
            if (all[n].name.IndexOf(search, 0, strComparison) != -1)
            {
                list.Add(all[n]);
            }
        }

        return list.ToArray();
    }

    /// <summary>
    /// Walks up from objA itself, so it also returns true when objA and objB are the same object.
    /// </summary>
    public static bool HasObjectAsParent(GameObject objA, GameObject objB)
    {
        GameObject obj = objA;
        while (obj != null)
        {
            if (obj == objB) { return true; }
            obj = (obj.transform.parent != null) ? obj.transform.parent.gameObject : null;
        }
        return false;
    }

    /// <summary>
    /// Starts at the parent, so a T on the child itself is ignored.
    /// </summary>
    public static bool ParentsContainComponent<T>(GameObject child) where T : Component
    {
        Transform currentParent = child.transform.parent;
        while (currentParent != null)
        {
            if (currentParent.gameObject.GetComponent<T>() != null) { return true; }
            currentParent = currentParent.parent;
        }
        return false;
    }

    /// <summary>
    /// One entry per component, so components on the same object produce duplicate entries.
    /// </summary>
    public static GameObject[] ComponentsToGameObjects(UnityEngine.Component[] components)
    {
        List<GameObject> list = new List<GameObject>(components.Length);
        for (int n = 0; n < components.Length; n++)
        {
            list.Add(components[n].gameObject);
        }
        return list.ToArray();
    }

    /// <summary>
    /// Objects without T are dropped, so the result can be shorter and its indexes no longer line
    /// up with the input.
    /// </summary>
    public static T[] GameObjectsToComponent<T>(GameObject[] gameObjects) where T : UnityEngine.Component
    {
        List<T> list = new List<T>(0);
        for (int n = 0; n < gameObjects.Length; n++)
        {
            T comp = gameObjects[n].GetComponent<T>();
            if(comp != null)
            {
                list.Add(comp);
            }
        }
        return list.ToArray();
    }

    /// <summary>
    /// Returns the nearest T from root upward, or null if none is found; ignoreRoot skips only the
    /// starting object.
    /// </summary>
    public static T GetComponentInParents<T>(GameObject root, bool ignoreRoot = false) where T : UnityEngine.Component
    {
        T component = null;
        GameObject obj = root;
        while (obj != null)
        {
            component = (ignoreRoot && (obj == root)) ? null : obj.GetComponent<T>();
            if (component != null) { return component; }
            obj = (obj.transform.parent != null) ? obj.transform.parent.gameObject : null;
        }
        return component;
    }

    /// <summary>
    /// Collects every T on each level, nearest level first, including the root.
    /// </summary>
    public static T[] GetComponentsInParents<T>(GameObject root) where T : UnityEngine.Component
    {
        List<T> list = new List<T>(0);
        GameObject obj = root;
        while (obj != null)
        {
            if (obj.GetComponent<T>() != null) { list.AddRange(obj.GetComponents<T>()); }
            obj = (obj.transform.parent != null) ? obj.transform.parent.gameObject : null;
        }
        return list.ToArray();
    }
}
