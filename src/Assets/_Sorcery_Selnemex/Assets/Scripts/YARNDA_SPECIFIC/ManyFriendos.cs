using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// Edit mode lets ticking generate or clear in the inspector build or delete copies without
/// entering play mode.
/// </summary>
[ExecuteInEditMode]
/// <summary>
/// Script that creates many, many copies of friendos
/// </summary>
public class ManyFriendos : MonoBehaviour {
    [SerializeField] private GameObject friendo;
    [SerializeField] private int rows; // How many rows, or how many friends per row
    [SerializeField] private int columns;   // How many columns, or how many lines in the created square
    [SerializeField] private bool clear;    // Delete what is made
    [SerializeField] private bool generate; // Create the copies
    [SerializeField] private float rowSpacing;  // How far away each friend is from each other in their row
    [SerializeField] private float colSpacing;  // How far away each line is from each other

    /// <summary>
    /// Both flags are cleared on start so the copies are not rebuilt or wiped when the scene
    /// starts.
    /// </summary>
    private void Start()
    {
        generate = false;
        clear = false;
    }

    void Update ()
    {
        // Debugging
	    if (clear)
        {
            clear = false;
            Clear();
        }

        if (generate)
        {
            generate = false;
            Generate();
        }
	}

    /// <summary>
    /// Delete what was made
    /// </summary>
    private void Clear()
    {
        // The children are copied to a list first, since destroying them while enumerating the
        // transform would skip some.
        List<Transform> children = transform.Cast<Transform>().ToList();

        foreach (var child in children)
        {
            DestroyImmediate(child.gameObject);
        }
    }

    /// <summary>
    /// Create the copies
    /// </summary>
    private void Generate()
    {
        Clear();

        float x = 0;
        float y = 0;

        // For each column, generate the rows
        for (int i = 0; i < columns; i++)
        {
            x = 0;

            // Create a GameObject of the friend, assign its position and offset the
            // X coordinate
            for (int j = 0; j < rows; j++)
            {
                GameObject fren = Instantiate(friendo, transform);
                // For example, with rowSpacing 1 and colSpacing 2, the third copy of the second
                // line sits at (2, -2, 1).
                fren.transform.localPosition = new Vector3(x, y, 1);
                x += rowSpacing;
                

            }

            // Update our Y coordinate
            y -= colSpacing;
        }


    }
}
