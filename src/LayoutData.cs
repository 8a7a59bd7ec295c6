/*
 * Records the layout of a canvas's UI objects and can write it back later. InitWithCanvas clears
 * the elements list and stores one LayoutElement for each RectTransform under the canvas. Each
 * entry holds its GameObject name and its anchors, offsets, pivot, rotation, scale and position.
 * ApplyToCanvas walks the canvas hierarchy depth-first and copies values back onto each object
 * whose name has a stored entry.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LayoutData : ScriptableObject
{
    /// <summary>
    /// One stored RectTransform state, and name is the only key used to match it back to an object.
    /// </summary>
    [System.Serializable]
    public class LayoutElement
    {
        public string name;
        public Vector3 anchoredPosition3D;
        public Vector2 anchorMax;
        public Vector2 anchorMin;
        public Vector2 offsetMax;
        public Vector2 offsetMin;
        public Vector2 pivot;
        public Vector3 rotation;
        public Vector3 scale;
    }

    /// <summary>
    /// Each row holds one pair of ints, read as [row,0] and [row,1].
    /// </summary>
    public static int[,] supportedRatios = {
        {   4,  3   } ,
        {   3,  2   } ,
        {   8,  5   } ,
        {   5,  3   } ,
        {   16, 9   } ,
        {   2,  1   } ,
        {   3,  4   } ,
        {   2,  3   } ,
        {   5,  8   } ,
        {   3,  5   } ,
        {   9,  16  } ,
        {   1,  2   } ,
        {   39, 18  } ,
        {   18, 39  }
    };

    public List<LayoutElement> elements;

    public void Init()
    {
        // Replaces the list, so any earlier entries are dropped.
        this.elements = new List<LayoutElement>();
    }

    public void InitWithCanvas(Canvas canvas)
    {
        this.Init();
        List<RectTransform> rectTransformList = new List<RectTransform>();
        // The true argument includes inactive objects, and the result also contains the canvas's
        // own RectTransform.
        canvas.GetComponentsInChildren<RectTransform>(true, rectTransformList);
        rectTransformList.Remove(canvas.transform as RectTransform);
        // Objects tagged DontLayout are left out, though their children still go through this
        // filter on their own tags.
        rectTransformList.RemoveAll(rt => rt.tag == "DontLayout");

        foreach (RectTransform rt in rectTransformList)
        {
            this.AddElement(rt);
        }
    }

    private void ApplyRecursive(RectTransform rt)
    {
        if (rt.tag != "DontLayout")
        {
            // Find takes the first entry with that name, so objects sharing a name all get its
            // values, and objects with no entry stay unchanged.
            LayoutElement le = elements.Find(e => e.name == rt.gameObject.name);
            if (le != null)
            {
                rt.anchorMax = le.anchorMax;
                rt.anchorMin = le.anchorMin;
                rt.offsetMax = le.offsetMax;
                rt.offsetMin = le.offsetMin;
                rt.pivot = le.pivot;

                Quaternion qt = rt.localRotation;
                // Rotation is stored as Euler angles and turned back into a quaternion here.
                qt.eulerAngles = le.rotation;
                rt.localRotation = qt;

                rt.localScale = le.scale;
                // Written after the anchors, offsets and pivot so the stored position stays the
                // final value.
                rt.anchoredPosition3D = le.anchoredPosition3D;
            }
        }

        // Children are visited even when this object is tagged DontLayout, so the tag skips only
        // this one object.
        for (int i = 0; i < rt.childCount; ++i)
        {
            Transform child = rt.GetChild(i);
            if (child is RectTransform)
            {
                this.ApplyRecursive(child as RectTransform);
            }
        }
    }

    public void ApplyToCanvas(Canvas canvas)
    {
        // The canvas itself is never changed, only its descendants.
        for (int i = 0; i < canvas.transform.childCount; ++i)
        {
            Transform child = canvas.transform.GetChild(i);
            if (child is RectTransform)
            {
                this.ApplyRecursive(child as RectTransform);
            }
        }
    }

    public void AddElement(RectTransform rt)
    {
        LayoutElement le = new LayoutElement();
        le.name = rt.gameObject.name;
        le.anchoredPosition3D = rt.anchoredPosition3D;
        le.anchorMax = rt.anchorMax;
        le.anchorMin = rt.anchorMin;
        le.offsetMax = rt.offsetMax;
        le.offsetMin = rt.offsetMin;
        le.pivot = rt.pivot;
        le.rotation = rt.localRotation.eulerAngles;
        le.scale = rt.localScale;

        this.elements.Add(le);
    }
}
