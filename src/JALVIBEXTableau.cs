/*
 * Builds one base object per tableau column from a serialized list of starting column lengths, and
 * sums those lengths into the card count used by the deal. After the dealing move finishes, it
 * flips each column's top card on a staggered timer and then broadcasts OnDealComplete through the
 * main canvas.
 */
using System.Collections.Generic;
using UnityEngine;

public class JALVIBEXTableau : MonoBehaviour {
    [SerializeField]
    int[] columnLengths = new int[] {1, 2, 3, 4, 5, 6, 7};
    [SerializeField]
    GameObject tableauBasePrefab;
    List<GameObject> baseObjects;
    public float flipTime = 0.75f;
    Canvas canvas;

    int cardCount;

    public int ColumnCount {
        get { return columnLengths.Length; }
    }
    public int CardCount {
        get { return cardCount; }
    }

    public int GetInitialColumnLength(int columnIndex) {
        // Indices past the last column report a length of 0.
        if(columnIndex >= columnLengths.Length) return 0;
        return columnLengths[columnIndex];
    }

    //generate base transforms for each column
    void Awake() {
        cardCount = 0;
        for(int i = 0; i < columnLengths.Length; i++) {
            cardCount += columnLengths[i];
        }
        baseObjects = new List<GameObject>();
        while(baseObjects.Count < columnLengths.Length) {
            var obj = Instantiate(tableauBasePrefab);
            obj.SetActive(true);
            // Each column learns its index and starting card count before it registers; names are
            // numbered from 1 because they are set after the add.
            obj.transform.SetParent(transform, true);

            JALVIBEXTableauColumn col = obj.GetComponent<JALVIBEXTableauColumn>();
            col.ColumnIndex = baseObjects.Count;
            col.InitialCardCount = columnLengths[baseObjects.Count];
            baseObjects.Add(obj);
            obj.name = "ColumnBase" + baseObjects.Count.ToString();
            col.Register();
        }
        canvas = GameObject.Find("MainCanvas").GetComponent<Canvas>();
    }

    void OnLayoutChange()
    {
        foreach(var t in baseObjects)
        {
            t.transform.localScale = tableauBasePrefab.transform.localScale;
            t.rectTransform().sizeDelta = tableauBasePrefab.rectTransform().sizeDelta;
        }
    }

    public GameObject GetColumnBase(int index)
    {
        if(index >= baseObjects.Count)
            return null;
        else
            return baseObjects[index];
    }

    void OnDealMoveComplete() {
        int i = 0;
        for(; i < baseObjects.Count; i++) {
            // Flips are spread evenly over flipTime; with 7 columns and 0.75 s, column i flips at
            // about 0.107 × i s.
            baseObjects[i].GetComponent<JALVIBEXTableauColumn>().Invoke("FlipTopCard", (flipTime / baseObjects.Count) * i);
        }
        // After the loop i equals the column count, so FinishFlip runs at flipTime + 1 s, for
        // example 1.75 s.
        Invoke("FinishFlip", (flipTime / baseObjects.Count) * i + 1);
    }

    void FinishFlip()
    {
        canvas.BroadcastMessage("OnDealComplete");
    }
}
