/*
 * A singleton component that logs an error when it starts and holds an inspector list of objects
 * to hide; its Awake override is empty and skips the base Awake.
 */
using System.Collections.Generic;
using UnityEngine;
using Virtualis;

public class SaveManager : Singleton<SaveManager>
{
    public static SaveManager instance;

    protected override void Awake()
    {
    }

    // Start is called before the first frame update
    void Start()
    {
        Debug.LogError("Image save manager not implemented");
    }

    [Header("General informations")]

    [Header("Elements to hide")]
    [SerializeField]
    private List<GameObject> _elementsToHide = new List<GameObject>();
}
