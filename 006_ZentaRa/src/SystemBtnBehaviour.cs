/*
 * An empty MonoBehaviour that adds no behaviour to its object.
 */
using UnityEngine;
using ZentaRa;
using TouchScript.Gestures;
using UnityEngine.SceneManagement;

public class SystemBtnBehaviour : MonoBehaviour
{
    }
