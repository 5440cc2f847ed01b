/*
 * Declares an empty MonoBehaviour, so attaching it adds no behaviour.
 */
using UnityEngine;

public class ResultsMiniResults1 : MonoBehaviour
{

}
