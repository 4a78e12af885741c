/*
 * Edit-mode tool: ticking updateAll reassigns the sorting order of Default-layer sprites under
 * each listed area so that sprites lower on screen draw on top. It then unticks itself so it runs
 * once per tick.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class SpriteLayerFixer : MonoBehaviour {
    [SerializeField] private bool updateAll;
    [SerializeField] private GameObject[] spriteAreas;

	// Update is called once per frame
	void Update () {
        if(updateAll)
        {
            UpdateAll();
            updateAll = false;
        }
	}

    void UpdateAll()
    {
        foreach(GameObject starti in spriteAreas)
        {
            // GetComponentsInChildren also returns the area's own renderer and, by default, skips
            // inactive children.
            SpriteRenderer[] spriteList = starti.transform.GetComponentsInChildren<SpriteRenderer>();
            List<SpriteRenderer> renderers = new List<SpriteRenderer>();
            foreach(SpriteRenderer s in spriteList)
            {
                if (s.sortingLayerName.Equals("Default"))
                {
                    renderers.Add(s);
                }
            }
            // SortByY puts the highest y first, so the topmost sprite gets order 0. Orders go 0,
            // 4, 8 and so on, leaving three free values between neighbours.
            renderers.Sort(SortByY);
            int newOrder = 0;
            foreach (SpriteRenderer r in renderers)
            {
                r.sortingOrder = newOrder;
                newOrder += 4;
            }
        }
    }

    static int SortByY(SpriteRenderer p1, SpriteRenderer p2)
    {
        return p2.transform.position.y.CompareTo(p1.transform.position.y);
    }
}
