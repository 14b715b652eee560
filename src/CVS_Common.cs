/*
 * Publishes the most recently awakened instance through a static field, which stays null until any
 * Awake runs.
 */
using UnityEngine;

public class CVS_Common : MonoBehaviour
{

    public static CVS_Common instance;

    private void Awake()
    {
        instance = this;
    }
}
