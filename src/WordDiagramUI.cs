using UnityEngine;

/// <summary>
/// Base for the statistics panels; subclasses override RefreshUI to rebuild their chart.
/// </summary>
public class WordDiagramUI : MonoBehaviour {

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    public virtual void RefreshUI()
    {

    }
}
