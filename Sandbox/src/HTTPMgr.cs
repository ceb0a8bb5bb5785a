/*
 * Provides the Start, Update and ShutDown hooks that App calls on its HTTP manager; all three
 * bodies are empty.
 */
using UnityEngine;
using System.Runtime.Serialization.Json;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

public class HTTPMgr
{
    public void ShutDown()
    {
    }

    public void Start()
    {
    }

    public void Update()
    {
    }
}
