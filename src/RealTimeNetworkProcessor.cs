/*
 * A Unity component whose Start and Update callbacks have empty bodies.
 */
using UnityEngine;

public class RealTimeNetworkProcessor : MonoBehaviour
{
    void Start()
    {
      
    }

    void Update()
    {

    }
}
