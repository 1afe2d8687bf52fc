/*
 * Unity component whose Start and Update methods have empty bodies.
 */
using UnityEngine;

public class NetworkAPIManager:MonoBehaviour
{
    private void Start()
    {
        
    }

    private void Update()
    {
        
    }
}
