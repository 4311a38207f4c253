/*
 * Forwards trigger entries on a child collider to the parent Bullet, when one is assigned.
 */
using UnityEngine;

public class BulletCollisionReceiver : MonoBehaviour
{
    public Bullet parentBullet;
    private void OnTriggerEnter(Collider coll)
    {
        if (parentBullet != null)
        {
            parentBullet.OnCollisionByChildCollider(coll);
        }
    }
}
