/*
 * Runs the DoStuff coroutine each time the object is enabled; DoStuff ends on its first step.
 */
using UnityEngine;
using System.Collections;

public class RequireSolarChartHelp : MonoBehaviour
{

    void Start()
    {
    }

    void Update()
    {
    }

    void OnEnable()
    {
        StartCoroutine(DoStuff());
    }

    IEnumerator DoStuff()
    {
        yield break;
    }
}
