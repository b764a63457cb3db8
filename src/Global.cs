/*
 * Shared WaitForFixedUpdate that coroutines can yield repeatedly without allocating.
 */
using UnityEngine;

public static class Global
{
    public static readonly WaitForFixedUpdate WaitForFixedUpdate = new WaitForFixedUpdate();
}
