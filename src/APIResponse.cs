/*
 * Abstract response base that adds nothing to AKResponse and can only be built by subclasses.
 */
using UnityEngine;

public abstract class APIResponse : AKResponse
{
	protected APIResponse()
    {
    }
}
