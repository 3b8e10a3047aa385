// Stand-in for inspector wiring between objects the placeholder filler makes: a scene builder hands it the links, set on Awake (after the fields are filled).
using System;
using UnityEngine;

public class SceneWiring : MonoBehaviour
{
    public Action wire;

    void Awake() { wire(); }
}
