/*
 * Pooled shield visual. Each spawn clears leftover animator triggers, recenters the "base" child
 * and plays shieldStart. DestroyShield fires the "end" trigger and returns the shield to the pool
 * after 0.2 seconds.
 */
using UnityEngine;

public class ShieldObject : MonoBehaviour
{
    public Animator animator;

    void OnSpawned()
    {
        ClearTrigger();
        animator.transform.FindChild("base").transform.localPosition = Vector3.zero;
        animator.Play("shieldStart");
    }

    void OnDespawned()
    {
        ClearTrigger();
        CancelInvoke();
    }

    public void DestroyShield()
    {
        animator.SetTrigger("end");
        Singleton<IngameResourceManager>.Instance.DespawnByTime(transform, 0.2f);
    }

    void ClearTrigger()
    {
        animator.ResetTrigger("end");
        animator.ResetTrigger("damage");
    }

    public void Damage()
    {
        animator.SetTrigger("damage");
    }
}
